/*
 * Carries Discord webhook setup choices through the OAuth round trip as part of the state,
 * serialized with Newtonsoft.Json. Parse hides the base method and delegates to the generic base
 * Parse with this type, so callers get the subclass back.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using QuareRix.StalcraftClan.UI.Security;
using QuareRix.StalcraftClan.Utilities.Discord;

namespace QuareRix.StalcraftClan.UI.Utilities.Discord
{
	public sealed class DiscordWebhookOAuthState : OAuthState
	{
		[JsonProperty("regions")]
		public IEnumerable<StalcraftRegion> Regions { get; init; }
		/// <summary>
		/// With DefaultValueHandling.Ignore, false, zero and null values are left out of the JSON
		/// and read back as defaults.
		/// </summary>
		[JsonProperty("pingEveryone", DefaultValueHandling = DefaultValueHandling.Ignore)]
		public bool PingEveryone { get; init; }
		[JsonProperty("postImage", DefaultValueHandling = DefaultValueHandling.Ignore)]
		public bool PostImage { get; init; }
		[JsonProperty("pingRoleId", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
		public ulong? PingRoleID { get; init; }
		[JsonProperty("notificationMode", DefaultValueHandling = DefaultValueHandling.Ignore)]
		public DiscordNotificationMode NotificationMode { get; init; }

		[JsonConstructor]
		private DiscordWebhookOAuthState() : base() { }

		public DiscordWebhookOAuthState(IEnumerable<StalcraftRegion> regions, string returnUrl)
			: base(returnUrl)
		{
			Regions = regions;
		}

		public static new DiscordWebhookOAuthState Parse(string encoded)
			=> Parse<DiscordWebhookOAuthState>(encoded);
	}
}
