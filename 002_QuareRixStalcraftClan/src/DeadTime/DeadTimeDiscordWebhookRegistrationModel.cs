using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Discord;

namespace QuareRix.StalcraftClan.DeadTime
{
    /// <summary>Discord webhook registration model for dead time notifications</summary>
    /// <remarks>Objects of this class are stored in Discord API, serialized as JSON; any change to this class can break existing notifications!</remarks>
    public sealed class DeadTimeDiscordWebhookRegistrationModel : DiscordWebhookNotificationRegistrationModel
    {
        /// <summary>Route for redirecting Discord API calls</summary>
        [JsonIgnore]
        public const string RedirectRoute = "/dead-time/notifications/discord-webhook/authorize";

        /// <summary>Creates new <see cref="DeadTimeDiscordWebhookRegistrationModel"/></summary>
        /// <param name="regions">Regions to map the webhook onto</param>
        /// <param name="discordAccessCode">Discord user access code for logging in</param>
        [JsonConstructor]
        public DeadTimeDiscordWebhookRegistrationModel(IEnumerable<StalcraftRegion> regions, string discordAccessCode)
            : base(regions, discordAccessCode)
        { }
    }
}
