using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using QuareRix.Utilities.Time.JsonNet;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>Clan information data.</summary>
    public sealed class ClanInfo : BasicClanInfo
    {
        /// <summary>Length of valid clan tag.</summary>
        [JsonIgnore]
        public const int TagLength = ClanTagValidator.Length;

        /// <summary>Clan level points cap (max level points).</summary>
        [JsonIgnore]
        public int LevelPointsCap => ClanExtensions.GetLevelPointsCap(this.Level);

        /// <summary>Clan level.</summary>
        [JsonProperty("level")]
        public int Level { get; init; }
        /// <summary>Clan level points.</summary>
        [JsonProperty("levelPoints")]
        public int LevelPoints { get; init; } = 0;
        /// <summary>Member count.</summary>
        [JsonProperty("memberCount", DefaultValueHandling = DefaultValueHandling.Ignore), DefaultValue(0)]
        public int MemberCount { get; init; } = 0;
        /// <summary>Clan recruitment state.</summary>
        [JsonProperty("recruitmentState")]
        public ClanRecruitment RecruitmentState { get; init; }
        /// <summary>When was the clan first created.</summary>
        [JsonProperty("createdTimestamp")]
        public DateTime CreatedTimestamp { get; init; }
        /// <summary>When was the clan last modified/updated.</summary>
        [JsonProperty("modifiedTimestamp", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime? ModifiedTimestamp { get; init; }
        /// <summary>Name of clan leader.</summary>
        [JsonProperty("leader")]
        public string? LeaderName { get; init; }
        /// <summary>Clan public description.</summary>
        [JsonProperty("publicDescription")]
        public string? PublicDescription { get; init; }
        /// <summary>Clan main activity.</summary>
        [JsonProperty("mainActivities")]
        public ClanActivity MainActivities { get; init; } = ClanActivity.None;

        /// <summary>Clan website URL.</summary>
        [JsonProperty("websiteUrl")]
        public string? WebsiteURL { get; init; }
        /// <summary>Clan Discord server URL.</summary>
        [JsonProperty("discordUrl")]
        public string? DiscordURL { get; init; }

        /// <summary>Total clan page views.</summary>
        [JsonProperty("totalViews", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public long TotalViews { get; init; }
        /// <summary>Last clan page view timestamp.</summary>
        [JsonProperty("lastView", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime LastViewTimestamp { get; init; }

        /// <summary>Clan historical data points.</summary>
        [JsonProperty("historicalData", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public IEnumerable<ClanHistoricalDataInfo>? HistoricalData { get; init; }
        /// <summary>Clan historical leaders data points.</summary>
        [JsonProperty("leadersHistory", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public IEnumerable<ClanLeadersHistoricalDataInfo>? LeadersHistory { get; init; }

        /// <summary>Clan moderator languages.</summary>
        [JsonProperty("languages")]
        public ClanLanguage Languages { get; init; } = ClanLanguage.None;
        /// <summary>Clan in-game contact names.</summary>
        [JsonProperty("ingameContacts", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<string>? InGameContacts { get; init; }
        /// <summary>Clan Discord contact names.</summary>
        [JsonProperty("discordContacts", NullValueHandling = NullValueHandling.Ignore)]        
        public IEnumerable<string>? DiscordContacts { get; init; }

        /// <summary>Resource version.</summary>
        [JsonProperty("resourceVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ResourceVersion { get; set; }

        /// <summary>
        /// Inherits constructor binding from BasicClanInfo, and all other fields are set as init
        /// properties after construction.
        /// </summary>
        [JsonConstructor]
        public ClanInfo(Guid id, string tag, string name)
            : base(id, tag, name)
        { }

        /// <summary>Trims this clan to basic clan info.</summary>
        /// <returns>New <see cref="BasicClanInfo"/>instance.</returns>
        public BasicClanInfo TrimToBasic()
            => new BasicClanInfo(this.ID, this.Tag, this.Name)
            {
                Faction = this.Faction,
                Region = this.Region,
                IsDeleted = this.IsDeleted
            };
    }
}
