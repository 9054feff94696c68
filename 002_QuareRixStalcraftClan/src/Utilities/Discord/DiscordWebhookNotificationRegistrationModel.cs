using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace QuareRix.StalcraftClan.Utilities.Discord
{
	/// <summary>Base class for registration models for item watch Discord webhooks.</summary>
	public abstract class DiscordWebhookNotificationRegistrationModel
	{
		/// <summary>Regions to pass notifications from.</summary>
		[JsonProperty("region", Required = Required.Always)]
		[Required]
		public IEnumerable<StalcraftRegion> Regions { get; }
		/// <summary>Whether to mention @everyone to the channel.</summary>
		[JsonProperty("pingEveryone", DefaultValueHandling = DefaultValueHandling.Ignore)]
		public bool PingEveryone { get; init; }
		/// <summary>Discord role ID to mention.</summary>
		[JsonProperty("pingRoleId", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
		public ulong? PingRoleID { get; init; }
		/// <summary>Whether to send images with item notifications (where supported).</summary>
		[JsonProperty("postImage", DefaultValueHandling = DefaultValueHandling.Ignore)]
		public bool PostImage { get; init; }
		/// <summary>What notification mode to use.</summary>
		[JsonProperty("notificationMode")]
		public DiscordNotificationMode NotificationMode { get; init; }
		/// <summary>Access code for verifying this Discord user can use this bot.</summary>
		[JsonProperty("discordAccessCode", Required = Required.Always)]
		[Required]
		[MaxLength(50)]
		public string DiscordAccessCode { get; }

		/// <summary>
		/// Duplicate regions are removed, and null becomes an empty sequence, so Regions is never
		/// null.
		/// </summary>
		internal DiscordWebhookNotificationRegistrationModel(IEnumerable<StalcraftRegion> regions, string discordAccessCode)
		{
			// Distinct() is lazy, so it runs again each time Regions is enumerated.
			this.Regions = regions?.Distinct() ?? Enumerable.Empty<StalcraftRegion>();
			this.DiscordAccessCode = discordAccessCode;
		}
	}
}
