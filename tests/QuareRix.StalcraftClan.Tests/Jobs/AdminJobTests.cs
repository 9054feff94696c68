/*
 * Drives the admin pages end to end with bUnit, signed in as the admin account before each test.
 * Each test renders a page at its route and waits for expected text. It then clicks, types or
 * picks values through the JobTestBase helpers and re-renders a related page to see that the
 * change was stored. The asserted counts, such as ten clans with one deleted and 160 emissions,
 * depend on the data the tests run against. The test that changes shared blocking rules resets
 * them in finally.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.RequestMatching;
using QuareRix.StalcraftClan.Security.RequestMatching.Conditions;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Pages.Admin;
using QuareRix.StalcraftClan.UI.Pages.Admin.Characters;
using QuareRix.StalcraftClan.UI.Pages.Admin.Clans;
using QuareRix.StalcraftClan.UI.Pages.Admin.Security;
using QuareRix.StalcraftClan.UI.Pages.Admin.Users;
using QuareRix.StalcraftClan.UI.Pages.Characters;
using QuareRix.Utilities;
using Xunit;

namespace QuareRix.StalcraftClan.Tests.Jobs;

/// <summary>The admin jobs, signed in as the stand-in's admin through the client's own auth provider.</summary>
public class AdminJobTests : JobTestBase, IAsyncLifetime
{
    /// <summary>
    /// The player account's ID, which the user page route carries in Base64Guid form.
    /// </summary>
    private const string PlayerID = "5cb2ff61-9893-54eb-9d72-6d71cf49ecee";

    /// <summary>
    /// xUnit builds a new instance for every test, so this sign-in runs before each test.
    /// </summary>
    Task IAsyncLifetime.InitializeAsync() => this.SignInAsync("admin");

    [Fact]
    public void Dashboard_ShowsSummariesAndAClanImportThatTheEventLogRecords()
    {
        var dashboard = this.RenderPage<AdminIndexPage>("/admin");
        WaitForText(dashboard, "Active: 9 (90%)", "Deleted: 1 (10%)", "EU 5 (50%)", "No last import recorded.");
        // Once the import finishes, its result replaces the empty-import message, and the system
        // event log then lists the import totals.
        Click(dashboard, "Import Now");
        dashboard.WaitForAssertion(() => Assert.DoesNotContain("No last import recorded.", Text(dashboard)));

        var log = this.RenderPage<SystemEventLogPage>("/admin/system-events");
        WaitForText(log, "Clans Import Complete", "Total 9 0 9 Deleted 1");
    }

    [Fact]
    public void Users_ListedAndEditedDisplayNameIsSaved()
    {
        var list = this.RenderPage<UsersListPage>("/admin/users");
        WaitForText(list, "2 Users / 2 Total", "player", "admin Site Admin");

        string id = new Base64Guid(Guid.Parse(PlayerID)).ToString();
        // The ID is passed both in the URL and as RequestedID, because rendering a component
        // directly does not route.
        var user = this.RenderPage<ViewUserPage>("/admin/users/" + id, p => p.Add(x => x.RequestedID, id));
        WaitForText(user, "User information");
        // Save stays disabled until something has changed.
        Assert.True(user.FindAll("button").First(b => b.TextContent.Trim() == "Save").HasAttribute("disabled"), "Save enabled before any change");
        Type(user, "Display Name", "Renamed Player");
        // Retried until the click succeeds, since the button is enabled only after the typed value
        // has been processed.
        user.WaitForAssertion(() => Click(user, "Save"));
        this.Snackbars.WaitForAssertion(() => Assert.Contains("User saved!", this.Snackbars.Markup));
        list = this.RenderPage<UsersListPage>("/admin/users");
        WaitForText(list, "player Renamed Player");
    }

    [Fact]
    public void ClansList_ShowsStoredClansAndResetsViews()
    {
        var list = this.RenderPage<ClansListPage>("/admin/clans");
        WaitForText(list, "9 Clans / 10 Total", "ASHC Ash Covenant EU 12");
        // Finds the Reset Views button within that clan's own row and clicks it on the renderer's
        // dispatcher.
        list.InvokeAsync(() => list.FindAll("tr").First(r => r.TextContent.Contains("Ash Covenant"))
            .QuerySelectorAll("button").First(b => b.TextContent.Contains("Reset Views")).Click()).GetAwaiter().GetResult();
        // Confirming the dialog resets that clan's views, which the re-rendered list then shows as
        // 0.
        this.Dialogs.WaitForAssertion(() => Click(this.Dialogs, "Reset!"));
        list = this.RenderPage<ClansListPage>("/admin/clans");
        WaitForText(list, "ASHC Ash Covenant EU 0");
    }

    [Fact]
    public void CharactersRefreshSettings_CycleFollowsTheCooldownAndAZeroBatchShowsItDisabled()
    {
        var page = this.RenderPage<CharactersRefreshSettingsPage>("/admin/characters/settings/refresh");
        // Waits for the switch to become enabled before turning it on.
        page.WaitForAssertion(() => Assert.False(page.FindComponent<MudSwitch<bool>>().Instance.Disabled));
        Choose<MudSwitch<bool>, bool>(page, s => s.ValueChanged, true);
        // Each batch of 10 waits 10 minutes, but a character is refreshed at most once a week.
        WaitForText(page, "Refresh all time: 1 week, 0 days and 0 hours Limited by refresh cooldown");
        // A batch size of 0 turns the refresh off, which the page reports as disabled.
        Type(page, "Batch Size", "0");
        WaitForText(page, "disabled");
    }

    [Fact]
    public void StoredCharacters_FilteredByNameChanges()
    {
        // The nameChanges query parameter filters the list on its first render.
        var list = this.RenderPage<StoredCharactersListPage>("/admin/characters?nameChanges=2");
        WaitForText(list, "Drifter");
        Assert.DoesNotContain("Varkov", Text(list));
    }

    [Fact]
    public void CharacterSettings_AddsABan()
    {
        // The region and name are also passed as parameters, because rendering a component
        // directly does not route.
        var page = this.RenderPage<EditCharacterSettingsPage>("/characters/EU/Hollis/settings",
            p => p.Add(x => x.RequestedRegion, "EU").Add(x => x.RequestedCharacterName, "Hollis"));
        WaitForText(page, "No Restrictions on record");
        Type(page, "Reason", "Test restriction");
        // The counter compares the reason's length with its cap: "Test restriction" is 16
        // characters, so it shows 16/150.
        WaitForText(page, "16/150");
        page.WaitForAssertion(() => Click(page, "Add Restriction"));
        this.Dialogs.WaitForAssertion(() => Click(this.Dialogs, "Add!"));
        WaitForText(page, "Restrictions Gaining Views The character cannot gain any views", "Issued:", "Reason: Test restriction");
        Assert.DoesNotContain("NoRestrictionsonrecord", Text(page));
    }

    [Fact]
    public async Task RequestBlocking_MockRequestHighlightsTheMatchingRule()
    {
        // The rule is added through the provider that the page reads. The finally block clears
        // every rule and saves again, so later tests see no rules.
        var provider = this.Services.GetRequiredService<IRequestBlockRuleProvider>();
        RequestMatchingSettingsInfo rules = await provider.GetBlockingRulesAsync();
        rules.Rules.Add(new RequestMatchRuleInfo { Note = "test rule", Conditions = { new PathRequestMatchConditionInfo("/never-served", StringRequestMatchType.StartsWith) } });
        rules = await provider.SaveBlockingRulesAsync(rules);
        try
        {
            var page = this.RenderPage<RequestBlockingSettingsPage>("/admin/security/request-blocking");
            // No rule is highlighted before any request has been run.
            page.WaitForAssertion(() => Assert.Empty(page.FindAll(".color-highlight-red")));
            page.WaitForElement(".mud-card");
            Type(page, "IP Address", "10.0.0.1");
            Type(page, "Path", "/never-served/page");
            // Run evaluates the entered request against the saved rules, and afterwards exactly
            // one rule must be highlighted red.
            page.WaitForAssertion(() => Click(page, "Run"));
            page.WaitForAssertion(() => Assert.Single(page.FindAll(".color-highlight-red")));
        }
        finally
        {
            rules.Rules.Clear();
            await provider.SaveBlockingRulesAsync(rules);
        }
    }

    [Fact]
    public void EmissionsList_FiltersStoredEmissionsByRegion()
    {
        var list = this.RenderPage<EmissionsListPage>("/admin/emissions");
        WaitForText(list, "160 Emissions / 160 Total");
        // Picking EU narrows the list from 160 emissions to 40, and the first cell of every listed
        // row must then read EU.
        Choose<StalcraftRegionDropdown, StalcraftRegion>(list, d => d.ValueChanged, StalcraftRegion.EU);
        WaitForText(list, "40 Emissions / 160 Total");
        List<string> regions = list.FindAll("tbody tr td:first-child").Select(c => c.TextContent.Trim()).ToList();
        Assert.NotEmpty(regions);
        Assert.All(regions, r => Assert.Equal("EU", r));
    }
}
