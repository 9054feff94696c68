using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.DeadTime
{
    /// <summary>Options for the dead time</summary>
    public sealed class DeadTimeOptions
    {
        /// <summary>Local time ranges when dead time can start</summary>
        public IEnumerable<TimeSpanRange> Schedule { get; set; } = new[]
        {
            new TimeSpanRange(new TimeSpan(11,0,0), new TimeSpan(13,0,0)),
            new TimeSpanRange(new TimeSpan(15,0,0), new TimeSpan(17,0,0)),
            new TimeSpanRange(new TimeSpan(20,0,0), new TimeSpan(22,0,0))
        };
        
        /// <summary>If Discord notifications are enabled</summary>
        public bool EnableDiscordNotifications { get; set; } = true;
        /// <summary>Any of these images can be used as a thumbnail in Discord notification</summary>
        [StringSyntax(StringSyntaxAttribute.Uri)]
        public IEnumerable<string>? NotificationImages { get; set; } = null;

        /// <summary>Force-replays the dead time notifications on startup, for specific region</summary>
        public StalcraftRegion ReplayNotificationOnStartup { get; set; }
    }
}
