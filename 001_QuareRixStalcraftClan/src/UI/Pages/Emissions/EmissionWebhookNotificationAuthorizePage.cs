/*
 * Handles the Discord OAuth redirect that registers a webhook for emission notifications. It
 * renders a non-indexed "authorizing" placeholder. On the first client-side render it validates
 * the returned state and parses it back into the options saved before the redirect. It then either
 * reports Discord's error or registers the webhook with the returned code, and navigates back to
 * the saved return URL.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Discord;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.StalcraftClan.Utilities.Discord;

namespace QuareRix.StalcraftClan.UI.Pages.Emissions
{
	[Route("/emissions/notifications/discord-webhook/authorize")]
	public class EmissionWebhookNotificationAuthorizePage : PageBase
	{
		/// <summary>
		/// Added to the return URL's query only after a successful registration.
		/// </summary>
		private static readonly IReadOnlyDictionary<string, object?> _successParams = new Dictionary<string, object?>(1)
		{
			{ "success", "true" }
		};

		/// <summary>
		/// Bound from the redirect's query string; nothing here is used until State passes
		/// validation.
		/// </summary>
		[SupplyParameterFromQuery(Name = "state")]
		[Parameter]
		public string? State { get; init; }
		[SupplyParameterFromQuery(Name = "code")]
		[Parameter]
		public string? AccessCode { get; init; }
		[SupplyParameterFromQuery(Name = "error")]
		[Parameter]
		public string? Error { get; init; }
		[SupplyParameterFromQuery(Name = "error_description")]
		[Parameter]
		public string? ErrorDescription { get; init; }

		[Inject]
		private ILogger<EmissionWebhookNotificationAuthorizePage> Log { get; set; } = null!;
		[Inject]
		private ISnackbar Notifications { get; set; } = null!;
		[Inject]
		private IEmissionNotificationProvider Subscriber { get; set; } = null!;
		[Inject]
		private IDiscordLoginRedirect DiscordRedirect { get; set; } = null!;
		[Inject]
		private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; } = null!;
		[Inject]
		private IResponseOverride ResponseOverride { get; set; } = null!;
		[Inject]
		private ICdnUrlResolver CdnUrlResolver { get; set; } = null!;
		[Inject]
		private ITypedAuthorizationService AuthService { get; set; } = null!;

		/// <summary>
		/// Sequence numbers 0–4 must stay constant across renders for Blazor's render-tree diffing.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<PageMeta>(0);
			builder.AddComponentParameter(1, "Title", AppTitleBuilder.EmissionTrackerTitle("Authorizing Discord Webhook for Emissions...", 0, true));
			builder.AddComponentParameter(2, "SeoIndex", false);
			builder.CloseComponent();
			builder.AddMarkupContent(3, "\n\n");
			builder.OpenComponent<AuthorizingWithDiscordPage>(4);
			builder.CloseComponent();
		}

		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			// The handling runs once per page load and only outside server rendering.
			if (firstRender && !RenderLocation.IsServer)
			{
				try
				{
					// check for missing return data
					if (!await DiscordRedirect.ValidateStateAsync<DiscordWebhookOAuthState>(State).ConfigureAwait(false))
						Log.LogError("Returned state is invalid");
					else
					{
						// Reached only after validation succeeded, which is what the
						// null-forgiving operator relies on.
						DiscordWebhookOAuthState state = DiscordWebhookOAuthState.Parse(State!);

						// handle error
						if (!string.IsNullOrWhiteSpace(Error))
						{
							// In OAuth, access_denied means the user declined, so it returns
							// without an error snackbar.
							if (Error != "access_denied")
								Notifications.ShowExceptionSnackbar("Error creating Emission notification", ErrorDescription, false, null, "emission-notification-error");
							NavigateTo(state.ReturnURL, replace: true);
						}
						// register notification
						else
						{
							// With no error returned, the code is expected to be present; the
							// other options come from the parsed state.
							EmissionDiscordWebhookRegistrationModel registration = new EmissionDiscordWebhookRegistrationModel(state.Regions, AccessCode!)
							{
								PingRoleID = state.PingRoleID,
								PingEveryone = state.PingEveryone,
								PostImage = state.PostImage,
								NotificationMode = state.NotificationMode
							};
							// Built from this page's own route, since OAuth code exchange expects
							// the redirect URI used in the authorization request.
							string callbackURL = Navigation.ToAbsoluteUri("/emissions/notifications/discord-webhook/authorize").ToString();

							await Subscriber.RegisterDiscordWebhookAsync(registration, callbackURL);

							// done
							NavigateTo(Navigation.GetUriWithQueryParameters(state.ReturnURL, _successParams),
								replace: true);
						}
					}
				}
				finally
				{
					// Clears the stored state whether validation failed, navigation happened or
					// registration threw; an exception still propagates afterwards.
					await DiscordRedirect.ClearState();
				}
			}
		}
	}
}
