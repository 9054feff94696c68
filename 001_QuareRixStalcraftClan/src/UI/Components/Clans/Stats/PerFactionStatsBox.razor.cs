/*
 * Code-behind for a Razor component that turns per-faction statistics into one merged record for a
 * single faction. Each time parameters are set, it merges the primary set and, when a different
 * comparison dictionary is given, the comparison set too, storing both in fields. A missing
 * dictionary or faction leaves the field null.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Stats
{
    public partial class PerFactionStatsBox
    {
        /// <summary>
        /// The key looked up in both dictionaries.
        /// </summary>
        [Parameter, EditorRequired]
        public StalcraftFaction Faction { get; init; }
        [Parameter]
        public IReadOnlyDictionary<StalcraftFaction, IEnumerable<RegionFactionClanStatisticsInfo>> StatsForFaction { get; init; }
        [Parameter]
        public IReadOnlyDictionary<StalcraftFaction, IEnumerable<RegionFactionClanStatisticsInfo>> CompareStatsForFaction { get; init; }

        /// <summary>
        /// Recomputed on every parameter set, so it never lags behind the parameters.
        /// </summary>
        private RegionFactionClanStatisticsInfo _computedStats;
        private RegionFactionClanStatisticsInfo _computedCompareStats;

        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private IClansStatisticsProvider Provider { get; set; }
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        protected override void OnParametersSet()
        {
            _computedStats = ComputeStats(StatsForFaction);
            // Compared by reference: when both parameters are the same instance, or both are null,
            // the comparison stays null rather than duplicating the primary result.
            _computedCompareStats = StatsForFaction != CompareStatsForFaction ? ComputeStats(CompareStatsForFaction) : null;
            base.OnParametersSet();
        }

        private RegionFactionClanStatisticsInfo ComputeStats(IReadOnlyDictionary<StalcraftFaction, IEnumerable<RegionFactionClanStatisticsInfo>> container)
        {
            // With a null container the lifted comparison gives null, not true, so the method
            // returns null, as it does when the faction key is absent.
            if (container?.TryGetValue(Faction, out IEnumerable<RegionFactionClanStatisticsInfo> stats) == true)
                return RegionFactionClanStatisticsInfo.MergeStats(stats);
            else
                return null;
        }
    }
}
