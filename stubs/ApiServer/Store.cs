// Stand-in for the site's server: its in-memory store, seeded from seed.json at start.
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.RequestMatching;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.Utilities.Auditing;
using QuareRix.StalcraftClan.Utilities.Discord;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.ApiServer;

public sealed class Store
{
    public static readonly JsonSerializerSettings Json = JsonConfiguration.GetDefaultSettings();
    public static readonly StalcraftRegion[] Regions = { StalcraftRegion.EU, StalcraftRegion.NA, StalcraftRegion.SEA, StalcraftRegion.RU };

    public List<ClanEntry> Clans { get; init; } = new();
    public List<CharacterEntry> Characters { get; init; } = new();
    public List<UserAccountInfo> Users { get; init; } = new();
    public List<EmissionInfo> Emissions { get; init; } = new();
    public List<RegionFactionClanStatisticsInfo> Statistics { get; init; } = new();
    public List<ClanImportResultInfo> Imports { get; init; } = new();
    public List<SystemEventInfoBase> Events { get; init; } = new();
    public List<RequestHistoryEntryInfo> History { get; init; } = new();
    public List<(string Address, DateTime Timestamp)> AprilFoolsClicks { get; init; } = new();
    public Dictionary<string, List<DiscordWebhookNotificationRegistrationModel>> Subscriptions { get; init; } = new() { ["emissions"] = new(), ["dead-time"] = new() };
    public Dictionary<string, (Guid User, DateTime Expires, bool Refresh)> Tokens { get; init; } = new();
    public ClanViewsSettingsInfo ClanViews { get; set; } = new();
    public CharacterViewsSettingsInfo CharacterViews { get; set; } = new();
    public CharactersRefreshSettingsInfo Refresh { get; set; } = new();
    public RequestMatchingSettingsInfo BotRules { get; set; } = new();
    public RequestMatchingSettingsInfo BlockRules { get; set; } = new();

    public static Store Load(string path)
    {
        Store s = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path), Json);
        DateTime now = DateTime.UtcNow;
        foreach (ClanEntry e in s.Clans)
        {
            string leader = e.Members.FirstOrDefault(m => m.Rank == StalcraftClanRank.Leader)?.CharacterName;
            // The client lists the history newest first and takes its first entry as the current leader.
            Set(e.Clan, (nameof(ClanInfo.MemberCount), e.Members.Count), (nameof(ClanInfo.LeaderName), leader),
                (nameof(ClanInfo.LeadersHistory), e.Clan.LeadersHistory?.OrderByDescending(h => h.LastTimestamp)
                    .Prepend(new ClanLeadersHistoricalDataInfo(now, leader)).ToList()));
        }
        foreach (CharacterEntry e in s.Characters)
            Set(e.Character, (nameof(StoredCharacterInfo.Bans), e.Bans));
        foreach (UserAccountInfo u in s.Users)
            Set(u, (nameof(UserAccountInfo.Characters), u.Characters.Select(c =>
            {
                (ClanEntry clan, ClanMembershipInfo membership) = s.Membership(c);
                return new UserCharacterInfo(c.ID, c.Name, c.Region) { Clan = clan?.Clan.TrimToBasic(), ClanMembership = membership };
            }).ToList()));
        foreach (StalcraftRegion region in Regions)
            for (int i = 40; i > 0; i--)
            {
                DateTime start = now.AddMinutes(-i * 197 - (int)region * 23);
                s.Emissions.Add(new EmissionInfo(region, start, start + EmissionInfo.DefaultDuration));
            }
        // Daily captures of the past week, each from the clans and members the store held then.
        for (int day = 7; day > 0; day--)
            s.TakeSnapshot(now.Date.AddDays(1 - day).AddMinutes(-5));
        s.TakeSnapshot(now);
        return s;
    }

    public static T Set<T>(T item, params (string Property, object Value)[] values)
    {
        foreach ((string property, object value) in values)
            item.GetType().GetProperty(property).SetValue(item, value);
        return item;
    }

    public (ClanEntry, ClanMembershipInfo) Membership(ICharacterReference character)
        => this.Clans.Where(e => e.Clan.Region == character.Region && !e.Clan.IsDeleted)
            .Select(e => (e, e.Members.FirstOrDefault(m => string.Equals(m.CharacterName, character.Name, StringComparison.OrdinalIgnoreCase))))
            .FirstOrDefault(x => x.Item2 != null);

    public void TakeSnapshot(DateTime now)
        => this.Statistics.AddRange(
            from region in Regions
            from faction in new[] { StalcraftFaction.Duty, StalcraftFaction.Freedom, StalcraftFaction.Mercenaries, StalcraftFaction.Covenant }
            let clans = this.Clans.Where(e => !e.Clan.IsDeleted && e.Clan.Region == region && e.Clan.Faction == faction && e.Clan.CreatedTimestamp <= now)
                .Select(e => (e.Clan.Level, MemberCount: e.Members.Count(m => m.JoinTime <= now))).ToList()
            select new RegionFactionClanStatisticsInfo(region, faction)
            {
                ClanCount = clans.Count,
                MemberCount = clans.Sum(c => c.MemberCount),
                AverageLevel = clans.Select(c => (double)c.Level).DefaultIfEmpty().Average(),
                AverageMemberCount = clans.Select(c => (double)c.MemberCount).DefaultIfEmpty().Average(),
                MaxMemberCount = clans.Select(c => c.MemberCount).DefaultIfEmpty().Max(),
                MinMemberCount = clans.Select(c => c.MemberCount).DefaultIfEmpty().Min(),
                ClansPerLevel = clans.GroupBy(c => c.Level).ToDictionary(g => g.Key, g => g.Count()),
                Timestamp = now
            });

    public ClansSummary ClansSummary()
        => new ClansSummary(this.Clans.Count(e => !e.Clan.IsDeleted), this.Clans.Count(e => e.Clan.IsDeleted),
            this.Clans.Count(e => e.Clan.ModifiedTimestamp != null),
            Regions.Select(r => new CountPerRegion(r, this.Clans.Count(e => e.Clan.Region == r))),
            this.Clans.Count(e => !e.Clan.IsDeleted && e.Clan.LeadersHistory?.Any() == true));

    public ClansStatisticsSummary StatisticsSummary()
        => new ClansStatisticsSummary(this.Statistics.Count, this.Statistics.Min(s => (DateTime?)s.Timestamp));

    public CharactersSummary CharactersSummary()
    {
        List<StoredCharacterInfo> all = this.Characters.Select(e => e.Character).ToList();
        return new CharactersSummary(all.Count, all.Count(c => c.IsDeleted), all.Count(c => c.FactionHistory?.Count() > 1),
            all.Count(c => c.ClanHistory?.Count() > 1), all.Count(c => c.PastNames?.Any() == true), all.MaxBy(c => c.StoredTimestamp));
    }

    public EmissionsSummary EmissionsSummary()
        => new EmissionsSummary(this.Emissions.Count, this.Emissions.MinBy(e => e.StartTimestamp), this.Emissions.MaxBy(e => e.StartTimestamp));

    public UserAccountsSummary UsersSummary()
        => new UserAccountsSummary(this.Users.Count, this.Users.Count(u => u.IsBanned), 0, this.Users.MaxBy(u => u.FirstLoginTimestamp));

    public T SubscriptionsSummary<T>(string area)
    {
        List<DiscordWebhookNotificationRegistrationModel> all = this.Subscriptions[area];
        return (T)Activator.CreateInstance(typeof(T), all.Count, all.Select(s => s.DiscordAccessCode).Distinct().Count(),
            (IReadOnlyDictionary<StalcraftRegion, int>)Regions.ToDictionary(r => r, r => all.Count(s => s.Regions.Contains(r))));
    }
}

public sealed class ClanEntry : IClanSettings, IOptimisticLockable
{
    public ClanInfo Clan { get; init; }
    public List<ClanMembershipInfo> Members { get; init; } = new();
    public ClanRankPermissionsInfo Permissions { get; set; } = ClanRankPermissionsInfo.Default;
    public List<ClanBanInfo> Bans { get; init; } = new();
    public List<DateTime> Views { get; init; } = new();
    [JsonIgnore]
    public Guid ID => this.Clan.ID;
    [JsonIgnore]
    public Guid ResourceVersion { get => this.Clan.ResourceVersion; set => this.Clan.ResourceVersion = value; }
    IEnumerable<IClanBan> IClanSettings.Bans => this.Bans;
    IClanRankPermissions IClanSettings.RankPermissions => this.Permissions;
}

public sealed class CharacterEntry
{
    public StoredCharacterInfo Character { get; init; }
    public string Status { get; init; }
    public DateTime LastLogin { get; init; }
    public List<StalcraftApiCharacterStat> Stats { get; init; } = new();
    public List<string> Achievements { get; init; } = new();
    public List<CharacterBanInfo> Bans { get; init; } = new();
    public List<DateTime> Views { get; init; } = new();
    [JsonIgnore]
    public StalcraftFaction Faction => this.Character.FactionHistory.MaxBy(f => f.Timestamp).Faction;
}
