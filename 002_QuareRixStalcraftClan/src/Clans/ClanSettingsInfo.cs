using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// <inheritdoc cref="IClan"/>
    /// <br />
    /// Additionally, exposes information about current Bot's permissions for the clan
    /// </summary>
    public sealed class ClanSettingsInfo : IClanSettings
    {
        /// <inheritdoc/>
        [JsonProperty("id")]
        public Guid ID { get; }
        /// <inheritdoc/>
        [JsonProperty("name")]
        public string Name { get; }
        /// <inheritdoc/>
        [JsonProperty("faction")]
        public StalcraftFaction Faction { get; }
        /// <inheritdoc/>
        [JsonProperty("tag", NullValueHandling = NullValueHandling.Ignore)]
        public string Tag { get; }
        /// <inheritdoc/>
        [JsonProperty("region")]
        public StalcraftRegion Region { get; }
        /// <summary>Current Bot's permissions for the clan</summary>
        [JsonProperty("currentUserPermissions")]
        public ClanUserPermissionsOverview CurrentUserPermissions { get; }
        /// <inheritdoc/>
        [JsonProperty("rankPermissions")]
        public ClanRankPermissionsInfo RankPermissions { get; init; }
        /// <inheritdoc/>
        [JsonProperty("bans", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<ClanBanInfo> Bans { get; init; }
        /// <summary>DB Version of the record</summary>
        [JsonProperty("resourceVersion")]
        public Guid ResourceVersion { get; init; }

        /// <summary>
        /// Interface callers never see null; a missing "bans" JSON field becomes an empty sequence.
        /// </summary>
        IEnumerable<IClanBan> IClanSettings.Bans => Bans ?? Enumerable.Empty<IClanBan>();
        /// <summary>
        /// Interface callers get default rank permissions when the JSON had none, while the public
        /// property stays null.
        /// </summary>
        IClanRankPermissions IClanSettings.RankPermissions => RankPermissions ?? ClanRankPermissionsInfo.Default;

        /// <summary>
        /// Used by Newtonsoft.Json; parameter names must match the JSON property names so the
        /// get-only properties get filled. RankPermissions, Bans and ResourceVersion are set
        /// through init instead.
        /// </summary>
        [JsonConstructor]
        private ClanSettingsInfo(Guid id, string tag, StalcraftRegion region, string name, StalcraftFaction faction,
            ClanUserPermissionsOverview currentUserPermissions)
        {
            this.ID = id;
            this.Tag = tag;
            this.Region = region;
            this.Name = name;
            this.Faction = faction;
            this.CurrentUserPermissions = currentUserPermissions;
        }

        /// <summary>Creates a clan settings info that mirrors another clan.</summary>
        /// <param name="clan">Clan to mirror.</param>
        /// <param name="currentUserPermissions">Current Bot's permissions for the clan</param>
        public ClanSettingsInfo(IClan clan, ClanUserPermissionsOverview currentUserPermissions)
            : this(clan.ID, clan.Tag, clan.Region, clan.Name, clan.Faction, currentUserPermissions)
        { }
    }
}
