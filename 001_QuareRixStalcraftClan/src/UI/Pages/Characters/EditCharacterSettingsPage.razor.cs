/*
 * Renders an admin-only page that lists a character's restrictions (bans) and lets the admin add
 * or remove one, each after a confirmation dialog. On each parameter set, OnParametersSetAsync
 * waits for the authentication state and sends non-admins back to the character page.
 * CheckCharacterSettingsAsync then loads the character and its settings through the provider, and
 * SetCharacterSettings derives the sorted ban lists and a fresh ban request. The render tree is
 * built by hand: a skeleton shows while loading, otherwise the restrictions card. Adding and
 * removing both replace the stored settings with the copy the provider returns, so the list and
 * the form are rebuilt from that result.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Characters.Settings;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Components.Meta;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Characters
{
    /// <summary>
    /// Both route segments arrive as raw text; CheckCharacterSettingsAsync parses the region and
    /// validates the name, and any failure redirects to the character page.
    /// </summary>
    [Route("/characters/{requestedRegion}/{requestedCharacterName}/settings")]
    public class EditCharacterSettingsPage : PageBase, IDisposable
    {
        [Parameter]
        public string RequestedRegion { get; init; }
        [Parameter]
        public string RequestedCharacterName { get; init; }
        /// <summary>Awaited before the admin check, so a session restored at start is seen.</summary>
        [CascadingParameter]
        private Task<AuthenticationState> AuthenticationState { get; set; }

        [Inject]
        private ISnackbar Notifications { get; set; }
        [Inject]
        private IDialogService Dialogs { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ICharacterProvider Provider { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Rebuilt in the finally block of OnParametersSetAsync and rendered twice, as visible
        /// breadcrumbs and as structured data in the page meta; it is null until the first
        /// parameter pass finishes.
        /// </summary>
        private List<BreadcrumbItem> _breadcrumbs;
        /// <summary>
        /// Profile found for the requested region and name; its ID, not the requested name, is used
        /// to fetch the settings.
        /// </summary>
        private CharacterProfileInfo _character;
        /// <summary>
        /// Current settings snapshot, null when the lookup fails or after logout; its
        /// ResourceVersion is sent back with add and remove requests.
        /// </summary>
        private CharacterSettingsInfo _settings;
        /// <summary>
        /// Bans ordered newest first by IssuedAt, or null when the settings carry no ban list.
        /// </summary>
        private IEnumerable<CharacterBanInfo> _allBans;
        /// <summary>
        /// Subset of _allBans that are not expired, kept in the same newest-first order.
        /// </summary>
        private IEnumerable<CharacterBanInfo> _activeBans;
        /// <summary>
        /// Form state for a new restriction, bound field by field in RenderBansContent;
        /// SetCharacterSettings replaces it after each load, which clears the form and stamps the
        /// settings' ResourceVersion.
        /// </summary>
        private AddCharacterBanRequest _banRequest = new AddCharacterBanRequest();

        /// <summary>
        /// Admins see every ban, including expired ones, while others see only active ones; the
        /// empty fallback covers settings without a ban list, so the render code can call Any and
        /// foreach without a null check.
        /// </summary>
        private IEnumerable<CharacterBanInfo> Bans => (UserContext.IsAdmin() ? _allBans : _activeBans) ?? Enumerable.Empty<CharacterBanInfo>();
        /// <summary>
        /// True while the base Loading flag is set or either record is missing, so a missing
        /// character or missing settings keeps the skeleton in place of the card.
        /// </summary>
        private bool IsLoading => Loading || _character is null || _settings is null;
        /// <summary>
        /// Falls back to a not-found title when settings are null; BreadcrumbTitle falls back to
        /// this same text.
        /// </summary>
        private string Title => _settings is not null ? $"Character Settings: {_settings.Name} ({_settings.Region.ToStringFast()})" : "Character not found";
        private string BreadcrumbTitle => _settings is not null ? $"Character: {_settings.Name} ({_settings.Region.ToStringFast()})" : Title;

        /// <summary>
        /// Sequence numbers are fixed per call site so Blazor's diff can match frames across
        /// renders, and each nested RenderFragment starts its own sequence at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageMeta>(0);
            builder.AddComponentParameter(1, "Title", AppTitleBuilder.StalcraftClanTitle(Title, 0, false));
            builder.AddComponentParameter(2, "OverrideCanonical", GetCanonicalUrl());
            // The settings page is kept out of search indexing, and its canonical URL points at
            // the public character page instead.
            builder.AddComponentParameter(3, "SeoIndex", false);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)((meta) =>
            {
                meta.OpenComponent<BreadcrumbsStructuredData>(0);
                meta.AddComponentParameter(1, "Items", (IEnumerable<BreadcrumbItem>)_breadcrumbs);
                meta.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(5);
            builder.AddComponentParameter(6, "Class", "clan-settings");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)((grid) =>
            {
                grid.OpenComponent<MudItem>(0);
                grid.AddComponentParameter(1, "xs", 12);
                grid.AddAttribute(2, "ChildContent", (RenderFragment)((item) =>
                {
                    item.OpenComponent<MudBreadcrumbs>(0);
                    item.AddComponentParameter(1, "Items", _breadcrumbs);
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                // The two branches use different sequence numbers (3 and 6), so switching between
                // skeleton and card replaces the item instead of diffing one into the other.
                if (IsLoading)
                {
                    grid.OpenComponent<MudItem>(3);
                    grid.AddComponentParameter(4, "xs", 12);
                    grid.AddAttribute(5, "ChildContent", (RenderFragment)((item) =>
                    {
                        item.OpenComponent<MudSkeleton>(0);
                        item.AddComponentParameter(1, "SkeletonType", SkeletonType.Rectangle);
                        item.AddComponentParameter(2, "Height", "450px");
                        item.AddComponentParameter(3, "Width", "100%");
                        item.AddComponentParameter(4, "Animation", Animation.Wave);
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }
                else
                {
                    grid.OpenComponent<MudItem>(6);
                    grid.AddComponentParameter(7, "xs", 12);
                    grid.AddAttribute(8, "ChildContent", RenderBansCard());
                    grid.CloseComponent();
                }

                // HasChanges returns false, so this lock is not rendered. When it is rendered,
                // external navigation asks the browser to confirm and internal navigation goes
                // through OnBeforeInternalNavigation.
                if (HasChanges())
                {
                    grid.OpenComponent<NavigationLock>(9);
                    grid.AddComponentParameter(10, "ConfirmExternalNavigation", true);
                    grid.AddComponentParameter(11, "OnBeforeInternalNavigation", EventCallback.Factory.Create<LocationChangingContext>(this, OnBeforeInternalNavigation));
                    grid.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a card with a header, the ban list and, for admins only, an Add Restriction
        /// button whose enabled state follows CanAddBan on each render.
        /// </summary>
        private RenderFragment RenderBansCard()
            => (b) =>
            {
                b.OpenComponent<MudCard>(0);
                b.AddComponentParameter(1, "Elevation", 0);
                b.AddAttribute(2, "ChildContent", (RenderFragment)((card) =>
                {
                    card.OpenComponent<MudCardHeader>(0);
                    card.AddComponentParameter(1, "Class", "pb-0 px-5");
                    card.AddAttribute(2, "CardHeaderContent", (RenderFragment)((header) =>
                    {
                        header.OpenComponent<MudStack>(0);
                        header.AddComponentParameter(1, "Row", true);
                        header.AddComponentParameter(2, "Spacing", 3);
                        header.AddComponentParameter(3, "Class", "align-center");
                        header.AddAttribute(4, "ChildContent", (RenderFragment)((stack) =>
                        {
                            stack.OpenComponent<MudIcon>(0);
                            stack.AddComponentParameter(1, "Size", Size.Medium);
                            stack.AddComponentParameter(2, "Icon", Icons.Material.Filled.Block);
                            stack.CloseComponent();
                            stack.OpenComponent<MudText>(3);
                            stack.AddComponentParameter(4, "Typo", Typo.h5);
                            stack.AddAttribute(5, "ChildContent", (RenderFragment)((text) =>
                            {
                                text.AddContent(0, "Restrictions");
                            }));
                            stack.CloseComponent();
                        }));
                        header.CloseComponent();
                    }));
                    card.CloseComponent();

                    card.OpenComponent<MudCardContent>(3);
                    card.AddComponentParameter(4, "Class", "px-5 ml-3");
                    card.AddAttribute(5, "ChildContent", RenderBansContent());
                    card.CloseComponent();

                    if (UserContext.IsAdmin())
                    {
                        card.OpenComponent<MudCardActions>(6);
                        card.AddComponentParameter(7, "Class", "px-5 ml-3");
                        card.AddAttribute(8, "ChildContent", (RenderFragment)((actions) =>
                        {
                            actions.OpenComponent<MudButton>(0);
                            actions.AddComponentParameter(1, "Variant", Variant.Filled);
                            actions.AddComponentParameter(2, "Color", Color.Error);
                            // Re-evaluated on every render, so the button becomes enabled as soon
                            // as the bound request passes validation.
                            actions.AddComponentParameter(3, "Disabled", !CanAddBan());
                            actions.AddComponentParameter(4, "StartIcon", Icons.Material.Filled.Gavel);
                            actions.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddBanAsync));
                            actions.AddAttribute(6, "ChildContent", (RenderFragment)((text) =>
                            {
                                text.AddContent(0, "Add Restriction");
                            }));
                            actions.CloseComponent();
                        }));
                        card.CloseComponent();
                    }
                }));
                b.CloseComponent();
            };

        /// <summary>
        /// Produces two sibling parts: the stack of existing bans, or an info alert when there are
        /// none, and, for admins, the add form bound to _banRequest.
        /// </summary>
        private RenderFragment RenderBansContent()
            => (b) =>
            {
                b.OpenComponent<MudStack>(0);
                b.AddComponentParameter(1, "Spacing", 10);
                b.AddAttribute(2, "ChildContent", (RenderFragment)((stack) =>
                {
                    if (Bans.Any())
                    {
                        foreach (CharacterBanInfo ban in Bans)
                        {
                            stack.OpenComponent<CharacterBanEntry>(0);
                            stack.AddComponentParameter(1, "Ban", ban);
                            // Each entry raises OnDeleteClick with its ban, which routes into
                            // RemoveBanAsync.
                            stack.AddComponentParameter(2, "OnDeleteClick", EventCallback.Factory.Create<CharacterBanInfo>(this, RemoveBanAsync));
                            // Keying by ban ID lets Blazor keep each entry's component instance
                            // with its ban when the list is re-sorted or an item disappears.
                            stack.SetKey(ban.ID);
                            stack.CloseComponent();
                        }
                    }
                    else
                    {
                        stack.OpenComponent<MudAlert>(3);
                        stack.AddComponentParameter(4, "Variant", Variant.Text);
                        stack.AddComponentParameter(5, "Severity", Severity.Info);
                        stack.AddAttribute(6, "ChildContent", (RenderFragment)((text) =>
                        {
                            text.AddContent(0, "No Restrictions on record");
                        }));
                        stack.CloseComponent();
                    }
                }));
                b.CloseComponent();

                if (UserContext.IsAdmin())
                {
                    b.OpenComponent<MudDivider>(3);
                    b.AddComponentParameter(4, "DividerType", DividerType.FullWidth);
                    b.AddComponentParameter(5, "FlexItem", true);
                    b.AddComponentParameter(6, "Class", "my-4");
                    b.CloseComponent();

                    b.OpenComponent<MudText>(7);
                    b.AddComponentParameter(8, "Typo", Typo.h6);
                    b.AddAttribute(9, "ChildContent", (RenderFragment)((text) =>
                    {
                        text.AddContent(0, "Add New");
                    }));
                    b.CloseComponent();

                    b.OpenComponent<CharacterBansDropdown>(10);
                    b.AddComponentParameter(11, "Variant", Variant.Filled);
                    b.AddComponentParameter(12, "Value", _banRequest.Type);
                    // Each ValueChanged lambda writes straight into _banRequest; because the
                    // callback is created with this page as receiver, the page re-renders
                    // afterwards and CanAddBan runs again.
                    b.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<CharacterBanType>(this, (CharacterBanType value) => _banRequest.Type = value));
                    b.CloseComponent();

                    // A null duration means the restriction never expires; Clearable lets the
                    // admin return to null, shown through the Never placeholder.
                    b.OpenComponent<MudSelect<TimeSpan?>>(14);
                    b.AddComponentParameter(15, "Label", "Expires");
                    b.AddComponentParameter(16, "Dense", true);
                    b.AddComponentParameter(17, "Margin", Margin.Dense);
                    b.AddComponentParameter(18, "Variant", Variant.Filled);
                    b.AddComponentParameter(19, "Clearable", true);
                    b.AddComponentParameter(20, "Placeholder", "Never");
                    b.AddComponentParameter(21, "Value", _banRequest.Duration);
                    b.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<TimeSpan?>(this, (TimeSpan? value) => _banRequest.Duration = value));
                    // Fixed spans use exact hours and days, but month and year spans are measured
                    // from the current UTC time by calendar arithmetic, so their length varies.
                    // From 15 January, AddMonths(1) gives 31 days; from 31 January in a non-leap
                    // year it clamps to 28 February, giving 28 days. The array is rebuilt each
                    // time the select renders its items.
                    b.AddAttribute(23, "ChildContent", (RenderFragment)((select) =>
                    {
                        (TimeSpan? Value, string Text)[] expiryOptions = new (TimeSpan?, string)[]
                        {
                            (null, "Never"),
                            (TimeSpan.FromHours(1), "in 1 hour"),
                            (TimeSpan.FromHours(3), "in 3 hours"),
                            (TimeSpan.FromHours(12), "in 12 hours"),
                            (TimeSpan.FromDays(1), "in 1 day"),
                            (TimeSpan.FromDays(3), "in 3 days"),
                            (TimeSpan.FromDays(7), "in 1 week"),
                            (TimeSpan.FromDays(14), "in 2 weeks"),
                            (DateTime.UtcNow.AddMonths(1) - DateTime.UtcNow, "in 1 month"),
                            (DateTime.UtcNow.AddMonths(2) - DateTime.UtcNow, "in 2 months"),
                            (DateTime.UtcNow.AddMonths(3) - DateTime.UtcNow, "in 3 months"),
                            (DateTime.UtcNow.AddMonths(6) - DateTime.UtcNow, "in 6 months"),
                            (DateTime.UtcNow.AddYears(1) - DateTime.UtcNow, "in 1 year"),
                            (DateTime.UtcNow.AddYears(2) - DateTime.UtcNow, "in 2 years"),
                            (DateTime.UtcNow.AddYears(3) - DateTime.UtcNow, "in 3 years"),
                            (DateTime.UtcNow.AddYears(5) - DateTime.UtcNow, "in 5 years")
                        };
                        // The text of each tuple becomes the visible item label, and its TimeSpan?
                        // becomes the value written back through ValueChanged.
                        foreach ((TimeSpan? value, string text) in expiryOptions)
                        {
                            select.OpenComponent<MudSelectItem<TimeSpan?>>(0);
                            select.AddComponentParameter(1, "Value", value);
                            select.AddAttribute(2, "ChildContent", (RenderFragment)((content) =>
                            {
                                content.AddContent(0, text);
                            }));
                            select.CloseComponent();
                        }
                    }));
                    b.CloseComponent();

                    b.OpenComponent<MudTextField<string>>(24);
                    b.AddComponentParameter(25, "Label", "Reason");
                    b.AddComponentParameter(26, "HelperText", "Reason for ban that will be displayed to viewers");
                    // MaxLength caps what the field accepts, and Counter shows the used length
                    // against the same CharacterSettingsValidator constant.
                    b.AddComponentParameter(27, "MaxLength", CharacterSettingsValidator.MaxBanReasonLength);
                    b.AddComponentParameter(28, "Counter", (int?)CharacterSettingsValidator.MaxBanReasonLength);
                    b.AddComponentParameter(29, "Clearable", true);
                    b.AddComponentParameter(30, "Margin", Margin.Dense);
                    b.AddComponentParameter(31, "Variant", Variant.Filled);
                    b.AddComponentParameter(32, "Value", _banRequest.Reason);
                    b.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _banRequest.Reason = value));
                    b.CloseComponent();
                }
            };

        /// <summary>
        /// The order matters: the cascading authentication task is awaited first so UserContext
        /// reflects a restored session before the admin check. Users who are not logged in or not
        /// admin are redirected with history replaced, so Back does not return here.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                ToggleLoading(true);
                if (AuthenticationState is not null)
                    await AuthenticationState;
                if (!UserContext.IsLoggedIn() || !UserContext.IsAdmin())
                {
                    RedirectBack(replaceHistory: true);
                    return;
                }
                await CheckCharacterSettingsAsync();
            }
            finally
            {
                // The finally block also runs on the early redirect return, so loading is cleared
                // and breadcrumbs exist either way; breadcrumbs are built after the load so they
                // pick up the loaded settings name.
                await base.OnParametersSetAsync();
                BuildBreadcrumbs();
                ToggleLoading(false);
            }
        }

        /// <summary>
        /// Prefers the region and name from loaded settings; otherwise it rebuilds the path from
        /// the route values by trimming both and upper-casing the region, so region " eu " and name
        /// " Foo " give /characters/EU/Foo.
        /// </summary>
        private string GetCharacterLink()
        {
            if (_settings != null)
                return LinkBuilder.GetCharacterLink(_settings.Region, _settings.Name);
            return $"/characters/{RequestedRegion?.Trim().ToUpperInvariant()}/{RequestedCharacterName?.Trim()}";
        }

        /// <summary>
        /// Every failure path ends here; replaceHistory decides whether the settings URL stays in
        /// browser history.
        /// </summary>
        private void RedirectBack(bool replaceHistory)
            => NavigateTo(GetCharacterLink(), forceLoad: false, replace: replaceHistory);

        /// <summary>
        /// Three outcomes clear _settings and redirect: an unparsable region, an invalid name or a
        /// non-admin user; no character found; or no settings for that character.
        /// SetCharacterSettings runs only when both lookups succeed.
        /// </summary>
        private async Task CheckCharacterSettingsAsync()
        {
            // pull character in case it exists under different name
            if (StalcraftRegionExtensions.TryParse(RequestedRegion, true, out StalcraftRegion region) && CharacterNameValidator.IsNameValid(RequestedCharacterName, region) && UserContext.IsAdmin())
            {
                _character = await Provider.GetAsync(region, RequestedCharacterName);
                if (_character is null)
                {
                    _settings = null;
                    RedirectBack(replaceHistory: true);
                    return;
                }

                // The lookup is keyed by the profile's ID from the first call, not by the
                // requested name.
                CharacterSettingsInfo settings = await Provider.GetCharacterSettingsAsync(_character.ID);
                if (settings is null)
                {
                    _settings = null;
                    RedirectBack(replaceHistory: true);
                    return;
                }
                SetCharacterSettings(settings);
            }
            else
            {
                _settings = null;
                RedirectBack(replaceHistory: true);
            }
        }

        /// <summary>
        /// _settings is assigned before the admin check, so a non-admin still has the settings
        /// stored when redirected.
        /// </summary>
        private void SetCharacterSettings(CharacterSettingsInfo settings)
        {
            _settings = settings;
            if (!UserContext.IsAdmin())
            {
                RedirectBack(replaceHistory: true);
                return;
            }

            // Sorting newest first and then filtering the sorted array keeps both lists in the
            // same order, and ToArray materialises them once so renders do not re-run the query.
            // If Bans is null, both stay null and the Bans property falls back to empty.
            _allBans = _settings.Bans?.OrderByDescending(ban => ban.IssuedAt).ToArray();
            _activeBans = _allBans?.Where(ban => !ban.IsExpired()).ToArray();
            // The new request object clears the add form after each load, add or remove, and
            // carries the current ResourceVersion with it.
            _banRequest = new AddCharacterBanRequest() { ResourceVersion = settings.ResourceVersion };
        }

        /// <summary>
        /// The character crumb uses the same link as redirects, and the last crumb is disabled
        /// because it is the current page.
        /// </summary>
        private void BuildBreadcrumbs()
        {
            string characterLink = GetCharacterLink();
            _breadcrumbs = new List<BreadcrumbItem>()
            {
                new BreadcrumbItem("Home", "/", icon: Icons.Material.Filled.Home),
                new BreadcrumbItem("Characters", "/characters", icon: Icons.Material.Filled.Groups),
                new BreadcrumbItem(BreadcrumbTitle, characterLink, icon: Icons.Material.Filled.Person),
                new BreadcrumbItem("Settings", href: $"{characterLink}/settings", disabled: true, icon: Icons.Material.Filled.ManageAccounts)
            };
        }

        private bool HasChanges()
            => false; // no settings exist yet that can be saved

        /// <summary>
        /// Validation of the bound request is left to CharacterSettingsValidator; the loading and
        /// admin checks keep the button disabled until data is ready.
        /// </summary>
        private bool CanAddBan()
            => !IsLoading && UserContext.IsAdmin() && CharacterSettingsValidator.IsValid(_banRequest);

        /// <summary>
        /// The conditions are checked again because the click is handled against the current state,
        /// not the state of the last render. The request, with its ResourceVersion, is sent only if
        /// the dialog is not canceled and returns Data equal to true; Escape closes the dialog
        /// without confirming.
        /// </summary>
        private async Task AddBanAsync()
        {
            if (_settings is not null && CanAddBan() && UserContext.IsAdmin())
            {
                DialogOptions confirmDialogOptions = new DialogOptions()
                {
                    CloseButton = false,
                    CloseOnEscapeKey = true
                };
                DialogResult result = await Dialogs.Show<BanCharacterDialog>("Add character restriction?",
                    BanCharacterDialog.BuildParameters(_settings.Region, _settings.Name, _banRequest), confirmDialogOptions).Result;
                if (!result.Canceled && result.Data is true)
                {
                    CharacterSettingsInfo newSettings = await Provider.AddCharacterBanAsync(_settings.ID, _banRequest);
                    // The provider's returned settings replace the local copy, which re-sorts the
                    // bans and resets the form.
                    SetCharacterSettings(newSettings);
                    // The snackbar hides after 5000 ms, closes on navigation and allows
                    // duplicates, so repeated adds each show their own message.
                    Notifications.Add("Character restriction added!", severity: Severity.Success, options =>
                    {
                        options.CloseAfterNavigation = true;
                        options.ShowCloseIcon = true;
                        options.DuplicatesBehavior = SnackbarDuplicatesBehavior.Allow;
                        options.RequireInteraction = false;
                        options.VisibleStateDuration = 5000;
                        options.SnackbarVariant = Variant.Filled;
                    }, key: "character-ban-added");
                }
            }
        }

        /// <summary>
        /// Unlike adding, no form validation applies here, and the ResourceVersion comes from the
        /// loaded settings rather than from _banRequest.
        /// </summary>
        private async Task RemoveBanAsync(CharacterBanInfo ban)
        {
            if (_settings is not null && UserContext.IsAdmin())
            {
                DialogOptions confirmDialogOptions = new DialogOptions()
                {
                    CloseButton = false,
                    CloseOnEscapeKey = true
                };
                DialogResult result = await Dialogs.Show<RemoveCharacterBanDialog>("Remove character restriction?",
                    RemoveCharacterBanDialog.BuildParameters(_settings.Region, _settings.Name, ban), confirmDialogOptions).Result;
                if (!result.Canceled && result.Data is true)
                {
                    CharacterSettingsInfo newSettings = await Provider.RemoveCharacterBanAsync(_settings.ID, ban.ID, new RemoveCharacterBanRequest() { ResourceVersion = _settings.ResourceVersion });
                    SetCharacterSettings(newSettings);
                    Notifications.Add("Character restriction removed!", severity: Severity.Success, options =>
                    {
                        options.CloseAfterNavigation = true;
                        options.ShowCloseIcon = true;
                        options.DuplicatesBehavior = SnackbarDuplicatesBehavior.Allow;
                        options.RequireInteraction = false;
                        options.VisibleStateDuration = 5000;
                        options.SnackbarVariant = Variant.Filled;
                    }, key: "character-ban-removed");
                }
            }
        }

        /// <summary>
        /// ShowMessageBox returns null when dismissed without a button, so only an explicit Abandon
        /// changes lets navigation go ahead.
        /// </summary>
        private async Task OnBeforeInternalNavigation(LocationChangingContext context)
        {
            if (!HasChanges())
                return;

            bool? leavingPage = await Dialogs.ShowMessageBox("Unsaved changes",
                "You have some unsaved changes - do you wish to leave the page anyway?",
                yesText: "Abandon changes",
                noText: "Return to editing");
            if (leavingPage != true)
                context.PreventNavigation();
        }

        /// <summary>
        /// Takes the absolute base URI and replaces its path with the character link minus its
        /// leading slash, so the canonical URL names the character page, not this settings page.
        /// </summary>
        private string GetCanonicalUrl()
        {
            UriBuilder builder = new UriBuilder(Navigation.ToAbsoluteUri(Navigation.BaseUri))
            {
                Path = GetCharacterLink().TrimStart('/')
            };
            return builder.ToString();
        }

        /// <summary>
        /// InvokeAsync runs the reload and the re-render on the component's dispatcher, as
        /// StateHasChanged requires; CheckCharacterSettingsAsync itself redirects if the new user
        /// is not an admin.
        /// </summary>
        protected override void OnUserLoggedIn(IUser user)
        {
            InvokeAsync(async () =>
            {
                await CheckCharacterSettingsAsync();
                StateHasChanged();
            });
        }

        /// <summary>
        /// History is not replaced here, so the settings page stays in browser history; clearing
        /// _settings makes the title and breadcrumbs fall back to the not-found text.
        /// </summary>
        protected override void OnUserLoggedOut()
        {
            _settings = null;
            RedirectBack(replaceHistory: false);
            StateHasChanged();
        }

        /// <summary>
        /// Builds a body1 text fragment holding a saved-confirmation message.
        /// </summary>
        private RenderFragment RenderConfirmationMessageContent()
            => (b) =>
            {
                b.OpenComponent<MudText>(0);
                b.AddAttribute(1, nameof(MudText.Typo), Typo.body1);
                b.AddAttribute(2, nameof(MudText.ChildContent), (RenderFragment)((chb) =>
                {
                    chb.AddContent(0, "Character information saved!");
                }));
                b.CloseComponent();
            };
    }
}
