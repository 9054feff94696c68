/*
 * Evaluates the admin, user-ban and clan authorization policies against user contexts built in
 * memory, and asserts only whether each evaluation succeeded. Context turns a role string and a
 * clan rank into a signed-in account. ClanPolicies builds a clan whose rank thresholds are fixed
 * and whose single optional ban varies per row. It then picks the policy under test through an
 * enum, so one table covers view, edit and settings access, and each row's expected result is read
 * against the same thresholds.
 */
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Clans.Policies;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.Policies;
using Xunit;

namespace QuareRix.StalcraftClan.Tests.Core;

/// <summary>Authorization policies evaluated directly with a signed-in user (or none) and a resource.</summary>
public class PolicyTests
{
    private static readonly Guid ClanID = Guid.NewGuid();
    /// <summary>
    /// Rank 0 means no membership, and Context then gives the user no character at all.
    /// </summary>
    private const StalcraftClanRank NoRank = 0;

    /// <summary>
    /// A minimal IClanSettings, so policies receive an ID, bans and rank thresholds without any
    /// storage behind them.
    /// </summary>
    private sealed record Clan(Guid ID, IEnumerable<IClanBan> Bans, IClanRankPermissions RankPermissions) : IClanSettings;

    /// <summary>Roles separated by '|'; rank is the user's rank in the clan under test, 0 for none; null for no user.</summary>
    private static IUserContext Context(string roles, StalcraftClanRank rank = NoRank, Guid? clan = null)
    {
        var context = new UserContext();
        // A null role string returns the context with nobody logged in. An empty string instead
        // logs in a user with no roles, because the split drops empty entries.
        if (roles is null)
            return context;
        // The character's clan defaults to the clan under test. Passing another ID puts the user
        // at the same rank in a different clan.
        var character = new UserCharacterInfo(Guid.NewGuid(), "Member", StalcraftRegion.EU)
        {
            Clan = new BasicClanInfo(clan ?? ClanID, "TAGG", "Clan"),
            ClanMembership = new ClanMembershipInfo(rank),
        };
        context.LoginUser(new UserAccountInfo(Guid.NewGuid(), 1, "login", null, roles.Split('|', StringSplitOptions.RemoveEmptyEntries))
        {
            Characters = rank == NoRank ? [] : [character],
        });
        return context;
    }

    /// <summary>
    /// Only Admin and Master Admin pass. A signed-in user with another role fails just as a missing
    /// user does.
    /// </summary>
    [Theory]
    [InlineData(null, false)]
    [InlineData("", false)]
    [InlineData("Prototype Tester", false)]
    [InlineData("Admin", true)]
    [InlineData("Master Admin", true)]
    public async Task AuthorizeAdmin(string roles, bool allowed)
        => Assert.Equal(allowed, (await new AuthorizeAdminPolicy(Context(roles)).EvaluateAsync()).Succeeded);

    /// <summary>
    /// Assigning admin roles needs Master Admin, and plain Admin is refused.
    /// </summary>
    [Theory]
    [InlineData("Admin", false)]
    [InlineData("Master Admin", true)]
    public async Task AssignAdminRoles(string roles, bool allowed)
        => Assert.Equal(allowed, (await new CanAssignAdminRolesPolicy(Context(roles)).EvaluateAsync()).Succeeded);

    /// <summary>
    /// An actor may only ban a target below their own standing. Admin may ban users without admin
    /// roles, and Master Admin may ban Admin, but no one may ban a user holding the same top role.
    /// </summary>
    [Theory]
    [InlineData(null, "", false)]
    [InlineData("Prototype Tester", "", false)]
    [InlineData("Admin", "", true)]
    [InlineData("Admin", "Prototype Tester", true)]
    [InlineData("Admin", "Admin", false)]
    [InlineData("Master Admin", "Admin", true)]
    [InlineData("Master Admin", "Master Admin", false)]
    public async Task BanUser(string actorRoles, string targetRoles, bool allowed)
    {
        var target = new UserAccountInfo(Guid.NewGuid(), 2, "target", null, targetRoles.Split('|', StringSplitOptions.RemoveEmptyEntries));
        Assert.Equal(allowed, (await new CanBanUserPolicy(Context(actorRoles)).EvaluateAsync(target)).Succeeded);
    }

    /// <summary>
    /// Selects which clan policy a ClanPolicies row evaluates.
    /// </summary>
    public enum ClanPolicy { View, Edit, Settings }

    [Theory]
    // anyone sees an unbanned clan; a global ban hides it from all but admins and leaders (fixed, not per clan)
    [InlineData(ClanPolicy.View, null, NoRank, null, true)]
    [InlineData(ClanPolicy.View, null, NoRank, ClanBanType.Global, false)]
    [InlineData(ClanPolicy.View, null, NoRank, ClanBanType.AnyEditing, true)]
    [InlineData(ClanPolicy.View, "", StalcraftClanRank.Leader, ClanBanType.Global, true)]
    [InlineData(ClanPolicy.View, "", StalcraftClanRank.Colonel, ClanBanType.Global, false)]
    [InlineData(ClanPolicy.View, "Admin", NoRank, ClanBanType.Global, true)]
    // editing: admins always; members at the ClanAdmin or EditClanInformation rank unless the clan is banned from editing
    [InlineData(ClanPolicy.Edit, null, NoRank, null, false)]
    [InlineData(ClanPolicy.Edit, "", StalcraftClanRank.Officer, null, true)]
    [InlineData(ClanPolicy.Edit, "", StalcraftClanRank.Sergeant, null, false)]
    [InlineData(ClanPolicy.Edit, "", StalcraftClanRank.Leader, ClanBanType.AnyEditing, false)]
    [InlineData(ClanPolicy.Edit, "", StalcraftClanRank.Leader, ClanBanType.Global, false)]
    [InlineData(ClanPolicy.Edit, "Master Admin", NoRank, ClanBanType.AnyEditing, true)]
    // settings: admins, or members at the ClanAdmin rank; bans do not matter
    [InlineData(ClanPolicy.Settings, null, NoRank, null, false)]
    [InlineData(ClanPolicy.Settings, "", StalcraftClanRank.Colonel, ClanBanType.Global, true)]
    [InlineData(ClanPolicy.Settings, "", StalcraftClanRank.Officer, null, false)]
    [InlineData(ClanPolicy.Settings, "Admin", NoRank, null, true)]
    public async Task ClanPolicies(ClanPolicy policy, string roles, StalcraftClanRank rank, ClanBanType? ban, bool allowed)
    {
        // These thresholds apply to every row: a Colonel reaches the settings and an Officer does
        // not, while an Officer can edit and a Sergeant cannot.
        var permissions = new EditClanRankPermissionsRequest { ClanAdmin = StalcraftClanRank.Colonel, EditClanInformation = StalcraftClanRank.Officer };
        // A null ban in the row means no bans. Otherwise one ban starting now is built with no
        // duration, and the rows treat it as being in force.
        IClanBan[] bans = ban is ClanBanType type
            ? [new ClanBanInfo(Guid.NewGuid(), type, null, null, null, DateTime.UtcNow)]
            : [];
        var clan = new Clan(ClanID, bans, permissions);
        var context = Context(roles, rank);
        // Settings is reached through the default arm, so any other enum value would also test the
        // settings policy.
        ITypedAuthorizationPolicy<IClanSettings> evaluated = policy switch
        {
            ClanPolicy.View => new CanViewClanPolicy(context),
            ClanPolicy.Edit => new CanEditClanPolicy(context),
            _ => new CanAccessClanSettingsPolicy(context),
        };
        Assert.Equal(allowed, (await evaluated.EvaluateAsync(clan)).Succeeded);
    }

    [Fact]
    public async Task ClanPolicies_IgnoreExpiredBansAndOtherClans()
    {
        var permissions = new EditClanRankPermissionsRequest();
        // A global ban whose one-day duration has run out leaves the clan visible even to a
        // visitor who is not logged in.
        var expired = new Clan(ClanID, [new ClanBanInfo(Guid.NewGuid(), ClanBanType.Global, null, TimeSpan.FromDays(1), DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddDays(-1))], permissions);
        Assert.True((await new CanViewClanPolicy(Context(null)).EvaluateAsync(expired)).Succeeded);

        // A leader of another clan gets no edit right here, because rank counts only in the user's
        // own clan.
        var leaderElsewhere = Context("", StalcraftClanRank.Leader, Guid.NewGuid());
        Assert.False((await new CanEditClanPolicy(leaderElsewhere).EvaluateAsync(new Clan(ClanID, [], permissions))).Succeeded);
    }
}
