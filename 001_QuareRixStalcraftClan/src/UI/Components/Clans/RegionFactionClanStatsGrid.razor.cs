/*
 * Filters the supplied clan statistics down to a region selection, groups them by faction and
 * gives per-faction totals of clans and members. OnParametersSet rebuilds the filtered list and
 * the faction dictionary each time parameters arrive. GetClanCount and GetMemberCount read only
 * that dictionary, so they depend on OnParametersSet having run first.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans;

public partial class RegionFactionClanStatsGrid
{
    /// <summary>
    /// A null value is accepted and treated as an empty set of statistics.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public IEnumerable<RegionFactionClanStatisticsInfo> AllStats { get; set; }
    [Parameter]
    public StalcraftRegion Regions { get; set; } = StalcraftRegion.EU | StalcraftRegion.RU | StalcraftRegion.SEA | StalcraftRegion.NA;

    [Inject] private QuareRix.StalcraftClan.Security.IUserContext UserContext { get; set; }
    [Inject] private IRenderLocation RenderLocation { get; set; }
    [Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
    [Inject] private QuareRix.StalcraftClan.Security.ITypedAuthorizationService AuthService { get; set; }

    private StalcraftRegion _regions;
    private IEnumerable<RegionFactionClanStatisticsInfo> _allStats;
    private IReadOnlyDictionary<StalcraftFaction, IEnumerable<RegionFactionClanStatisticsInfo>> _factionStats;

    protected override void OnParametersSet()
    {
        // An Unknown selection is widened to all four regions, the same as the default.
        _regions = Regions == StalcraftRegion.Unknown ? StalcraftRegion.EU | StalcraftRegion.RU | StalcraftRegion.SEA | StalcraftRegion.NA : Regions;
        // A stat passes only when all of its region bits lie inside the selection; a stat tagged
        // EU|SEA is dropped when only EU is chosen.
        _allStats = AllStats?.Where(s => (s.Region & _regions) == s.Region) ?? Enumerable.Empty<RegionFactionClanStatisticsInfo>();
        // ToArray materializes each group, so the sums below don't re-run the region filter on
        // every call. A faction gets a key only if at least one stat survived filtering.
        _factionStats = _allStats.GroupBy(s => s.Faction)
            .ToDictionary(s => s.Key, s => s.ToArray().AsEnumerable());
    }


    /// <summary>
    /// Returns null rather than 0 when the faction has no surviving stats, so callers can tell
    /// missing data from a zero total.
    /// </summary>
    private int? GetClanCount(StalcraftFaction faction)
        => _factionStats.TryGetValue(faction, out IEnumerable<RegionFactionClanStatisticsInfo> value)
            ? value.Sum(s => s.ClanCount) : null;

    private int? GetMemberCount(StalcraftFaction faction)
        => _factionStats.TryGetValue(faction, out IEnumerable<RegionFactionClanStatisticsInfo> value)
            ? value.Sum(s => s.MemberCount) : null;
}
