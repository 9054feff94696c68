/*
 * Serves the page where a user picks regions and Discord ping options for dead time notifications,
 * then starts a Discord OAuth redirect asking for the incoming webhook scope. The form choices
 * live in private fields. IsValid and PingRoleValidation check those fields, and
 * RedirectToSubscribeAsync packs them into a DiscordWebhookOAuthState whose return URL is this
 * page's own path. A "success" query value is bound to IsSuccess.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI;
using QuareRix.StalcraftClan.UI.Pages.DeadTime;
using QuareRix.StalcraftClan.UI.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Discord;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.StalcraftClan.Utilities.Discord;
using QuareRix.StalcraftClan.Utilities.Sitemap;

namespace QuareRix.StalcraftClan.UI.Pages.DeadTime
{
    [SitemapAttribute(LastModified = "2023-05-22", Priority = 0.5f)]
    public partial class DeadTimeWebhookNotificationSetupPage : PageBase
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

        /// <summary>
        /// Read from the "success" query string parameter; when it is absent the value stays false.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "success")]
        public bool IsSuccess { get; set; }

        private bool _mentionEveryone = true;
        private bool _postImage = true;
        /// <summary>
        /// Is true only when the chosen notification mode allows pings and the everyone option is
        /// on; a mode that cannot ping gives false even if _mentionEveryone is true.
        /// </summary>
        private bool MentionEveryone => _notificationMode.CanPing() && _mentionEveryone;

        /// <summary>
        /// Holds the region selection as one value, which RedirectToSubscribeAsync expands with
        /// GetSetFlagsValues before putting it into the OAuth state.
        /// </summary>
        private StalcraftRegion _selectedRegions;

        private DiscordNotificationMode _notificationMode;

        /// <summary>
        /// Null means no role is pinged; a value must pass DiscordIDValidator for the form to count
        /// as valid.
        /// </summary>
        private ulong? _mentionRoleId;

        private List<BreadcrumbItem> _breadcrumbs = new List<BreadcrumbItem>()
    {
        new BreadcrumbItem("Home", href: "/", icon: Icons.Material.Filled.Home),
        new BreadcrumbItem("Dead Time", href: "/dead-time",
                            icon: @"<g><rect fill=""none"" height=""24"" width=""24""/></g><g><g><polygon opacity="".3"" points=""16,16.5 12,12.5 8,16.5 8,20 16,20""/><polygon opacity="".3"" points=""16,16.5 12,12.5 8,16.5 8,20 16,20""/><path d=""M6,22h12v-6l-4-4l3.99-4.01L18,2H6l0.01,5.99L10,12l-4,3.99V22z M8,7.5V4h8v3.5l-4,4L8,7.5z M8,16.5l4-4l4,4V20H8V16.5z""/></g></g>"),
        new BreadcrumbItem("Subscribe", href: "/dead-time/notifications/discord-webhook", disabled: true, icon: Icons.Material.Filled.NotificationAdd)
    };

        /// <summary>
        /// Turns off the page's loading indicator only after the first render, so later re-renders
        /// leave it alone.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            if (firstRender)
            {
                ToggleLoading(false);
            }
            base.OnAfterRender(firstRender);
        }

        private Task RedirectToSubscribeAsync()
        {
            // The state carries every form choice so it can come back with the OAuth round trip,
            // while the redirect URL points at the authorize sub-path.
            OAuthRedirectContext oAuthCtx = new OAuthRedirectContext()
            {
                OAuthRedirectURL = "/dead-time/notifications/discord-webhook/authorize",
                Scopes = new string[] { "webhook.incoming" },
                State = new DiscordWebhookOAuthState(regions: _selectedRegions.GetSetFlagsValues(),
                                                     returnUrl: "/dead-time/notifications/discord-webhook")
                {
                    PingRoleID = _mentionRoleId,
                    PingEveryone = _mentionEveryone,
                    PostImage = _postImage,
                    NotificationMode = _notificationMode
                }
            };
            return DiscordRedirect.RedirectAsync(oAuthCtx);
        }

        public bool IsValid()
        {
            // With no region selected there is nothing to subscribe to.
            if (_selectedRegions == StalcraftRegion.Unknown)
                return false;
            // discord never has role id with first 16 numbers as 0, so check this too
            if (_mentionRoleId.HasValue && !DiscordIDValidator.IsDiscordIDValid(_mentionRoleId.Value))
                return false;
            return true;
        }

        /// <summary>
        /// Acts as a field validator: it yields one message for a role ID that fails validation and
        /// nothing for null or a valid ID.
        /// </summary>
        private IEnumerable<string> PingRoleValidation(ulong? value)
        {
            if (value.HasValue && !DiscordIDValidator.IsDiscordIDValid(value.Value))
                yield return "Invalid Discord Role ID.";
        }
    }
}
