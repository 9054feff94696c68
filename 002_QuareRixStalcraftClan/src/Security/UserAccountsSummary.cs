using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.Security
{
    /// <summary>
    /// Immutable snapshot of account statistics. Values are set only by the constructor and
    /// serialized under the short JSON names.
    /// </summary>
    public sealed class UserAccountsSummary
    {
        /// <summary>Total amount of users.</summary>
        [JsonProperty("totalCount")]
        public int TotalUsersCount { get; }
        /// <summary>Amount of banned users.</summary>
        [JsonProperty("bannedCount")]
        public int BannedUsersCount { get; }
        /// <summary>Amount of users with a Steam entry.</summary>
        [JsonProperty("steamCount")]
        public int SteamUsersCount { get; }
        /// <summary>Last user created.</summary>
        [JsonProperty("newestUser")]
        public UserAccountInfo NewestUser { get; }

        /// <summary>
        /// Creates new instance of <see cref="UserAccountsSummary"/>.
        /// </summary>
        /// <param name="totalUsersCount">Total amount of users.</param>
        /// <param name="bannedUsersCount">Amount of banned users.</param>
        /// <param name="steamUsersCount">Amount of users with Steam entry.</param>
        /// <param name="newestUser">Last user created.</param>
        public UserAccountsSummary(int totalUsersCount, int bannedUsersCount, int steamUsersCount, UserAccountInfo newestUser)
        {
            // The constructor stores the counts as given and does no range checks, so a caller can
            // pass values that disagree with each other.
            this.TotalUsersCount = totalUsersCount;
            this.BannedUsersCount = bannedUsersCount;
            this.SteamUsersCount = steamUsersCount;
            this.NewestUser = newestUser;
        }
    }
}
