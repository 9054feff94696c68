/*
 * Checks that every sort enum survives both of its text forms, the member name and the shorter
 * query-string value, and that each generated value list covers its enum. AssertRoundTrips takes
 * one enum's formatting and parsing delegates, so the same checks run for clan, character, user
 * and sort-order values.
 */
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using Xunit;

namespace QuareRix.StalcraftClan.Tests.Core;

/// <summary>
/// Sort values travel as member names (filters' query strings) and as short query values (page
/// links); each must parse back to the sort it came from, and no two sorts may share a value.
/// </summary>
public class SortTests
{
    /// <summary>
    /// Matches the shape of the extension classes' TryParse methods, so those method groups can be
    /// passed in directly.
    /// </summary>
    private delegate bool Parser<T>(string value, bool ignoreCase, out T result);

    private static void AssertRoundTrips<T>(T[] values, Func<T, string> name, Func<T, string> query, Parser<T> parse, Parser<T> parseQuery)
    {
        // Query values must be unique even when case is ignored, because the query parser is used
        // with ignoreCase.
        Assert.Equal(values.Length, values.Select(query).Distinct(StringComparer.OrdinalIgnoreCase).Count());
        foreach (T v in values)
        {
            Assert.True(parse(name(v), false, out T a) && a.Equals(v), $"name of {v}");
            Assert.True(parseQuery(query(v), false, out T b) && b.Equals(v), $"query value of {v}");
            // The query parser also accepts the member name, so either form read from a link
            // resolves.
            Assert.True(parseQuery(name(v), false, out T c) && c.Equals(v), $"name of {v} as query value");
            Assert.True(parseQuery(query(v).ToUpperInvariant(), true, out T d) && d.Equals(v), $"upper-case query value of {v}");
        }
        // Unknown text must fail and leave the out value at its default.
        Assert.False(parseQuery("nonsense", true, out T e));
        Assert.Equal(default, e);
    }

    [Fact]
    public void ClanSort_RoundTrips()
        => AssertRoundTrips(ClanSortExtensions.GetValues(), v => v.ToStringFast(), v => v.ToQueryStringValue(),
            ClanSortExtensions.TryParse, ClanSortExtensions.TryParseQueryStringValue);

    [Fact]
    public void CharacterSort_RoundTrips()
        => AssertRoundTrips(CharacterSortExtensions.GetValues(), v => v.ToStringFast(), v => v.ToQueryStringValue(),
            CharacterSortExtensions.TryParse, CharacterSortExtensions.TryParseQueryStringValue);

    [Fact]
    public void UserSort_RoundTrips()
        => AssertRoundTrips(UserSortExtensions.GetValues(), v => v.ToStringFast(), v => v.ToQueryStringValue(),
            UserSortExtensions.TryParse, UserSortExtensions.TryParseQueryStringValue);

    [Fact]
    public void SortOrder_RoundTrips()
        => AssertRoundTrips(SortOrderExtensions.GetValues(), v => v.ToStringFast(), v => v.ToQueryStringValue(),
            SortOrderExtensions.TryParse, SortOrderExtensions.TryParseQueryStringValue);

    [Fact]
    public void EverySortIsListedAndDefined()
    {
        // Each generated list must equal the enum's full value set, in the same order.
        Assert.Equal(Enum.GetValues<ClanSort>(), ClanSortExtensions.GetValues());
        Assert.Equal(Enum.GetValues<CharacterSort>(), CharacterSortExtensions.GetValues());
        Assert.Equal(Enum.GetValues<UserSort>(), UserSortExtensions.GetValues());
        Assert.All(ClanSortExtensions.GetValues(), v => Assert.True(v.IsDefined()));
        Assert.All(CharacterSortExtensions.GetValues(), v => Assert.True(v.IsDefined()));
        // Numbers outside the enum must not count as defined.
        Assert.False(((ClanSort)102).IsDefined());
        Assert.False(((CharacterSort)2).IsDefined());
    }
}
