/*
 * Handles the browser's return from Discord's OAuth webhook authorization and turns the returned
 * code into a Dead Time webhook registration. The page renders only a title and a waiting view,
 * and all work happens after the first interactive render. The query-bound state is validated and
 * parsed to recover the regions, ping options, notification mode and return URL. A Discord error
 * sends the user back to that URL, and otherwise the webhook is registered and the user returns
 * with a success flag. The stored state is cleared on every path before any caught exception is
 * rethrown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using MudBlazor;
using QuareRix.StalcraftClan.DeadTime;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Discord;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.DeadTime
{
    [Route("/dead-time/notifications/discord-webhook/authorize")]
    public class DeadTimeWebhookNotificationAuthorizePage : PageBase
    {
        /// <summary>
        /// Added to the return URL on success, so a return URL of "/dead-time" becomes
        /// "/dead-time?success=true".
        /// </summary>
        private static readonly IReadOnlyDictionary<string, object> _successParams =
            new Dictionary<string, object>(1)
            {
                ["success"] = "true"
            };

        /// <summary>
        /// Bound from the query string of Discord's redirect; State carries the serialized
        /// DiscordWebhookOAuthState that was sent out with the authorize request.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "state")]
        public string State { get; init; }
        [Parameter, SupplyParameterFromQuery(Name = "code")]
        public string AccessCode { get; init; }
        [Parameter, SupplyParameterFromQuery(Name = "error")]
        public string Error { get; init; }
        [Parameter, SupplyParameterFromQuery(Name = "error_description")]
        public string ErrorDescription { get; init; }

        [Inject]
        private ILogger<DeadTimeWebhookNotificationAuthorizePage> Log { get; set; }
        [Inject]
        private ISnackbar Notifications { get; set; }
        [Inject]
        private IDeadTimeNotificationProvider Subscriber { get; set; }
        [Inject]
        private QuareRix.StalcraftClan.UI.Security.IDiscordLoginRedirect DiscordRedirect { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private QuareRix.StalcraftClan.Security.ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Shows an unindexed page title and the shared "authorizing" view while OnAfterRenderAsync
        /// does the work.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageMeta>(0);
            builder.AddComponentParameter(1, "Title", AppTitleBuilder.StalcraftClanTitle("Authorizing Discord Webhook for Dead Time...", 0, true));
            builder.AddComponentParameter(2, "SeoIndex", false);
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n\n");
            builder.OpenComponent<AuthorizingWithDiscordPage>(4);
            builder.CloseComponent();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs once, on the first render, and only when RenderLocation.IsServer is false.
            if (firstRender && !RenderLocation.IsServer)
            {
                Exception exception = null;
                try
                {
                    // validate state
                    if (!await DiscordRedirect.ValidateStateAsync<DiscordWebhookOAuthState>(State).ConfigureAwait(false))
                    {
                        // No snackbar or navigation here, so the user stays on the waiting view;
                        // the finally block still clears the state.
                        Log.LogError("Returned state is invalid");
                        return;
                    }
                    DiscordWebhookOAuthState state = DiscordWebhookOAuthState.Parse(State);

                    // check for errors
                    if (!string.IsNullOrWhiteSpace(Error))
                    {
                        // "access_denied" is the standard OAuth error for a user who declined, so
                        // it returns quietly and any other error is shown.
                        if (Error != "access_denied")
                            Notifications.ShowExceptionSnackbar("Error creating Dead Time notification", ErrorDescription, false, null, "dead-time-notification-error");
                        NavigateTo(state.ReturnURL, forceLoad: true);
                        return;
                    }

                    DeadTimeDiscordWebhookRegistrationModel registration = new DeadTimeDiscordWebhookRegistrationModel(state.Regions, AccessCode)
                    {
                        PingRoleID = state.PingRoleID,
                        PingEveryone = state.PingEveryone,
                        PostImage = state.PostImage,
                        NotificationMode = state.NotificationMode
                    };
                    // Same path as this page's route, because the code exchange needs the redirect
                    // URI that the authorize request used.
                    string callbackURL = Navigation.ToAbsoluteUri("/dead-time/notifications/discord-webhook/authorize").ToString();
                    await Subscriber.RegisterDiscordWebhookAsync(registration, callbackURL);

                    // forceLoad makes the browser do a full page load of the return URL.
                    NavigateTo(Navigation.GetUriWithQueryParameters(state.ReturnURL, _successParams), forceLoad: true);
                }
                catch (Exception ex)
                {
                    // Held so that the stored state is cleared before the exception leaves the
                    // method.
                    exception = ex;
                }
                finally
                {
                    // Runs on every exit, including the invalid-state and error returns, so a
                    // consumed state is not kept for reuse.
                    await DiscordRedirect.ClearState();
                }
                // Rethrows with the original stack trace kept.
                if (exception != null)
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception).Throw();
            }
        }
    }
}
