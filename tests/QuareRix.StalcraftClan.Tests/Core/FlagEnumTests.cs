/*
 * Pins the helpers for the region and clan flag enums. Every combination must become a
 * query-string value and parse back to the same flags, and must split into single flags and
 * rebuild. Names shown to users and written in queries may differ from member names. Query values
 * are names separated by spaces, or the integer value when asIntAfter is given.
 */
using QuareRix.StalcraftClan.Clans;
using Xunit;

namespace QuareRix.StalcraftClan.Tests.Core;

/// <summary>Flag enums: query-string values, parsing, multi-region validity, display names.</summary>
public class FlagEnumTests
{
    /// <summary>
    /// Any mix of the four game regions is valid, and so is All. Global alone or combined with a
    /// region is not, and neither is the raw value 64.
    /// </summary>
    [Theory]
    [InlineData(StalcraftRegion.EU | StalcraftRegion.NA, true)]
    [InlineData(StalcraftRegion.All, true)]
    [InlineData(StalcraftRegion.Global, false)]
    [InlineData(StalcraftRegion.EU | StalcraftRegion.Global, false)]
    [InlineData((StalcraftRegion)64, false)]
    public void Region_MultiRegionValidity(StalcraftRegion regions, bool valid)
        => Assert.Equal(valid, regions.IsValidMultiRegion());

    /// <summary>
    /// In every case with asIntAfter set, more flags are set than that number and the integer comes
    /// out. The expected numbers make EU 1, NA 2 and RU 8, so EU | NA gives "3".
    /// </summary>
    [Theory]
    [InlineData(StalcraftRegion.EU, null, "EU")]
    [InlineData(StalcraftRegion.EU | StalcraftRegion.SEA, null, "EU SEA")]
    [InlineData(StalcraftRegion.All, null, "EU NA SEA RU")]
    [InlineData(StalcraftRegion.EU | StalcraftRegion.NA, 1, "3")]
    [InlineData(StalcraftRegion.RU, 0, "8")]
    public void Region_QueryStringValue(StalcraftRegion regions, int? asIntAfter, string expected)
        => Assert.Equal(expected, regions.ToQueryStringValue(asIntAfter));

    /// <summary>
    /// Parsing accepts commas or runs of spaces, ignores case and takes integers, so "9" is EU | RU
    /// (1 + 8). One unknown name fails the whole value, and any failure leaves the result Unknown.
    /// </summary>
    [Theory]
    [InlineData("eu,ru", true, StalcraftRegion.EU | StalcraftRegion.RU)]
    [InlineData("EU  NA", true, StalcraftRegion.EU | StalcraftRegion.NA)]
    [InlineData("9", true, StalcraftRegion.EU | StalcraftRegion.RU)]
    [InlineData("EU Mars", false, StalcraftRegion.Unknown)]
    [InlineData(null, false, StalcraftRegion.Unknown)]
    public void Region_ParsesQueryStringValue(string value, bool ok, StalcraftRegion expected)
    {
        Assert.Equal(ok, StalcraftRegionExtensions.TryParseQueryStringValue(value, out var result));
        Assert.Equal(expected, result);
    }

    [Fact]
    public void Region_EveryCombinationRoundTrips()
    {
        // Every value from 0 to 31 must survive both round trips. BuildEnumFlags returns a
        // nullable result, so ?? 0 turns null into the zero value before comparing.
        for (int i = 0; i < 32; i++)
        {
            var v = (StalcraftRegion)i;
            Assert.True(StalcraftRegionExtensions.TryParseQueryStringValue(v.ToQueryStringValue(), out var back));
            Assert.Equal(v, back);
            Assert.Equal(v, v.GetSetFlagsValues().BuildEnumFlags() ?? 0); // what the dropdowns do
        }
        foreach (var v in StalcraftRegionExtensions.GetValues())
            Assert.True(StalcraftRegionExtensions.TryParse(v.ToStringFast(), out var b) && b == v, v.ToString());
    }

    [Theory]
    [InlineData(ClanRecruitment.Closed | ClanRecruitment.Active, null, "closed active")]
    [InlineData(ClanRecruitment.Closed | ClanRecruitment.Active, 1, "5")]
    [InlineData(ClanRecruitment.InviteOnly, null, "inviteOnly")]
    [InlineData(ClanRecruitment.Unknown, null, "unknown")]
    public void Recruitment_QueryStringValue(ClanRecruitment value, int? asIntAfter, string expected)
        => Assert.Equal(expected, value.ToQueryStringValue(asIntAfter));

    [Fact]
    public void Recruitment_EveryCombinationRoundTrips()
    {
        // The loop runs through every integer up to Any, not only the named values.
        for (int i = 0; i <= (int)ClanRecruitment.Any; i++)
        {
            var v = (ClanRecruitment)i;
            Assert.True(ClanRecruitmentExtensions.TryParseQueryStringValue(v.ToQueryStringValue(), false, out var back));
            Assert.Equal(v, back);
            Assert.Equal(v, v.GetSetFlagsValues().BuildEnumFlags() ?? 0);
        }
        foreach (var v in ClanRecruitmentExtensions.GetValues())
            Assert.True(ClanRecruitmentExtensions.TryParse(v.ToStringFast(), out var b) && b == v, v.ToString());
        // Member names parse case-sensitively; query values ignore case unless told otherwise.
        Assert.False(ClanRecruitmentExtensions.TryParse("closed", out _));
        Assert.True(ClanRecruitmentExtensions.TryParseQueryStringValue("CLOSED, Active", out var list));
        Assert.Equal(ClanRecruitment.Closed | ClanRecruitment.Active, list);
    }

    /// <summary>
    /// Query names need not match member names: Farming is written farmingPvE and ArtifactHunting
    /// is written artifacts.
    /// </summary>
    [Theory]
    [InlineData(ClanActivity.ClanWars | ClanActivity.Farming, null, "clanWars farmingPvE")]
    [InlineData(ClanActivity.ClanWars | ClanActivity.Farming | ClanActivity.Camping, 2, "81")]
    [InlineData(ClanActivity.ArtifactHunting, null, "artifacts")]
    public void Activity_QueryStringValue(ClanActivity value, int? asIntAfter, string expected)
        => Assert.Equal(expected, value.ToQueryStringValue(asIntAfter));

    [Fact]
    public void Activity_EveryCombinationRoundTrips()
    {
        for (int i = 0; i <= (int)ClanActivity.All; i++)
        {
            var v = (ClanActivity)i;
            Assert.True(ClanActivityExtensions.TryParseQueryStringValue(v.ToQueryStringValue(), false, out var back));
            Assert.Equal(v, back);
            Assert.Equal(v, v.GetSetFlagsValues().BuildEnumFlags() ?? 0);
        }
        foreach (var v in ClanActivityExtensions.GetValues())
            Assert.True(ClanActivityExtensions.TryParse(v.ToStringFast(), out var b) && b == v, v.ToString());
        Assert.Equal(9, ClanActivity.All.GetSetFlagsCount());
    }

    [Fact]
    public void Language_ParsesNamesAndLongFlags()
    {
        foreach (var v in ClanLanguageExtensions.GetValues())
            Assert.True(ClanLanguageExtensions.TryParse(v.ToStringFast(), out var b) && b == v, v.ToString());
        // With true passed, lower-case "persian" is accepted. A plain integer of the long value
        // also parses.
        Assert.True(ClanLanguageExtensions.TryParse("English, persian", true, out var list));
        Assert.Equal(ClanLanguage.English | ClanLanguage.Persian, list);
        Assert.True(ClanLanguageExtensions.TryParse(((long)ClanLanguage.Korean).ToString(), out var number));
        Assert.Equal(ClanLanguage.Korean, number);
        Assert.False(ClanLanguageExtensions.TryParse("English Klingon", out _));
        // All's flag count equals the number of values, so each defined value is one distinct
        // flag.
        Assert.Equal(ClanLanguageExtensions.GetValues().Length, ClanLanguageExtensions.All.GetSetFlagsCount());
        var picked = ClanLanguage.Japanese | ClanLanguage.English | ClanLanguage.Other;
        Assert.Equal([ClanLanguage.English, ClanLanguage.Japanese, ClanLanguage.Other], picked.GetSetFlagsValues());
        Assert.Equal(picked, picked.GetSetFlagsValues().BuildEnumFlags());
    }

    [Fact]
    public void Language_OrderPinsEnglishRussianFirstAndOtherLast()
    {
        // Order puts English and Russian first and Other last whatever else is set. It drops Other
        // when includeOther is false and yields nothing for the zero value.
        var value = ClanLanguage.Other | ClanLanguage.German | ClanLanguage.Arabic | ClanLanguage.Russian | ClanLanguage.English;
        Assert.Equal([ClanLanguage.English, ClanLanguage.Russian, ClanLanguage.Arabic, ClanLanguage.German, ClanLanguage.Other], value.Order());
        Assert.Equal([ClanLanguage.English, ClanLanguage.Russian, ClanLanguage.Arabic, ClanLanguage.German], value.Order(includeOther: false));
        Assert.Empty(((ClanLanguage)0).Order());
    }

    [Fact]
    public void DisplayNames()
    {
        // A display name can replace the member name outright, as Commoner shows as Trooper, or
        // reorder its words, as Farming shows as PvE Farming.
        Assert.Equal("SEA", StalcraftRegion.SEA.GetDisplayName());
        Assert.Equal("Invite Only", ClanRecruitment.InviteOnly.GetDisplayName());
        Assert.Equal("PvE Farming", ClanActivity.Farming.GetDisplayName());
        Assert.Equal("Community Competitions", ClanActivity.CommunityCompetitions.GetDisplayName());
        Assert.Equal("Indonesian", ClanLanguage.Indonesian.GetDisplayName());
        Assert.Equal("Trooper", StalcraftClanRank.Commoner.GetDisplayName());
    }
}
