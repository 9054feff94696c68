/*
 * Collects Discord webhook notification choices: the regions, the notification mode, an optional
 * role to mention, and the mention-everyone and image flags. It then starts Discord authorization
 * with the webhook.incoming scope, and the choices travel in the OAuth state. Nothing is fetched,
 * so the loading state is cleared on the first render.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Discord;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.StalcraftClan.Utilities.Discord;
using QuareRix.StalcraftClan.Utilities.Sitemap;

namespace QuareRix.StalcraftClan.UI.Pages.Emissions
{
    /// <summary>
    /// The emissions twin of the Dead Time webhook setup page: the chosen settings travel in the Discord
    /// authorization state to <see cref="EmissionWebhookNotificationAuthorizePage"/>, which registers the webhook
    /// and returns here with <c>success=true</c>.
    /// </summary>
    [Sitemap(Priority = 0.5f)]
    public partial class EmissionWebhookNotificationSetupPage : PageBase
    {
        [Inject]
        private IDiscordLoginRedirect DiscordRedirect { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>Set from the query string when the authorization flow sends the user back.</summary>
        [Parameter, SupplyParameterFromQuery(Name = "success")]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Both options start switched on.
        /// </summary>
        private bool _mentionEveryone = true;
        private bool _postImage = true;
        /// <summary>
        /// Reads false whenever the notification mode cannot ping, whatever the checkbox says.
        /// </summary>
        private bool MentionEveryone => _notificationMode.CanPing() && _mentionEveryone;

        /// <summary>
        /// A flags value; Unknown means no region is selected.
        /// </summary>
        private StalcraftRegion _selectedRegions;
        private DiscordNotificationMode _notificationMode;
        /// <summary>
        /// Null means no role is mentioned.
        /// </summary>
        private ulong? _mentionRoleId;

        private List<BreadcrumbItem> _breadcrumbs = new List<BreadcrumbItem>()
        {
            new BreadcrumbItem("Home", href: "/", icon: Icons.Material.Filled.Home),
            new BreadcrumbItem("Emissions", href: "/emissions", icon: Icons.Material.Filled.Radar),
            new BreadcrumbItem("Subscribe", href: "/emissions/notifications/discord-webhook", disabled: true, icon: Icons.Material.Filled.NotificationAdd)
        };

        /// <summary>
        /// There is nothing to load, so the loading state ends with the first render.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            if (firstRender)
                ToggleLoading(false);
            base.OnAfterRender(firstRender);
        }

        private Task RedirectToSubscribeAsync()
        {
            // The relative callback route is made absolute by the redirect service.
            OAuthRedirectContext oAuthCtx = new OAuthRedirectContext()
            {
                OAuthRedirectURL = "/emissions/notifications/discord-webhook/authorize",
                Scopes = new string[] { "webhook.incoming" },
                State = new DiscordWebhookOAuthState(regions: _selectedRegions.GetSetFlagsValues(),
                                                     returnUrl: "/emissions/notifications/discord-webhook")
                {
                    PingRoleID = _mentionRoleId,
                    PingEveryone = _mentionEveryone,
                    PostImage = _postImage,
                    NotificationMode = _notificationMode
                }
            };
            // Stores the state and navigates away to Discord.
            return DiscordRedirect.RedirectAsync(oAuthCtx);
        }

        /// <summary>
        /// Valid only with at least one region selected and, when a role ID is given, a valid one.
        /// </summary>
        public bool IsValid()
        {
            if (_selectedRegions == StalcraftRegion.Unknown)
                return false;
            if (_mentionRoleId.HasValue && !DiscordIDValidator.IsDiscordIDValid(_mentionRoleId.Value))
                return false;
            return true;
        }

        /// <summary>
        /// Field validation for the role input: an empty value or a valid ID yields no messages.
        /// </summary>
        private IEnumerable<string> PingRoleValidation(ulong? value)
        {
            if (value.HasValue && !DiscordIDValidator.IsDiscordIDValid(value.Value))
                yield return "Invalid Discord Role ID.";
        }
    }
}
