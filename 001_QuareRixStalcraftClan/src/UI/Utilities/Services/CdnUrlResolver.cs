/*
 * Turns relative asset paths into CDN URLs when the CDN option is enabled, leaving absolute http
 * and https URLs unchanged. Options are read through CurrentValue on every call, so configuration
 * changes apply to later calls.
 */
using Microsoft.Extensions.Options;

namespace QuareRix.StalcraftClan.UI.Utilities.Services
{
    public sealed class CdnUrlResolver : ICdnUrlResolver
    {
        private readonly IOptionsMonitor<CdnOptions> _options;

        public CdnUrlResolver(IOptionsMonitor<CdnOptions> options)
        {
            _options = options;
        }

        public string ResolveURL(string url)
        {
            if (!ShouldUseCDN(url))
                return url;

            // Adds a leading slash if missing: "img/a.png" becomes the base address followed by
            // "/img/a.png".
            if (!url.StartsWith('/'))
                url = '/' + url;
            return $"{_options.CurrentValue.GetBaseAddress()}{url}";
        }

        public bool ShouldUseCDN(string url)
        {
            if (!_options.CurrentValue.Enabled)
                return false;
            if (url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                return false;
            return true;
        }
    }
}
