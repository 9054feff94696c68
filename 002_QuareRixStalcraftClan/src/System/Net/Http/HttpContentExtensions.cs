using Newtonsoft.Json;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace System.Net.Http
{
    /// <summary>
    /// Provides extensions for <see cref="HttpContent"/>. 
    /// </summary>
    public static class HttpContentExtensions
    {
        /// <summary>
        /// Reads content as JSON deserialized into given type
        /// </summary>
        /// <typeparam name="TResponse">Type to deserialize response into</typeparam>
        /// <param name="content">HTTP Content</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Deserialized content</returns>
        public static async Task<TResponse> ReadAsJsonAsync<TResponse>(this HttpContent content, CancellationToken cancellationToken = default)
        {
            using Stream stream = await content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
            // Seek throws NotSupportedException on a stream that cannot seek, so this relies on
            // the content giving a seekable stream.
            stream.Seek(0, SeekOrigin.Begin);
            using StreamReader streamReader = new StreamReader(stream);
            using JsonReader reader = new JsonTextReader(streamReader);
            // The default serializer picks up global JsonConvert.DefaultSettings, if any are set;
            // an empty or JSON "null" body gives the default of TResponse.
            return JsonSerializer.CreateDefault().Deserialize<TResponse>(reader);
        }
    }
}
