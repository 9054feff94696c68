/*
 * Copies the parts of an ASP.NET request that request matching reads (path, query string, headers
 * and client IP) into plain objects with init-only properties. The HttpContext constructor fills
 * both nested objects from a live request, and the parameterless constructors let a context be
 * built by hand with object initialisers.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using System.Collections.Generic;
using System.Net;

namespace QuareRix.StalcraftClan.Security.RequestMatching
{
    public sealed class HttpRequestContext
    {
        public HttpRequest Request { get; init; }
        public ConnectionInfo Connection { get; init; }

        public HttpRequestContext() { }

        public HttpRequestContext(HttpContext context)
        {
            this.Request = new HttpRequest(context.Request);
            this.Connection = new ConnectionInfo(context.Connection);
        }

        public class HttpRequest
        {
            public PathString Path { get; init; }
            public QueryString QueryString { get; init; }
            public IDictionary<string, StringValues> Headers { get; init; }

            public HttpRequest() { }

            public HttpRequest(Microsoft.AspNetCore.Http.HttpRequest request)
            {
                this.Path = request.Path;
                this.QueryString = request.QueryString;
                // Holds the request's own header dictionary rather than a copy, so header changes
                // made later on that request are seen here.
                this.Headers = request.Headers;
            }
        }

        public class ConnectionInfo
        {
            public IPAddress RemoteIpAddress { get; init; }

            public ConnectionInfo() { }

            public ConnectionInfo(Microsoft.AspNetCore.Http.ConnectionInfo connectionInfo)
            {
                this.RemoteIpAddress = connectionInfo.RemoteIpAddress;
            }
        }
    }
}
