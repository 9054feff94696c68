/*
 * Renders one statistic taken from a clan statistics record and, when a comparison record is also
 * given, an inline coloured difference after it. OnParametersSet runs the Stat delegate against
 * each supplied record and caches the results, which BuildRenderTree reads. The comparison and
 * subtraction constraints on TStat let the colour, the difference and its sign be computed
 * generically. GetValueString applies the optional ToStringFunc to both the value and the
 * difference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System;
using System.Numerics;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Stats
{
    public partial class ComparedStatValue<TStat> : ComponentBase where TStat : IComparisonOperators<TStat, TStat, bool>, ISubtractionOperators<TStat, TStat, TStat>
    {
        /// <summary>
        /// Picks one statistic out of a record; it is invoked once per parameter update for each
        /// record that is present.
        /// </summary>
        public delegate TStat StatPick(RegionFactionClanStatisticsInfo stats);

        private TStat _statValue;
        private TStat _compareStatValue;

        [Parameter, EditorRequired]
        public RegionFactionClanStatisticsInfo ComputedStats { get; init; }
        [Parameter]
        public RegionFactionClanStatisticsInfo ComputedCompareStats { get; init; }
        [Parameter, EditorRequired]
        public StatPick Stat { get; init; }

        [Parameter]
        public Func<TStat, string> ToStringFunc { get; init; }

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, GetValueString(_statValue));
            if (ComputedCompareStats != null)
            {
                builder.OpenComponent<MudText>(1);
                builder.AddComponentParameter(2, "Inline", true);
                builder.AddComponentParameter(3, "Class", "ml-1");
                builder.AddComponentParameter(4, "Color", GetCompareColor());
                // The difference text goes in as a RenderFragment so that MudText renders it as
                // its child content.
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, FormatCompareStatValue())));
                builder.CloseComponent();
            }
        }

        protected override void OnParametersSet()
        {
            _statValue = Stat(ComputedStats);
            // Without a comparison record this falls back to default(TStat), but BuildRenderTree
            // reads it only when ComputedCompareStats is non-null.
            _compareStatValue = ComputedCompareStats != null ? Stat(ComputedCompareStats) : default;
            base.OnParametersSet();
        }

        private string GetValueString(TStat stat)
        {
            return ToStringFunc == null ? stat.ToString() : ToStringFunc(stat);
        }

        /// <summary>
        /// Green when the value grew against the comparison, red when it shrank.
        /// </summary>
        private Color GetCompareColor()
        {
            if (_statValue > _compareStatValue)
                return Color.Success;
            if (_statValue < _compareStatValue)
                return Color.Error;
            return Color.Default;
        }

        /// <summary>
        /// Signed difference against the comparison value, e.g. "(+3)".
        /// </summary>
        private string FormatCompareStatValue()
        {
            TStat difference = _statValue - _compareStatValue;
            // Only a positive difference gets an explicit "+". A zero difference gets no sign. A
            // negative one relies on its formatted text for the minus, so 5 against 8 gives a
            // difference of -3 and the output "(-3)".
            string sign = difference > default(TStat) ? "+" : string.Empty;
            return $"({sign}{GetValueString(difference)})";
        }
    }
}
