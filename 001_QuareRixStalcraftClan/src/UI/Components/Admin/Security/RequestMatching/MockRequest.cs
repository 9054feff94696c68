/*
 * Immutable set of the four request values that match conditions can inspect. It is built either
 * from typed values or from raw strings such as form input.
 */
using System.Net;
using Microsoft.AspNetCore.Http;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Security.RequestMatching;

public sealed class MockRequest
{
    public IPAddress? Address { get; }
    public string? UserAgent { get; }
    public PathString Path { get; }
    public QueryString Query { get; }

    public MockRequest(IPAddress? address, string? userAgent, PathString path, QueryString query)
    {
        this.Address = address;
        this.UserAgent = userAgent;
        this.Path = path;
        this.Query = query;
    }

    /// <summary>
    /// Null or empty address and user agent become null, and a null path or query becomes empty. A
    /// non-empty address that is not a valid IP makes IPAddress.Parse throw. PathString and
    /// QueryString throw if a non-empty value lacks its leading '/' or '?'.
    /// </summary>
    public MockRequest(string? address, string? userAgent, string? path, string? query)
        : this(string.IsNullOrEmpty(address) ? null : IPAddress.Parse(address), 
            string.IsNullOrEmpty(userAgent) ? null : userAgent,
            new PathString(path ?? string.Empty),
            new QueryString(query ?? string.Empty))
    {
    }
}
