/*
 * Renders the client's pages and components with bUnit over seeded server data, then asserts on
 * their visible text, the navigation target and the stored preferences. RenderPage starts each
 * page at a URI, and WaitForText or WaitForAssertion retry until the page's async loads finish.
 * The OAuth tests depend on call order: RedirectAsync navigates away first, the state value is
 * then read back from Navigation.Uri, and it is passed to the authorize page. SignInAsync can
 * switch roles partway through a test, and components already rendered must follow the new
 * authentication state.
 */
using Bunit;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Emissions;
using QuareRix.StalcraftClan.UI.Components.Menu;
using QuareRix.StalcraftClan.UI.Pages;
using QuareRix.StalcraftClan.UI.Pages.Characters;
using QuareRix.StalcraftClan.UI.Pages.Clans;
using QuareRix.StalcraftClan.UI.Pages.DeadTime;
using QuareRix.StalcraftClan.UI.Pages.Emissions;
using QuareRix.StalcraftClan.UI.Pages.Security;
using QuareRix.StalcraftClan.UI.Security;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using Xunit;

namespace QuareRix.StalcraftClan.Tests.Jobs;

/// <summary>The public jobs, each shown from the stand-in server's seeded data.</summary>
public class PublicJobTests : JobTestBase
{
    [Fact]
    public void FindClans_NameAndRegionFilter_ShowsOnlyTheMatchingClan()
    {
        // Both filters travel in the query string. Iron Wardens is an EU clan whose name lacks
        // "wind", so its absence proves the name filter works within the region.
        var cut = this.RenderPage<IndexPage>("/?name=wind&region=eu");
        WaitForText(cut, "Northern Wind", "1 Clan Matched");
        Assert.DoesNotContain("Iron Wardens", Text(cut));
    }

    [Fact]
    public void ClanStatistics_ShowsSeededFactionCountsOfTheRegion()
    {
        var cut = this.RenderPage<ClanStatisticsPage>("/clans/statistics?region=eu");
        // The figures are the seeded EU totals. Duty has one clan of 5 members, so the average is
        // 5.
        WaitForText(cut, "Duty Clans: 1 Total Members: 5 Avg Members: 5", "Members Pie Duty 5 Freedom 3 Mercenaries 1 Covenant 2");
    }

    [Fact]
    public void CharacterSearch_ListsPopularCharactersAndGoesToTheTypedName()
    {
        var cut = this.RenderPage<SearchCharacterPage>("/characters");
        WaitForText(cut, "Most Popular EU Varkov", "Recently Viewed EU Varkov EU Skadi_Eu", "RU Волков");
        Type(cut, "Character Name", "Skadi_Eu");
        // The click sits inside WaitForAssertion so it is retried until the Go button can be found
        // after the typed name is applied.
        cut.WaitForAssertion(() => Click(cut, "Go"));
        // The URI is unescaped and compared case-insensitively, so the check does not depend on
        // percent-encoding or the casing of the route.
        cut.WaitForAssertion(() => Assert.EndsWith("/characters/EU/Skadi_Eu", Uri.UnescapeDataString(this.Navigation.Uri), StringComparison.OrdinalIgnoreCase));
    }

    [Fact]
    public void CharacterLeaderboard_OrdersByKillsAndLeavesOutTheBannedCharacter()
    {
        var cut = this.RenderPage<CharacterLeaderboardPage>("/characters/leaderboard/top-kills?region=eu",
            p => p.Add(x => x.RequestedLeaderboardCategory, "top-kills"));
        WaitForText(cut, "Varkov", "Skadi_Eu");
        string text = Text(cut);
        // Comparing positions checks the ranking: under top-kills, Varkov must be listed above
        // Skadi_Eu.
        Assert.True(text.IndexOf("Varkov") < text.IndexOf("Skadi_Eu"));
        // Neither of these names may appear in the EU top-kills list.
        Assert.DoesNotContain("Drifter", text);
        Assert.DoesNotContain("Redfern", text);
    }

    [Fact]
    public void LastEmissions_ShowsEachRegionAndConnectsForLiveUpdates()
    {
        var cut = this.RenderPage<LastEmissionsPage>("/emissions");
        // "Auto-Updates: Connected" confirms that the page opened its live-update connection as
        // well as loading the four regions.
        WaitForText(cut, "Last Emission on EU", "Last Emission on NA", "Last Emission on SEA", "Last Emission on RU", "Auto-Updates: Connected");
    }

    [Fact]
    public void DeadTimeSchedule_ShowsEachRegionsWindows()
    {
        var cut = this.RenderPage<DeadTimeSchedulePage>("/dead-time/schedule");
        WaitForText(cut, "Dead Time on EU", "EU 10:00 until 12:00 14:00 until 16:00 19:00 until 21:00");
    }

    [Fact]
    public void DeadTimeDiscordWebhook_SubscribeAuthorizeAndRegister_ShowsSuccess()
    {
        var setup = this.RenderPage<DeadTimeWebhookNotificationSetupPage>("/dead-time/notifications/discord-webhook");
        setup.WaitForAssertion(() => Assert.Contains("Subscribe", Text(setup)));
        // Raises the dropdown's ValueChanged with EU, as if a user picked that region.
        Choose<StalcraftRegionDropdown, StalcraftRegion>(setup, d => d.ValueChanged, StalcraftRegion.EU);
        Click(setup, "Subscribe");
        // Subscribing navigates to the authorization URL. Waiting for "state=" ensures that
        // navigation has happened before the state is parsed.
        setup.WaitForAssertion(() => Assert.Contains("state=", this.Navigation.Uri));
        // The state must be echoed back unchanged in the callback, or the authorize page cannot
        // match it to this subscription.
        string state = System.Web.HttpUtility.ParseQueryString(new Uri(this.Navigation.Uri).Query)["state"];

        // The authorize page handles the callback and is expected to navigate back to setup with
        // success=true in the query.
        this.RenderPage<DeadTimeWebhookNotificationAuthorizePage>("/dead-time/notifications/discord-webhook/authorize?code=hook-test&state=" + Uri.EscapeDataString(state));
        setup.WaitForAssertion(() => Assert.Contains("success=true", this.Navigation.Uri));
        // The setup page is rendered again at the resulting URI, so that it reads the success flag
        // from the query.
        var done = this.RenderPage<DeadTimeWebhookNotificationSetupPage>(this.Navigation.Uri);
        WaitForText(done, "Discord webhook created! You'll now get Dead Time notifications");
    }

    [Fact]
    public void FaqAndTerms_ShowTheirContent()
    {
        var faq = this.RenderPage<FAQPage>("/faq");
        WaitForText(faq, "is a website with various resources and tools for MMOFPS game Stalcraft");
        var terms = this.RenderPage<TermsAndPrivacyPage>("/terms-and-privacy");
        WaitForText(terms, "The term 'service' refers to the website");
    }

    [Fact]
    public async Task CookieConsentAndRegionPreference_AcceptedThenLastSearchedRegionIsRemembered()
    {
        var popup = this.RenderPage<CookieConsentPopup>("/");
        popup.WaitForAssertion(() => Click(popup, "Accept All!"));
        // Accepting must persist consent to local storage under a key that contains "cookie".
        popup.WaitForAssertion(() => Assert.Contains(this.LocalStorage.Keys, k => k.Contains("cookie", StringComparison.OrdinalIgnoreCase)));

        // With consent given, searching NA clans is expected to record NA as the preferred region.
        var search = this.RenderPage<IndexPage>("/?region=na");
        WaitForText(search, "Lone Pines");
        var regions = this.Services.GetRequiredService<IClientPreferencesProvider<RegionPreferences>>();
        Assert.Equal(StalcraftRegion.NA, await regions.GetPreferredMultipleRegionsAsync());
    }

    [Fact]
    public async Task SignIn_WithACodeFromTheStandIn_SignsThePlayerIn()
    {
        await this.Services.GetRequiredService<IExboLoginRedirect>().RedirectAsync();
        // Off to the sign-in stand-in that StalcraftAPI:AuthorizeUrl names.
        Assert.Contains("/sign-in.html?client_id=stand-in", this.Navigation.Uri);
        // The state is taken from the redirect URI so it can be returned exactly as the provider
        // would return it.
        string state = System.Web.HttpUtility.ParseQueryString(new Uri(this.Navigation.Uri).Query)["state"];

        // The stand-in's sign-in page sends the browser back with the login name as the code.
        this.RenderPage<ExboLoginAuthorizePage>("/login/oauth?code=player&state=" + Uri.EscapeDataString(state));
        AuthenticationStateProvider auth = this.Services.GetRequiredService<AuthenticationStateProvider>();
        // Signing in completes asynchronously, so this polls the authentication state rather than
        // checking it once.
        await WaitAsync(async () => (await auth.GetAuthenticationStateAsync()).User.Identity?.IsAuthenticated == true);
        Assert.Equal("player", this.Services.GetRequiredService<IUserContext>().CurrentUser.ExboLoginName);

        // Signed in, the clan search offers a tab of the player's own clans: Lys_Vale (EU) is in Northern Wind.
        var index = this.RenderPage<IndexPage>("/?region=eu");
        // The public tab matches 3 EU clans, while the badge shows the player has 2 clans of their
        // own.
        WaitForText(index, "Public Clans Your Clans 2", "3 Clans Matched");
        // The click runs through the renderer's dispatcher, so the tab switch re-renders on the
        // component's own thread.
        await index.InvokeAsync(() => index.FindAll(".mud-tab").First(t => t.TextContent.Contains("Your Clans")).Click());
        WaitForText(index, "1 Clan Matched", "Northern Wind");
    }

    [Fact]
    public async Task SignIn_RefusedAtTheProvider_ReturnsSignedOutWithoutAnError()
    {
        // As the app bar's Log in button starts it, with the page to come back to.
        await this.Services.GetRequiredService<IExboLoginRedirect>().RedirectAsync(new OAuthRedirectContext(new OAuthState(StandInServer.Address + "faq")));
        // This state also carries the faq return address from OAuthState.
        string state = System.Web.HttpUtility.ParseQueryString(new Uri(this.Navigation.Uri).Query)["state"];

        // A refusal comes back with no code.
        this.RenderPage<ExboLoginAuthorizePage>("/login/oauth?error=access_denied&state=" + Uri.EscapeDataString(state));
        // After the refusal, the page must navigate back to the return address that was stored in
        // the state.
        await WaitAsync(() => Task.FromResult(this.Navigation.Uri == StandInServer.Address + "faq"));
        // An incomplete UnhandledException task means the renderer reported no exception during
        // the refused sign-in.
        Assert.False(this.Renderer.UnhandledException.IsCompleted);
        // A null CurrentUser confirms the user is still signed out.
        Assert.Null(this.Services.GetRequiredService<IUserContext>().CurrentUser);
    }

    [Fact]
    public void EmissionIntervals_ARegionWithOneEmissionShowsNoGaps()
    {
        // A single four-minute emission that started an hour ago leaves no previous emission to
        // measure a gap from.
        var emissions = new Dictionary<StalcraftRegion, IEnumerable<EmissionInfo>>
        {
            [StalcraftRegion.EU] = new[] { new EmissionInfo(StalcraftRegion.EU, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddMinutes(-56)) },
        };
        var chart = this.Render<EmissionsIntervalChart>(p => p.Add(x => x.Emissions, emissions).Add(x => x.Days, 7));
        // With nothing to pair the single emission with, the chart renders no interval cells.
        Assert.Empty(chart.FindAll("td"));
    }

    [Fact]
    public void ClanProfile_ShowsTheClanAndItsMembers()
    {
        // Region and tag are passed as parameters as well as in the URI.
        var cut = this.RenderPage<ClanProfilePage>("/clans/eu/IRWD", p => p.Add(x => x.RequestedRegion, "eu").Add(x => x.RequestedTag, "IRWD"));
        // The full member list is for members only; the leader is public.
        WaitForText(cut, "[IRWD] Iron Wardens", "In-Game Contacts: Varkov, Skadi_Eu", "5 Members Leader Varkov", "Only members of [IRWD] Iron Wardens can view full member list");
        // This name must stay hidden while the full member list is restricted to members.
        Assert.DoesNotContain("Oriel", Text(cut));
    }

    [Fact]
    public void CharacterProfile_ShowsTheCharactersClan()
    {
        var cut = this.RenderPage<CharacterProfilePage>("/characters/eu/Varkov", p => p.Add(x => x.RequestedRegion, "eu").Add(x => x.RequestedCharacterName, "Varkov"));
        WaitForText(cut, "Varkov", "Iron Wardens");
    }

    [Fact]
    public async Task MainMenu_HasTheAdminEntryOnlyForAnAdmin()
    {
        // Open is true so the menu's entries are rendered and can be searched.
        var menu = this.RenderPage<MainAppMenu>("/", p => p.Add(x => x.Open, true));
        await this.SignInAsync("player");
        WaitForText(menu, "My Characters");
        // The selector matches any link whose href ends in /admin, and for a plain user there must
        // be none.
        Assert.Empty(menu.FindAll("a[href$='/admin']"));

        await this.SignInAsync("admin");
        // The menu is not rendered again. It has to update from the admin sign-in alone.
        menu.WaitForAssertion(() => Assert.Equal("Admin", menu.Find("a[href$='/admin']").TextContent.Trim()));
    }
}
