/*
 * Verifies that each search filter's ToQueryString output reads back into an equal filter through
 * the core's TryParse helpers, and that paging values are clamped. Parse splits the query on '&'
 * and on the first '=', then unescapes each value into a lookup, so repeated keys keep every value
 * in order. The round-trip tests rebuild a filter only from the parsed strings and compare it with
 * the original. Equality, hashing and Clone must therefore agree, even where the sent value was
 * trimmed or otherwise normalized.
 */
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Security;
using QuareRix.Utilities;
using Xunit;

namespace QuareRix.StalcraftClan.Tests.Core;

/// <summary>Query strings the search filters send, and reading them back with the core's parsers.</summary>
public class SearchFilterQueryTests
{
    /// <summary>
    /// Every part must contain an '=', since p[1] is read unconditionally. Splitting at most twice
    /// keeps any later '=' inside the value.
    /// </summary>
    private static ILookup<string, string> Parse(string query)
        => query.Split('&').Select(p => p.Split('=', 2)).ToLookup(p => p[0], p => Uri.UnescapeDataString(p[1]));

    /// <summary>
    /// Pairs each filter with the largest limit its query may carry.
    /// </summary>
    public static TheoryData<PaginationFilter, int> PagedFilters => new()
    {
        { new PaginationFilter(), 10 },
        { new ClanSearchFilter(), 10 },
        { new CharacterSearchFilter(), 30 },
        { new EmissionSearchFilter(), 25 },
        { new UserAccountSearchFilter(), 25 },
    };

    [Theory, MemberData(nameof(PagedFilters))]
    public void Paging_ClampsSkipAndLimit(PaginationFilter filter, int maxLimit)
    {
        // A negative skip is sent as 0, and an oversized limit is sent as the filter's cap, so
        // 1000 becomes 30 for the character filter.
        filter.Skip = -5;
        filter.Limit = 1000;
        var q = Parse(filter.ToQueryString());
        Assert.Equal(["0"], q["skip"]);
        Assert.Equal([maxLimit.ToString()], q["limit"]);
        // SetLimit returns the value it stored: -1 is raised to 0, and with clampToMax false a
        // limit of 1000 is kept.
        Assert.Equal(0, filter.SetLimit(-1));
        Assert.Equal(1000, filter.SetLimit(1000, clampToMax: false));
    }

    [Fact]
    public void Defaults_SendOnlyPaging()
    {
        // Default or blank values add no keys: all regions, a whitespace name or ID, zero regions
        // and the default sort are all left out. The character, emission and user filters default
        // to a limit of 25, and the clan filter to 10.
        Assert.Equal("skip=0&limit=10", new ClanSearchFilter { Regions = StalcraftRegion.All, Name = "  ", Sort = ClanSearchFilter.DefaultSort }.ToQueryString());
        Assert.Equal("skip=0&limit=25", new CharacterSearchFilter { Regions = StalcraftRegion.All }.ToQueryString());
        Assert.Equal("skip=0&limit=25", new EmissionSearchFilter { Regions = 0, Sort = EmissionSearchFilter.DefaultSort }.ToQueryString());
        Assert.Equal("skip=0&limit=25", new UserAccountSearchFilter { ID = " " }.ToQueryString());
    }

    [Fact]
    public void Clan_QueryParsesBack()
    {
        var filter = new ClanSearchFilter
        {
            Skip = 20, Name = " [ABC] ", ID = " c1 ",
            Regions = StalcraftRegion.EU | StalcraftRegion.RU,
            Factions = StalcraftFaction.Duty,
            Recruitment = ClanRecruitment.InviteOnly | ClanRecruitment.Active,
            Languages = ClanLanguage.English | ClanLanguage.Japanese,
            Activities = ClanActivity.Farming | ClanActivity.Camping,
            Sort = ClanSort.MembersDesc,
            Edited = false,
        };
        var q = Parse(filter.ToQueryString());

        // Every field that was set gets its own key, and a false Edited is still sent.
        Assert.Equal(["activities", "edited", "factions", "id", "languages", "limit", "name", "recruitment", "regions", "skip", "sort"], q.Select(g => g.Key).Order());
        // The name is sent trimmed and without its square brackets, yet the rebuilt filter still
        // equals the original.
        Assert.Equal("ABC", q["name"].Single());
        // The expected value is English with bit 33 also set. The languages flags therefore travel
        // as one 64-bit number and are not cut to 32 bits.
        Assert.Equal(((long)ClanLanguage.English | 1L << 33).ToString(), q["languages"].Single());
        Assert.True(StalcraftRegionExtensions.TryParse(q["regions"].Single(), out var regions));
        Assert.True(StalcraftFactionExtensions.TryParse(q["factions"].Single(), out var factions));
        Assert.True(ClanRecruitmentExtensions.TryParse(q["recruitment"].Single(), out var recruitment));
        Assert.True(ClanLanguageExtensions.TryParse(q["languages"].Single(), out var languages));
        Assert.True(ClanActivityExtensions.TryParse(q["activities"].Single(), out var activities));
        Assert.True(ClanSortExtensions.TryParse(q["sort"].Single(), out var sort));
        var back = new ClanSearchFilter
        {
            Skip = int.Parse(q["skip"].Single()), Limit = int.Parse(q["limit"].Single()),
            ID = q["id"].Single(), Name = q["name"].Single(),
            Regions = regions, Factions = factions, Recruitment = recruitment, Languages = languages,
            Activities = activities, Sort = sort, Edited = bool.Parse(q["edited"].Single()),
        };
        // Equal hash codes are checked along with equality, so the filter can serve as a key after
        // a round trip.
        Assert.Equal(filter, back);
        Assert.Equal(filter.GetHashCode(), back.GetHashCode());
        Assert.Equal(filter, filter.Clone());
    }

    [Fact]
    public void Character_QueryParsesBack()
    {
        var filter = new CharacterSearchFilter
        {
            Skip = 5, Limit = 30, Name = " Foo_Bar ", Regions = StalcraftRegion.NA | StalcraftRegion.SEA,
            MinNameChanges = 2, MinClanChanges = 1, Sort = CharacterSort.LastViewDesc,
        };
        var q = Parse(filter.ToQueryString());

        // MinFactionChanges was never set, so its key is absent.
        Assert.False(q.Contains("minFactionChanges"));
        Assert.True(StalcraftRegionExtensions.TryParse(q["regions"].Single(), out var regions));
        Assert.True(CharacterSortExtensions.TryParse(q["sort"].Single(), out var sort));
        var back = new CharacterSearchFilter
        {
            Skip = int.Parse(q["skip"].Single()), Limit = int.Parse(q["limit"].Single()), Name = q["name"].Single(),
            Regions = regions, MinNameChanges = int.Parse(q["minNameChanges"].Single()),
            MinClanChanges = int.Parse(q["minClanChanges"].Single()), Sort = sort,
        };
        Assert.Equal(filter, back);
        Assert.Equal(filter, filter.Clone());
    }

    [Fact]
    public void Emission_QueryParsesBack()
    {
        var filter = new EmissionSearchFilter
        {
            Regions = StalcraftRegion.RU, Sort = SortOrder.Ascending,
            After = new UnixTimestamp(1_700_000_000), Before = new UnixTimestamp(1_700_086_400),
        };
        // After and Before are sent as Unix-second numbers, which long.Parse reads back.
        var q = Parse(filter.ToQueryString());

        Assert.True(StalcraftRegionExtensions.TryParse(q["regions"].Single(), out var regions));
        Assert.True(SortOrderExtensions.TryParse(q["sort"].Single(), out var sort));
        var back = new EmissionSearchFilter
        {
            Skip = int.Parse(q["skip"].Single()), Limit = int.Parse(q["limit"].Single()), Regions = regions, Sort = sort,
            After = new UnixTimestamp(long.Parse(q["after"].Single())), Before = new UnixTimestamp(long.Parse(q["before"].Single())),
        };
        Assert.Equal(filter, back);
        Assert.Equal(filter, filter.Clone());
    }

    [Fact]
    public void User_QueryParsesBack()
    {
        // Name and ID are trimmed on the way out.
        var filter = new UserAccountSearchFilter { Name = " Bob ", ID = " 12345 ", Roles = [UserRoles.Admin, UserRoles.PrototypeTester], Sort = UserSort.FirstLoginDateAsc };
        var q = Parse(filter.ToQueryString());

        Assert.Equal("Bob", q["name"].Single());
        Assert.Equal("12345", q["id"].Single());
        // Roles go out as one repeated roles key per role, in order, which is why Parse builds a
        // lookup rather than a dictionary.
        Assert.Equal(filter.Roles, q["roles"]);
        Assert.True(UserSortExtensions.TryParse(q["sort"].Single(), out var sort));
        Assert.Equal(filter.Sort, sort);
    }
}
