/*
 * Table-driven checks of the input validators: clan tags, per-region character names, Discord
 * usernames, links, clan edit requests, ban requests, rank permissions and account updates. Where
 * a validator has both a bool IsValid and a throwing form, each case asserts that the two agree,
 * so a rule added to only one of them fails here. ClanEdit_RejectsEachBrokenRule starts from one
 * valid request and breaks a single rule per row, and it also checks that the exception message
 * names what broke.
 */
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Utilities;
using Xunit;

namespace QuareRix.StalcraftClan.Tests.Core;

public class ValidatorTests
{
    /// <summary>
    /// A tag is four letters after trimming, and Cyrillic letters count. A digit, or only three
    /// letters, fails.
    /// </summary>
    [Theory]
    [InlineData("ABCD", true)]
    [InlineData(" АБВГ ", true)]
    [InlineData("AB1D", false)]
    [InlineData("ABC", false)]
    [InlineData(null, false)]
    public void ClanTag(string tag, bool valid) => Assert.Equal(valid, ClanTagValidator.IsTagValid(tag));

    /// <summary>
    /// Two characters are enough in RU but not in EU. Underscores and hyphens are allowed, spaces
    /// are not, seventeen characters are too many, and surrounding spaces are trimmed.
    /// </summary>
    [Theory]
    [InlineData("ab", StalcraftRegion.RU, true)]
    [InlineData("ab", StalcraftRegion.EU, false)]
    [InlineData(" Abc_d ", StalcraftRegion.NA, true)]
    [InlineData("Abc-1", StalcraftRegion.RU, true)]
    [InlineData("Abc1", StalcraftRegion.SEA, false)]
    [InlineData("Abc d", StalcraftRegion.RU, false)]
    [InlineData("Abcdefghijklmnopq", StalcraftRegion.RU, false)]
    [InlineData(null, StalcraftRegion.EU, false)]
    public void CharacterName(string name, StalcraftRegion region, bool valid)
    {
        Assert.Equal(valid, CharacterNameValidator.IsNameValid(name, region));
        // The region's delegate returns null for a valid name and something else for an invalid
        // one, and it must agree with IsNameValid.
        var validate = region == StalcraftRegion.RU ? CharacterNameValidator.ValidationDelegateRussianRegion : CharacterNameValidator.ValidationDelegateGlobalRegion;
        Assert.Equal(valid, validate(name) is null);
    }

    /// <summary>
    /// A name#discriminator form passes only when discriminators are allowed, and even then some
    /// names are refused, as here#1234 shows.
    /// </summary>
    [Theory]
    [InlineData("user.name_1", false, true)]
    [InlineData("Everyone", false, false)]
    [InlineData("a..b", false, false)]
    [InlineData("mydiscordname", false, false)]
    [InlineData("x", false, false)]
    [InlineData("Old Name#1234", true, true)]
    [InlineData("Old Name#1234", false, false)]
    [InlineData("here#1234", true, false)]
    public void DiscordUsername(string name, bool discriminators, bool valid)
        => Assert.Equal(valid, DiscordUsernameValidator.IsNameValid(name, discriminators));

    /// <summary>
    /// A link must be an absolute URL, so ftp and relative paths fail. An invite must use https and
    /// a Discord host, with the host's case ignored, so a discord.gg path on another host fails.
    /// </summary>
    [Theory]
    [InlineData("https://example.com/x", false, true)]
    [InlineData("ftp://example.com", false, false)]
    [InlineData("/relative", false, false)]
    [InlineData("https://discord.gg/abc", true, true)]
    [InlineData("https://Discord.com/invite/abc", true, true)]
    [InlineData("http://discord.gg/abc", true, false)]
    [InlineData("https://example.com/discord.gg/abc", true, false)]
    public void Links(string link, bool discordInvite, bool valid)
        => Assert.Equal(valid, discordInvite ? LinkValidator.IsDiscordInviteValid(link) : LinkValidator.IsLinkValid(link));

    /// <summary>
    /// Passes every rule. Each InvalidEdits row then breaks it in exactly one place.
    /// </summary>
    private static ClanEditRequest ValidEdit() => new()
    {
        RecruitmentState = ClanRecruitment.Active,
        WebsiteURL = "https://example.com",
        DiscordURL = "https://discord.gg/abc",
        Languages = ClanLanguage.English | ClanLanguage.Russian,
        MainActivities = ClanActivity.ClanWars | ClanActivity.Farming | ClanActivity.Camping,
        InGameContacts = ["Alpha", "Bravo"],
        DiscordContacts = ["alpha.one"],
    };

    /// <summary>
    /// Each row gives the rule name for the assert message, the change that breaks the request, and
    /// text the exception message must contain. Five contacts of either kind are too many, while
    /// the valid request has two in-game contacts and one Discord contact.
    /// </summary>
    public static TheoryData<string, Action<ClanEditRequest>, string> InvalidEdits => new()
    {
        { "recruitment", r => r.RecruitmentState = ClanRecruitment.Closed | ClanRecruitment.Active, "recruitment" },
        { "in-game count", r => r.InGameContacts = ["Aaa", "Bbb", "Ccc", "Ddd", "Eee"], "in-game contacts" },
        { "discord count", r => r.DiscordContacts = ["aa", "bb", "cc", "dd", "ee"], "discord contacts" },
        { "website", r => r.WebsiteURL = "javascript:alert(1)", "website" },
        { "invite", r => r.DiscordURL = "https://example.com/abc", "invite" },
        { "languages", r => r.Languages = (ClanLanguage)0b111111, "languages" },
        { "activities", r => r.MainActivities = (ClanActivity)0b1111, "activities" },
        { "discord contact", r => r.DiscordContacts = ["alpha.one", "@everyone"], "@everyone" },
    };

    [Theory, MemberData(nameof(InvalidEdits))]
    public void ClanEdit_RejectsEachBrokenRule(string rule, Action<ClanEditRequest> breakIt, string messagePart)
    {
        Assert.True(ClanEditValidator.IsValid(ValidEdit(), StalcraftRegion.EU));
        // The throwing form must accept the untouched request, so that the later throw is caused
        // by the single change.
        ClanEditValidator.ThrowIfInvalid(ValidEdit());

        var request = ValidEdit();
        breakIt(request);
        Assert.False(ClanEditValidator.IsValid(request, StalcraftRegion.EU), rule);
        var ex = Assert.Throws<ValidationException>(() => ClanEditValidator.ThrowIfInvalid(request));
        Assert.Contains(messagePart, ex.Message, StringComparison.OrdinalIgnoreCase);
    }

    [Fact]
    public void ClanEdit_InGameContactsFollowRegionNameRules()
    {
        var request = ValidEdit();
        request.InGameContacts = ["Alpha", "Zz9"];
        Assert.True(ClanEditValidator.IsValid(request, StalcraftRegion.RU));
        Assert.False(ClanEditValidator.IsValid(request, StalcraftRegion.EU));
        // Zz9 passes the RU name rules but not the EU ones, and the EU error names that contact.
        ClanEditValidator.ThrowIfInGameContactsInvalid(request.InGameContacts, StalcraftRegion.RU);
        var ex = Assert.Throws<ValidationException>(() => ClanEditValidator.ThrowIfInGameContactsInvalid(request.InGameContacts, StalcraftRegion.EU));
        Assert.Contains("Zz9", ex.Message);
    }

    /// <summary>
    /// A reason may be up to 150 characters long or null, and a duration may be zero or absent. A
    /// 151-character reason, a negative duration or an unknown ban type fails, and clan and
    /// character bans follow the same rules.
    /// </summary>
    [Theory]
    [InlineData(true, 150, 0, true)]
    [InlineData(true, -1, null, true)]
    [InlineData(false, 10, 5, false)]
    [InlineData(true, 151, 5, false)]
    [InlineData(true, 10, -1, false)]
    public void BanRequests(bool knownType, int reasonLength, int? durationMinutes, bool valid)
    {
        string reason = reasonLength < 0 ? null : new string('r', reasonLength);
        TimeSpan? duration = durationMinutes is int m ? TimeSpan.FromMinutes(m) : null;
        var clanBan = new AddClanBanRequest { Type = knownType ? ClanBanType.Views : 0, Reason = reason, Duration = duration };
        var characterBan = new AddCharacterBanRequest { Type = knownType ? CharacterBanType.Leaderboard : (CharacterBanType)3, Reason = reason, Duration = duration };

        Assert.Equal(valid, ClanSettingsValidator.IsValid(clanBan));
        Assert.Equal(valid, CharacterSettingsValidator.IsValid(characterBan));
        Assert.Equal(valid, Record.Exception(() => ClanSettingsValidator.ThrowIfInvalid(clanBan)) is null);
        Assert.Equal(valid, Record.Exception(() => CharacterSettingsValidator.ThrowIfInvalid(characterBan)) is null);
    }

    /// <summary>
    /// Both thresholds must be defined ranks, so rank values of 0 or 8 are refused.
    /// </summary>
    [Theory]
    [InlineData(StalcraftClanRank.Officer, StalcraftClanRank.Leader, true)]
    [InlineData(StalcraftClanRank.Officer, (StalcraftClanRank)0, false)]
    [InlineData((StalcraftClanRank)8, StalcraftClanRank.Leader, false)]
    public void ClanRankPermissions(StalcraftClanRank editInformation, StalcraftClanRank admin, bool valid)
    {
        var request = new EditClanRankPermissionsRequest { EditClanInformation = editInformation, ClanAdmin = admin };
        Assert.Equal(valid, ClanSettingsValidator.IsValid(request));
        Assert.Equal(valid, Record.Exception(() => ClanSettingsValidator.ThrowIfInvalid(request)) is null);
    }

    /// <summary>
    /// A login is required and must not be blank. 64 characters pass and 65 fail, for both the
    /// login and the display name. Roles may carry surrounding spaces, but lower-case "admin" is
    /// refused.
    /// </summary>
    [Theory]
    [InlineData("login", null, new[] { "Admin", " Prototype Tester " }, true)]
    [InlineData("  ", null, new string[0], false)]
    [InlineData(64, 64, null, true)]
    [InlineData(65, null, null, false)]
    [InlineData("login", 65, null, false)]
    [InlineData("login", "Name", new[] { "admin" }, false)]
    public void UserAccountUpdate(object login, object display, string[] roles, bool valid)
    {
        // An int in a row becomes a string of that length, so length limits can be written as
        // numbers.
        static string Text(object o) => o is int n ? new string('n', n) : (string)o;
        var request = new UserAccountUpdateRequest { ExboLoginName = Text(login), ExboDisplayName = Text(display), Roles = roles };
        Assert.Equal(valid, UserAccountUpdateValidator.IsValid(request));
        Assert.Equal(valid, Record.Exception(() => UserAccountUpdateValidator.ThrowIfInvalid(request)) is null);
    }
}
