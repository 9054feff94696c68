/*
 * Reads, writes and deletes browser cookies from Blazor by evaluating JavaScript against
 * document.cookie through IJSRuntime. Writes build the full cookie assignment in .NET, with
 * SameSite=Lax and path=/, and JSON-serialize it into a JavaScript string literal for eval.
 * Removal first checks that the cookie has a value, then overwrites it with an empty value and an
 * expiry in the past.
 */
using System.Globalization;
using System.Text.Json;
using Microsoft.JSInterop;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Utilities.Services
{
    public sealed class ClientCookieProvider : ICookieProvider
    {
        private readonly IJSRuntime _js;

        public ClientCookieProvider(IJSRuntime js)
        {
            _js = js;
        }

        public async ValueTask<string> GetValueAsync(string key, CancellationToken cancellationToken = default)
        {
            // document.cookie lists name=value pairs separated by semicolons. Names are trimmed
            // and compared case-insensitively, and the text after the first equals sign is
            // returned as is, without trimming or decoding. If no name matches, the result is
            // null.
            foreach (string item in (await _js.InvokeAsync<string>("eval", cancellationToken, "document.cookie"))?.Split(';') ?? Array.Empty<string>())
            {
                if (!string.IsNullOrWhiteSpace(item))
                    if (item[..item.IndexOf('=')]?.Trim().Equals(key, StringComparison.OrdinalIgnoreCase) == true)
                        return item[(item.IndexOf('=') + 1)..];
            }

            return null;
        }

        public ValueTask SetValueAsync<T>(string key, T value, DateTime? expiration, CancellationToken cancellationToken = default)
        {
            // A null expiration leaves out the expires attribute, so the browser keeps it as a
            // session cookie.
            return _js.InvokeVoidAsync("eval", cancellationToken, $"document.cookie = {BuildCookieString(key, value.ToString(), expiration)}");
        }

        public async ValueTask RemoveAsync(string key, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(await GetValueAsync(key, cancellationToken).ConfigureAwait(false)))
                return;

            await _js.InvokeVoidAsync("eval", cancellationToken, $"document.cookie = {BuildCookieString(key, null, DateTime.MinValue)}");
        }


        private string BuildCookieString(string key, string value, DateTime? expiration)
        {
            string expirationString = expiration == null ? null : "expires=" + expiration.Value.ToUniversalTime().ToString("ddd, dd MMM yyy HH':'mm':'ss 'GMT'", CultureInfo.InvariantCulture) + ";";
            return JsonSerializer.Serialize($"{key}={value}; {expirationString} SameSite=Lax; path=/");
        }
    }
}
