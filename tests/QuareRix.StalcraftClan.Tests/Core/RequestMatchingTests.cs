/*
 * Request conditions on path, query, user agent and remote IP are checked against requests built
 * by the Request helper. Rules then combine conditions: a rule needs all of its conditions to
 * match, and the settings need any one enabled rule to match. Sanitize and Clone are checked on
 * the settings last.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using QuareRix.StalcraftClan.Security.RequestMatching;
using QuareRix.StalcraftClan.Security.RequestMatching.Conditions;
using Xunit;
using M = QuareRix.StalcraftClan.Security.RequestMatching.StringRequestMatchType;

namespace QuareRix.StalcraftClan.Tests.Core;

/// <summary>Request block / bot rules matched against a request, built as the mock run builds it.</summary>
public class RequestMatchingTests
{
    /// <summary>
    /// Each default gives one request that tests change in a single field, so a case shows the
    /// effect of that field alone.
    /// </summary>
    private static HttpRequestContext Request(string path = "/api/clans", string query = "?name=abc", string userAgent = "Mozilla/5.0", string ip = "10.1.2.3") => new()
    {
        Request = new()
        {
            Path = path,
            QueryString = new QueryString(query),
            Headers = new Dictionary<string, StringValues> { ["User-Agent"] = userAgent },
        },
        Connection = new() { RemoteIpAddress = IPAddress.Parse(ip) },
    };

    /// <summary>
    /// The expected results require case-insensitive comparison, even for Regex: "^/WP-" matches
    /// "/wp-admin/x". Each Not type must give the opposite of its positive form.
    /// </summary>
    [Theory]
    [InlineData("/api/clans", "/API", M.StartsWith, true)]
    [InlineData("/apiary", "/api", M.StartsWith, false)]
    [InlineData("/apiary", "/api", M.NotStartsWith, true)]
    [InlineData("/wp-login.PHP", ".php", M.EndsWith, true)]
    [InlineData("/wp-login.php", ".php", M.NotEndsWith, false)]
    [InlineData("/a/admin/b", "ADMIN", M.Contains, true)]
    [InlineData("/a/admin/b", "admin", M.NotContains, false)]
    [InlineData("/Clans", "/clans", M.Equals, true)]
    [InlineData("/clans/x", "/clans", M.NotEquals, true)]
    [InlineData("/wp-admin/x", "^/WP-", M.Regex, true)]
    [InlineData("/wp-admin/x", "^/WP-", M.NotRegex, false)]
    public void Path(string path, string value, M type, bool matches)
        => Assert.Equal(matches, new PathRequestMatchConditionInfo(value, type).Matches(Request(path: path)));

    /// <summary>
    /// The query is matched with its leading "?" and its escapes as written. "?NAME=" starts
    /// "?name=abc&amp;x=1", and "%27|'" finds "%27" in "?id=1%27".
    /// </summary>
    [Theory]
    [InlineData("?name=abc&x=1", "?NAME=", M.StartsWith, true)]
    [InlineData("?name=abc&x=1", "x=1", M.EndsWith, true)]
    [InlineData("?name=abc", "<script", M.NotContains, true)]
    [InlineData("?id=1%27", @"%27|'", M.Regex, true)]
    public void Query(string query, string value, M type, bool matches)
        => Assert.Equal(matches, new QueryRequestMatchConditionInfo(value, type).Matches(Request(query: query)));

    /// <summary>
    /// "  curl/8.1 " must start with "CURL/", so surrounding spaces are ignored. A null header
    /// value is matched as empty text, so NotContains "bot" holds.
    /// </summary>
    [Theory]
    [InlineData("  curl/8.1 ", "CURL/", M.StartsWith, true)]
    [InlineData("curl/8.1", "curl/8.1", M.Equals, true)]
    [InlineData("Mozilla/5.0 Googlebot", "bot", M.NotContains, false)]
    [InlineData(null, "bot", M.NotContains, true)]
    public void UserAgent(string userAgent, string value, M type, bool matches)
        => Assert.Equal(matches, new UserAgentRequestMatchConditionInfo(value, type).Matches(Request(userAgent: userAgent)));

    [Fact]
    public void UserAgent_RequestWithoutTheHeaderMatchesAsEmpty()
    {
        HttpRequestContext request = Request();
        // Clearing removes the header entirely, which must behave like the null value above.
        request.Request.Headers.Clear();
        Assert.True(new UserAgentRequestMatchConditionInfo("bot", M.NotContains).Matches(request));
    }

    [Theory]
    [InlineData("10.1.2.3", "10.0.0.0/8", false, true)]
    [InlineData("192.168.0.1", "10.0.0.0/8", false, false)]
    [InlineData("192.168.0.1", "10.0.0.0/8", true, true)]
    [InlineData("10.1.2.3", "10.1.2.3/32", true, false)]
    public void IPAddress_(string ip, string network, bool negate, bool matches)
    {
        var condition = new IPAddressRequestMatchConditionInfo(network, negate);
        Assert.True(condition.IsValid);
        // A prefix of 33 is longer than IPv4's 32 bits, so the network is invalid whatever the
        // negate flag.
        Assert.False(new IPAddressRequestMatchConditionInfo(ip + "/33", negate).IsValid);
        Assert.Equal(matches, condition.Matches(Request(ip: ip)));
    }

    /// <summary>
    /// A StartsWith or NotStartsWith path value must begin with "/", while Contains accepts "api".
    /// An undefined type such as 42 is never valid.
    /// </summary>
    [Theory]
    [InlineData("/api", M.StartsWith, true)]
    [InlineData("api", M.StartsWith, false)]
    [InlineData("api", M.NotStartsWith, false)]
    [InlineData("api", M.Contains, true)]
    [InlineData("api", (M)42, false)]
    public void Validity(string value, M type, bool valid)
    {
        Assert.Equal(valid, new PathRequestMatchConditionInfo(value, type).IsValid);
        // The query rule is the same with "?" in place of "/", so "/api" becomes "?api".
        Assert.Equal(valid, new QueryRequestMatchConditionInfo(value.Replace('/', '?'), type).IsValid);
        // The user-agent condition has no prefix rule; only the undefined type makes it invalid.
        Assert.Equal(type != (M)42, new UserAgentRequestMatchConditionInfo(value, type).IsValid);
    }

    [Fact]
    public void Rule_AllConditionsMustMatch_Settings_AnyEnabledRule()
    {
        var request = Request();
        var path = new PathRequestMatchConditionInfo("/api", M.StartsWith);
        var bot = new UserAgentRequestMatchConditionInfo("bot", M.Contains);
        var both = new RequestMatchRuleInfo { Conditions = [path, bot] };
        var pathOnly = new RequestMatchRuleInfo { Conditions = [path], IsEnabled = false };

        Assert.True(new RequestMatchRuleInfo { Conditions = [path] }.Matches(request));
        // "Mozilla/5.0" has no "bot", so the rule needing both conditions fails.
        Assert.False(both.Matches(request));
        Assert.False(pathOnly.Matches(request));
        var settings = new RequestMatchingSettingsInfo { Rules = [both, pathOnly] };
        Assert.False(settings.Matches(request));
        // The settings hold this same rule instance, so enabling it changes their result.
        pathOnly.IsEnabled = true;
        Assert.True(settings.Matches(request));
    }

    [Fact]
    public void Settings_CloneIsIndependentAndSanitizeDropsEmptyConditions()
    {
        // Sanitize must turn the blank note into null, drop the null condition and give the null
        // value an empty string.
        var settings = new RequestMatchingSettingsInfo { Rules = [new() { Note = " ", Conditions = [new PathRequestMatchConditionInfo(null, M.Contains), null] }] };
        settings.Sanitize();
        Assert.Null(settings.Rules[0].Note);
        // Conditions compare by their values, not by reference.
        Assert.Equal(new PathRequestMatchConditionInfo("", M.Contains), Assert.Single(settings.Rules[0].Conditions));

        var copy = (RequestMatchingSettingsInfo)settings.Clone();
        Assert.Equal(settings, copy);
        ((PathRequestMatchConditionInfo)copy.Rules[0].Conditions[0]).Value = "/changed";
        // Changing the copy's condition leaves the original alone, so Clone copies the rules and
        // conditions deeply.
        Assert.NotEqual(settings, copy);
    }
}
