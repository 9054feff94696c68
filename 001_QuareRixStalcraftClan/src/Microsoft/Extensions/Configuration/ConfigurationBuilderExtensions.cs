/*
 * Adds a JSON configuration source whose content is downloaded over HTTP from the given path,
 * relative to the client's base address.
 */
namespace Microsoft.Extensions.Configuration
{
    public static class ConfigurationBuilderExtensions
    {
        public static async Task<IConfigurationBuilder> AddJsonFileAsync(this IConfigurationBuilder builder,
            HttpClient client, string filename, bool optional = true, CancellationToken cancellationToken = default)
        {
            using HttpResponseMessage response = await client.GetAsync(filename, cancellationToken)
                .ConfigureAwait(false);

            // With optional set, a non-success status leaves the builder unchanged. With optional
            // unset, the next line throws HttpRequestException.
            if (!response.IsSuccessStatusCode && optional)
                return builder;

            response.EnsureSuccessStatusCode();

            using Stream json = await response.Content.ReadAsStreamAsync(cancellationToken)
                .ConfigureAwait(false);

            _ = builder.AddJsonStream(json);

            return builder;
        }
    }
}
