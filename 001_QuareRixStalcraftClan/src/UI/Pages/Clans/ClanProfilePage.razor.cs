/*
 * Shows one clan's public profile. Route parameters pick the clan, either by ID (Base64Guid, then
 * plain Guid) or by a supported region plus a valid tag, and loading it counts a view. Once the
 * clan is known, the user-dependent part is loaded separately: the member list is fetched for
 * members only, and the settings flag for admins and members of clans that are not deleted. Every
 * parameter change resets all state and loads again. Login and logout events refresh or clear only
 * the user-dependent part, never the clan itself.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.Utilities;

namespace QuareRix.StalcraftClan.UI.Pages.Clans
{
    /// <summary>
    /// Public profile of one clan, at the routes <see cref="LinkBuilder.GetClanLink(ILinkableClan, bool)"/> builds:
    /// region and tag, or the clan's ID for clans without a tag. Unknown clans show the not-found content.
    /// </summary>
    public partial class ClanProfilePage : PageBase
    {
        /// <summary>
        /// Route parameters: a non-blank RequestedID takes precedence, and region and tag are used
        /// only when no ID is given.
        /// </summary>
        [Parameter]
        public string RequestedRegion { get; init; }
        [Parameter]
        public string RequestedTag { get; init; }
        [Parameter]
        public string RequestedID { get; init; }

        /// <summary>Awaited before the clan is requested, so a restored session sees what it may see.</summary>
        [CascadingParameter]
        private Task<AuthenticationState> AuthenticationState { get; set; }

        [Inject]
        private IClanProvider Provider { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        private ClanInfo _clan;
        private IEnumerable<ClanMembershipInfo> _members;
        private bool _notFound;
        private bool _canAccessSettings;
        /// <summary>
        /// The user the member list and settings flag were loaded for; a login event for the same
        /// user ID skips reloading them.
        /// </summary>
        private Guid? _loadedUserID;
        private List<BreadcrumbItem> _breadcrumbs;

        private string ClanLink => LinkBuilder.GetClanLink(_clan);
        /// <summary>
        /// Dereferences _clan, so it is read only behind the null checks in Title and Description
        /// or after the clan has loaded.
        /// </summary>
        private string ClanName => string.IsNullOrWhiteSpace(_clan.Tag) ? _clan.Name : _clan.GetNameWithTag();
        private string Title => _clan is not null ? $"{ClanName} ({_clan.Region.ToStringFast()})" : "Clan";
        private string Description => _clan is not null
            ? $"Clan {ClanName} of {_clan.Faction.GetDisplayName()} on {_clan.Region.GetDisplayName()} server: members, recruitment, contacts and history."
            : null;

        protected override async Task OnParametersSetAsync()
        {
            // The finally block still calls the base method and turns the loading state off when
            // loading throws.
            try
            {
                ToggleLoading(true);
                await LoadClanAsync();
            }
            finally
            {
                await base.OnParametersSetAsync();
                ToggleLoading(false);
            }
        }

        private async Task LoadClanAsync()
        {
            // Everything is cleared first, so moving from one clan's route to another never shows
            // the previous clan's members or settings link.
            _clan = null;
            _members = null;
            _canAccessSettings = false;
            _notFound = false;
            _loadedUserID = null;
            // Built before the request, so while loading the breadcrumbs show only Home and Clans.
            BuildBreadcrumbs();
            try
            {
                if (AuthenticationState is not null)
                    await AuthenticationState;
                if (!string.IsNullOrWhiteSpace(RequestedID))
                {
                    // An ID that parses as neither a Base64Guid nor a Guid sends no request and
                    // leaves _clan null, which ends as not found.
                    if (Base64Guid.TryParse(RequestedID, out Base64Guid base64ID))
                        _clan = await Provider.GetClanAsync(base64ID, addView: true);
                    else if (Guid.TryParse(RequestedID, out Guid id))
                        _clan = await Provider.GetClanAsync(id, addView: true);
                }
                else if (StalcraftRegionExtensions.TryParse(RequestedRegion, true, out StalcraftRegion region) && region.IsSupported()
                    && ClanTagValidator.IsTagValid(RequestedTag?.Trim()))
                {
                    _clan = await Provider.GetClanAsync(region, RequestedTag.Trim(), addView: true);
                }
            }
            catch (NotFoundException) { }
            catch (ValidationException) { }

            _notFound = _clan is null;
            if (_notFound)
                return;
            BuildBreadcrumbs();
            // Renders the clan before the user-dependent requests are awaited.
            StateHasChanged();
            await LoadCurrentUserDataAsync();
        }

        /// <summary>
        /// Members are listed to members of the clan only (<see cref="Components.Clans.ClanMemberList"/>), and the
        /// settings link is shown when the clan's settings say the current user may access them.
        /// </summary>
        private async Task LoadCurrentUserDataAsync()
        {
            IUser user = UserContext.CurrentUser;
            _loadedUserID = user?.ID;
            // Membership is checked on the user object itself, so logged-out visitors are never
            // members.
            bool isMember = user is not null && user.IsInClan(_clan.ID);
            // Non-members get an empty list rather than null.
            _members = isMember
                ? await Provider.GetClanMembersAsync(_clan.Region, _clan.ID)
                : Enumerable.Empty<ClanMembershipInfo>();

            if (!_clan.IsDeleted && (UserContext.IsAdmin() || isMember))
            {
                try
                {
                    ClanSettingsInfo settings = await Provider.GetClanSettingsAsync(_clan.ID);
                    // Comparing with true treats missing settings or missing permissions as no
                    // access.
                    _canAccessSettings = settings?.CurrentUserPermissions?.AccessSettings == true;
                }
                catch (HttpRequestException)
                {
                    // no access to the settings: the link stays hidden
                    _canAccessSettings = false;
                }
            }
        }

        private void BuildBreadcrumbs()
        {
            _breadcrumbs = new List<BreadcrumbItem>()
            {
                new BreadcrumbItem("Home", "/", icon: Icons.Material.Filled.Home),
                new BreadcrumbItem("Clans", "/clans", icon: Icons.Material.Filled.Shield)
            };
            if (_clan is not null)
                _breadcrumbs.Add(new BreadcrumbItem(Title, ClanLink, disabled: true, icon: Icons.Material.Filled.Groups));
        }

        /// <summary>
        /// Reloads only when a clan is shown and the user differs from the one loaded for. For
        /// example, a login event repeated for an already loaded user sends no requests but still
        /// re-renders.
        /// </summary>
        protected override void OnUserLoggedIn(IUser user)
            => InvokeAsync(async () =>
            {
                if (_clan is not null && _loadedUserID != user?.ID)
                    await LoadCurrentUserDataAsync();
                StateHasChanged();
            });

        /// <summary>
        /// Clears the user-dependent data without a server call; the clan itself stays on the page.
        /// </summary>
        protected override void OnUserLoggedOut()
            => InvokeAsync(() =>
            {
                _members = Enumerable.Empty<ClanMembershipInfo>();
                _canAccessSettings = false;
                _loadedUserID = null;
                StateHasChanged();
            });
    }
}
