/*
 * HttpRequestException that also carries the request method, request URI text, response headers
 * and body text. Each constructor chains toward the full one, which hands the message, inner
 * exception and status code to the base class. The response-based overloads take these values from
 * an HttpResponseMessage.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace System.Net.Http;

[Serializable]
public class DetailedHttpRequestException : HttpRequestException
{
    public HttpMethod Method { get; }
    public string Path { get; }
    public string ResponseContent { get; }
    public IReadOnlyDictionary<string, string> Headers { get; }

    public DetailedHttpRequestException(string message, HttpMethod method, string path, HttpStatusCode? statusCode, IReadOnlyDictionary<string, string> headers, string responseContent)
        : this(message, method, path, statusCode, headers, responseContent, null)
    { }
    public DetailedHttpRequestException(string message, HttpMethod method, string path, HttpStatusCode? statusCode, IReadOnlyDictionary<string, string> headers, string responseContent, Exception innerException)
        : base(message, innerException, statusCode)
    {
        this.Method = method;
        this.Path = path;
        this.ResponseContent = responseContent;
        this.Headers = headers;
    }

    /// <summary>
    /// Joins each header's values into one comma-separated string; content headers are not
    /// included, since only response.Headers is read.
    /// </summary>
    public DetailedHttpRequestException(string message, HttpResponseMessage response, string responseContent)
        : this(message, response.RequestMessage.Method, response.RequestMessage.RequestUri.ToString(),
            response.StatusCode, response.Headers.ToDictionary(h => h.Key, h => string.Join(", ", h.Value)), responseContent)
    { }

    /// <summary>
    /// Blocks synchronously while reading the body as a string, then delegates.
    /// </summary>
    public DetailedHttpRequestException(string message, HttpResponseMessage response)
        : this(message, response, response.Content.ReadAsStringAsync().GetAwaiter().GetResult())
    { }
}
