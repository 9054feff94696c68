/*
 * Shows and edits one clan's settings. The clan is resolved from the route like the public
 * profile, but without counting a view. The settings are then fetched only for a logged-in user. A
 * missing login, an AccessForbiddenException, or an HTTP 401 or 403 marks the page forbidden and
 * sets the response to forbidden. Every change goes through RunSavingAsync, whose _saving flag
 * disables the other save paths until it finishes. Rank and restriction changes replace the
 * settings through SetSettings, which also moves _version forward. Adding or removing a
 * restriction first waits for a confirmation dialog.
 */
using System.Net;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Clans.Settings;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.Utilities;

namespace QuareRix.StalcraftClan.UI.Pages.Clans
{
    /// <summary>
    /// Settings of one clan, the clan-side twin of the character settings page: clan information (for users the
    /// clan's settings allow to edit), rank permissions, and restrictions (added and removed by admins). Every
    /// change sends the resource version last received, and the answer's version is kept for the next one.
    /// </summary>
    public partial class ClanSettingsPage : PageBase
    {
        [Parameter]
        public string RequestedRegion { get; init; }
        [Parameter]
        public string RequestedTag { get; init; }
        [Parameter]
        public string RequestedID { get; init; }

        /// <summary>Awaited before the clan is requested, so a restored session is used for it.</summary>
        [CascadingParameter]
        private Task<AuthenticationState> AuthenticationState { get; set; }

        [Inject]
        private IClanProvider Provider { get; set; }
        [Inject]
        private ISnackbar Notifications { get; set; }
        [Inject]
        private IDialogService Dialogs { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Duration choices for the restriction form with their labels; a null duration is labelled
        /// Never.
        /// </summary>
        private static readonly (TimeSpan? Duration, string Text)[] _banDurations = new (TimeSpan?, string)[]
        {
            (null, "Never"),
            (TimeSpan.FromHours(1), "in 1 hour"),
            (TimeSpan.FromDays(1), "in 1 day"),
            (TimeSpan.FromDays(7), "in 1 week"),
            (TimeSpan.FromDays(30), "in 30 days"),
            (TimeSpan.FromDays(365), "in 1 year")
        };

        private ClanInfo _clan;
        private ClanSettingsInfo _settings;
        /// <summary>
        /// The resource version last received from the server. It is stamped on every change
        /// request and replaced from each answer.
        /// </summary>
        private Guid _version;
        private bool _notFound;
        private bool _forbidden;
        private bool _saving;
        /// <summary>
        /// True while LoadAsync runs, so a login event arriving mid-load does not start a second
        /// load.
        /// </summary>
        private bool _loadingClan;
        private List<BreadcrumbItem> _breadcrumbs;

        private ClanEditRequest _edit;
        private string _newInGameContact;
        private string _newDiscordContact;
        private EditClanRankPermissionsRequest _ranks;
        /// <summary>
        /// Starts with an empty request so the restriction form has a model before settings arrive;
        /// SetSettings replaces it.
        /// </summary>
        private AddClanBanRequest _ban = new AddClanBanRequest();

        /// <summary>
        /// Falls back to the clan list when no clan is loaded, so the breadcrumbs and canonical URL
        /// always have a target.
        /// </summary>
        private string ClanLink => _clan is not null ? LinkBuilder.GetClanLink(_clan) : "/clans";
        private string ClanName => string.IsNullOrWhiteSpace(_clan?.Tag) ? _clan?.Name : _clan.GetNameWithTag();
        private string Title => _clan is not null ? $"Clan Settings: {ClanName} ({_clan.Region.ToStringFast()})" : "Clan Settings";
        /// <summary>
        /// The canonical URL points to the clan's public profile, not to this settings route.
        /// </summary>
        private string CanonicalUrl => Navigation.ToAbsoluteUri(ClanLink).ToString();

        /// <summary>Admins see every restriction, others only those still in force; newest first.</summary>
        private IEnumerable<ClanBanInfo> Bans => (_settings?.Bans ?? Enumerable.Empty<ClanBanInfo>())
            .Where(ban => UserContext.IsAdmin() || !ban.IsExpired())
            .OrderByDescending(ban => ban.IssuedAt);

        /// <summary>
        /// When _settings is null, the permission check is false and short-circuits before
        /// _clan.Region is read.
        /// </summary>
        private bool CanSaveInformation => !_saving && _settings?.CurrentUserPermissions?.Edit == true
            && ClanEditValidator.IsValid(_edit, _clan.Region);
        /// <summary>
        /// Saving is allowed only when the form is valid and differs from the stored permissions,
        /// or from the defaults when none are stored. An unchanged form therefore cannot be saved.
        /// </summary>
        private bool CanSaveRanks => !_saving && ClanSettingsValidator.IsValid(_ranks)
            && !_ranks.Equals((IClanRankPermissions)_settings.RankPermissions ?? ClanRankPermissionsInfo.Default);

        protected override async Task OnParametersSetAsync()
        {
            try
            {
                ToggleLoading(true);
                await LoadAsync();
            }
            finally
            {
                await base.OnParametersSetAsync();
                ToggleLoading(false);
            }
        }

        private async Task LoadAsync()
        {
            // The clan information and rank forms are not cleared here; they are rebuilt only when
            // new settings arrive.
            _clan = null;
            _settings = null;
            _notFound = false;
            _forbidden = false;
            _loadingClan = true;
            try
            {
                if (AuthenticationState is not null)
                    await AuthenticationState;
                if (!string.IsNullOrWhiteSpace(RequestedID))
                {
                    if (Base64Guid.TryParse(RequestedID, out Base64Guid base64ID))
                        _clan = await Provider.GetClanAsync(base64ID, addView: false);
                    else if (Guid.TryParse(RequestedID, out Guid id))
                        _clan = await Provider.GetClanAsync(id, addView: false);
                }
                else if (StalcraftRegionExtensions.TryParse(RequestedRegion, true, out StalcraftRegion region) && region.IsSupported()
                    && ClanTagValidator.IsTagValid(RequestedTag?.Trim()))
                {
                    _clan = await Provider.GetClanAsync(region, RequestedTag.Trim(), addView: false);
                }

                // A clan found for a logged-out user is marked forbidden without asking for its
                // settings.
                if (_clan is not null && !UserContext.IsLoggedIn())
                    _forbidden = true;
                else if (_clan is not null)
                {
                    ClanSettingsInfo settings = await Provider.GetClanSettingsAsync(_clan.ID);
                    // A null settings answer leaves _settings null, which ends as not found.
                    if (settings is not null)
                    {
                        // The information form is seeded from the clan before SetSettings, because
                        // SetSettings never touches _edit.
                        _edit = ClanEditRequest.FromClan(_clan);
                        SetSettings(settings);
                    }
                }
            }
            catch (NotFoundException) { }
            catch (ValidationException) { }
            catch (AccessForbiddenException) { _forbidden = true; }
            catch (HttpRequestException ex) when (ex.StatusCode is HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden) { _forbidden = true; }
            finally { _loadingClan = false; }

            // Forbidden takes precedence over not found. For example, an existing clan viewed
            // while logged out gives _forbidden true and _notFound false.
            _notFound = !_forbidden && (_clan is null || _settings is null);
            if (_forbidden)
                ResponseOverride.SetForbidden();
            BuildBreadcrumbs();
        }

        /// <summary>
        /// Takes the settings the server answered with. The rank and ban forms start over from them; the clan
        /// information form keeps its edits.
        /// </summary>
        private void SetSettings(ClanSettingsInfo settings)
        {
            _settings = settings;
            _version = settings.ResourceVersion;
            // The clan's copy of the version is kept in step with _version.
            _clan.ResourceVersion = settings.ResourceVersion;
            // The interface cast lets ?? choose between stored permissions and the defaults; the
            // rank form starts from the result.
            _ranks = new EditClanRankPermissionsRequest((IClanRankPermissions)settings.RankPermissions ?? ClanRankPermissionsInfo.Default);
            _ban = new AddClanBanRequest();
        }

        private async Task SaveInformationAsync()
        {
            if (!CanSaveInformation)
                return;
            // A fresh request is built from the form and stamped with _version, and then sanitized
            // before sending.
            ClanEditRequest request = new ClanEditRequest()
            {
                RecruitmentState = _edit.RecruitmentState,
                WebsiteURL = _edit.WebsiteURL,
                DiscordURL = _edit.DiscordURL,
                Languages = _edit.Languages,
                MainActivities = _edit.MainActivities,
                InGameContacts = _edit.InGameContacts,
                DiscordContacts = _edit.DiscordContacts,
                ResourceVersion = _version
            };
            request.Sanitize();
            await RunSavingAsync("Clan information saved!", async () =>
            {
                _clan = await Provider.UpdateClanAsync(_clan.ID, request);
                // The version from the answer becomes _version, so the next change of any kind
                // sends it. The form is then reloaded from the saved clan.
                _version = _clan.ResourceVersion;
                _edit = ClanEditRequest.FromClan(_clan);
            });
        }

        private Task SaveRanksAsync()
        {
            if (!CanSaveRanks)
                return Task.CompletedTask;
            // Sends a copy of the form carrying the current version; the answer resets the rank
            // form through SetSettings.
            EditClanRankPermissionsRequest request = new EditClanRankPermissionsRequest(_ranks) { ResourceVersion = _version };
            return RunSavingAsync("Rank permissions saved!",
                async () => SetSettings(await Provider.EditClanRankPermissionsAsync(_clan.ID, request)));
        }

        private async Task AddBanAsync()
        {
            // Only admins may add restrictions, and only with a valid form and no save in
            // progress.
            if (_saving || !UserContext.IsAdmin() || !ClanSettingsValidator.IsValid(_ban))
                return;
            AddClanBanRequest request = new AddClanBanRequest()
            {
                Type = _ban.Type,
                Reason = _ban.Reason,
                Duration = _ban.Duration,
                ResourceVersion = _version
            };
            request.Sanitize();
            // Nothing is sent unless the dialog confirms.
            if (await ConfirmAsync<BanClanDialog>("Add clan restriction?", BanClanDialog.BuildParameters(_clan.Region, _clan.Name, _clan.Faction, request)))
            {
                await RunSavingAsync("Clan restriction added!",
                    async () => SetSettings(await Provider.AddClanBanAsync(_clan.ID, request)));
            }
        }

        private async Task RemoveBanAsync(ClanBanInfo ban)
        {
            if (_saving || !UserContext.IsAdmin())
                return;
            if (await ConfirmAsync<RemoveClanBanDialog>("Remove clan restriction?", RemoveClanBanDialog.BuildParameters(_clan.Region, _clan.Name, _clan.Faction, ban)))
            {
                // The request is built after the confirmation, so it carries the version current
                // at that moment.
                RemoveClanBanRequest request = new RemoveClanBanRequest() { ResourceVersion = _version };
                await RunSavingAsync("Clan restriction removed!",
                    async () => SetSettings(await Provider.RemoveClanBanAsync(_clan.ID, ban.ID, request)));
            }
        }

        private async Task<bool> ConfirmAsync<TDialog>(string title, DialogParameters parameters) where TDialog : ComponentBase
        {
            // There is no close button, but Escape closes the dialog, and that counts as
            // cancelled.
            DialogOptions options = new DialogOptions() { CloseButton = false, CloseOnEscapeKey = true };
            IDialogReference dialog = await Dialogs.ShowAsync<TDialog>(title, parameters, options);
            DialogResult result = await dialog.Result;
            // Only a result whose data is exactly true confirms; a null result, a cancellation or
            // any other data means no.
            return result is not null && !result.Canceled && result.Data is true;
        }

        /// <summary>
        /// Runs one change against the server with the form disabled; a refusal (e.g. a version conflict or an
        /// invalid value) is shown as an error and leaves the page as it was.
        /// </summary>
        private async Task RunSavingAsync(string successMessage, Func<Task> save)
        {
            // Disables every save path until this change ends.
            _saving = true;
            try
            {
                await save();
                // The success message appears only when the save did not throw.
                Notifications.Add(successMessage, Severity.Success, options =>
                {
                    options.CloseAfterNavigation = true;
                    options.ShowCloseIcon = true;
                    options.VisibleStateDuration = 5000;
                });
            }
            catch (HttpRequestException ex)
            {
                Notifications.ShowExceptionSnackbar("Could not save clan settings", ex.Message);
            }
            finally
            {
                // Runs on both success and failure, so the form is always enabled again and
                // rendered from the current _clan.
                _saving = false;
                BuildBreadcrumbs();
                StateHasChanged();
            }
        }

        private void BuildBreadcrumbs()
        {
            // The Settings entry is disabled because it is the current page.
            _breadcrumbs = new List<BreadcrumbItem>()
            {
                new BreadcrumbItem("Home", "/", icon: Icons.Material.Filled.Home),
                new BreadcrumbItem("Clans", "/clans", icon: Icons.Material.Filled.Shield),
                new BreadcrumbItem(_clan is not null ? $"Clan: {ClanName} ({_clan.Region.ToStringFast()})" : "Clan", ClanLink, icon: Icons.Material.Filled.Groups),
                new BreadcrumbItem("Settings", $"{ClanLink}/settings", disabled: true, icon: Icons.Material.Filled.Settings)
            };
        }

        /// <summary>
        /// Skips while a load runs or when settings are already shown and not forbidden. For
        /// example, a page left forbidden by a logout reloads in full on the next login.
        /// </summary>
        protected override void OnUserLoggedIn(IUser user)
            => InvokeAsync(async () =>
            {
                if (_loadingClan || (_settings is not null && !_forbidden))
                    return;
                await LoadAsync();
                StateHasChanged();
            });

        /// <summary>
        /// Drops the settings and shows forbidden without a server call. With _settings null, the
        /// next login runs a full reload.
        /// </summary>
        protected override void OnUserLoggedOut()
            => InvokeAsync(() =>
            {
                _settings = null;
                _forbidden = true;
                StateHasChanged();
            });
    }
}
