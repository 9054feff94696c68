/*
 * Renders a heading and then either two history charts (member count and level) or an info alert
 * for one clan's snapshots. OnParametersSet reduces Stats to one snapshot per local calendar day,
 * ordered by time, and stores it in _seriesData along with the faction color. On the server it
 * returns before doing this, so _seriesData stays null and the charts show as loading.
 * BuildRenderTree then wraps each chart fragment in a titled paper through RenderChartPaper. Both
 * fragments pass the same series, loading flag and color to SingleClanHistoricalChart and differ
 * only in value selector and axis settings.
 */
#nullable enable
using ApexCharts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Charts;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Stats
{
    public class SingleClanChartsContainer : ComponentBase
    {
        /// <summary>
        /// Null until OnParametersSet runs on the client with non-null Stats; it then holds one
        /// snapshot per local day, ascending by Timestamp.
        /// </summary>
        private ClanHistoricalDataInfo[]? _seriesData;
        /// <summary>
        /// Set from ClanFaction only on the client; it stays null during server rendering.
        /// </summary>
        private string? _overrideChartColor;

        [Inject]
        private ITimestampFormatter TimestampFormatter { get; set; } = null!;
        [Inject]
        private IUserContext UserContext { get; set; } = null!;
        [Inject]
        private IRenderLocation RenderLocation { get; set; } = null!;
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; } = null!;
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; } = null!;

        [Parameter]
        [EditorRequired]
        public IEnumerable<ClanHistoricalDataInfo> Stats { get; init; } = null!;
        [Parameter]
        public bool Loading { get; init; } = false;
        [Parameter]
        public Color LoadingColor { get; init; } = Color.Primary;

        [Parameter]
        public StalcraftFaction ClanFaction { get; init; }

        /// <summary>
        /// Needs at least two daily points; a series of length 1 fails this and falls through to
        /// the alert once loading ends.
        /// </summary>
        private bool HasEnoughData => _seriesData is not null && _seriesData.Length >= 2;
        /// <summary>
        /// True for the whole server render because _seriesData is never assigned there, and also
        /// true whenever the parent passes Loading.
        /// </summary>
        private bool IsLoading => Stats is null || _seriesData is null || Loading;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column justify-center text-align-center align-center mb-2 mt-2 w-100");
            builder.OpenComponent<MudText>(2);
            builder.AddComponentParameter(3, nameof(MudText.Typo), Typo.h1);
            builder.AddAttribute(4, nameof(MudText.ChildContent), (RenderFragment)(text => text.AddContent(0, "Historical Charts")));
            builder.CloseComponent();
            builder.OpenComponent<MudText>(5);
            builder.AddComponentParameter(6, nameof(MudText.Typo), Typo.caption);
            builder.AddAttribute(7, nameof(MudText.ChildContent), (RenderFragment)(text => text.AddContent(0, "Historical data is captured daily before midnight (UTC)")));
            builder.CloseComponent();
            builder.CloseElement();

            // Loading takes precedence so the charts can show their own spinners. The alert
            // appears only when loading has finished with fewer than two days, e.g. Loading false
            // and a single day gives the alert.
            if (IsLoading || HasEnoughData)
            {
                // Each region gives its chart paper its own sequence-number scope, so both
                // RenderChartPaper calls can reuse sequences 0 to 5 without clashing.
                builder.OpenRegion(8);
                RenderChartPaper(builder, "Members", RenderMembersChart);
                builder.CloseRegion();

                builder.OpenRegion(9);
                RenderChartPaper(builder, "Level", RenderLevelChart);
                builder.CloseRegion();
            }
            else
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "d-flex flex-column justify-center text-align-center ma-0 mt-n2");
                builder.OpenComponent<MudAlert>(12);
                builder.AddComponentParameter(13, nameof(MudAlert.Variant), Variant.Outlined);
                builder.AddComponentParameter(14, nameof(MudAlert.Severity), Severity.Info);
                builder.AddAttribute(15, nameof(MudAlert.ChildContent), (RenderFragment)(text => text.AddContent(0, "No historical data collected yet - come back later!")));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Wraps a chart fragment in a div and an elevated MudPaper, with an h2 title above the
        /// chart. The chart fragment is emitted as nested content inside the paper.
        /// </summary>
        private void RenderChartPaper(RenderTreeBuilder builder, string title, RenderFragment chart)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column justify-center text-align-center");
            builder.OpenComponent<MudPaper>(2);
            builder.AddComponentParameter(3, nameof(MudPaper.Elevation), 1);
            builder.AddComponentParameter(4, nameof(MudPaper.Class), "pa-2 pb-4");
            builder.AddAttribute(5, nameof(MudPaper.ChildContent), (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(0);
                content.AddComponentParameter(1, nameof(MudText.Typo), Typo.h2);
                content.AddAttribute(2, nameof(MudText.ChildContent), (RenderFragment)(text => text.AddContent(0, title)));
                content.CloseComponent();
                content.AddContent(3, chart);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Plots MemberCount as a decimal on a y axis from the child's default Min of 0 up to 30,
        /// with 5 ticks.
        /// </summary>
        private void RenderMembersChart(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SingleClanHistoricalChart>(0);
            builder.AddComponentParameter(1, nameof(SingleClanHistoricalChart.Loading), IsLoading);
            builder.AddComponentParameter(2, nameof(SingleClanHistoricalChart.OverrideColor), _overrideChartColor);
            builder.AddComponentParameter(3, nameof(SingleClanHistoricalChart.LoadingColor), LoadingColor);
            builder.AddComponentParameter(4, nameof(SingleClanHistoricalChart.SeriesData), (IEnumerable<ClanHistoricalDataInfo>?)_seriesData);
            builder.AddComponentParameter(5, nameof(SingleClanHistoricalChart.DataLabel), "Members");
            builder.AddComponentParameter(6, nameof(SingleClanHistoricalChart.ValueSelector), new Func<ClanHistoricalDataInfo, decimal>(s => (decimal)s.MemberCount));
            builder.AddComponentParameter(7, nameof(SingleClanHistoricalChart.Ticks), 5);
            builder.AddComponentParameter(8, nameof(SingleClanHistoricalChart.Max), 30);
            builder.CloseComponent();
        }

        /// <summary>
        /// Plots LevelWithProgress up to 4. Ticks is left at the child default of 30, which the
        /// child caps to 10. It uses a smooth curve instead of the child's stepline default and
        /// formats tooltips with the ClanLevel formatter.
        /// </summary>
        private void RenderLevelChart(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SingleClanHistoricalChart>(0);
            builder.AddComponentParameter(1, nameof(SingleClanHistoricalChart.Loading), IsLoading);
            builder.AddComponentParameter(2, nameof(SingleClanHistoricalChart.OverrideColor), _overrideChartColor);
            builder.AddComponentParameter(3, nameof(SingleClanHistoricalChart.LoadingColor), LoadingColor);
            builder.AddComponentParameter(4, nameof(SingleClanHistoricalChart.SeriesData), (IEnumerable<ClanHistoricalDataInfo>?)_seriesData);
            builder.AddComponentParameter(5, nameof(SingleClanHistoricalChart.DataLabel), "Level");
            builder.AddComponentParameter(6, nameof(SingleClanHistoricalChart.ValueSelector), new Func<ClanHistoricalDataInfo, decimal>(s => (decimal)s.LevelWithProgress));
            builder.AddComponentParameter(7, nameof(SingleClanHistoricalChart.Max), 4);
            builder.AddComponentParameter(8, nameof(SingleClanHistoricalChart.TooltipValueFormatter), ApexChartsSeriesValueFormatter.ClanLevel);
            builder.AddComponentParameter(9, nameof(SingleClanHistoricalChart.CurveType), Curve.Smooth);
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // only render data on client
            if (RenderLocation.IsServer)
                return;

            // A null Stats leaves _seriesData null, which keeps IsLoading true. Since this runs on
            // every parameter set, a new Stats replaces the previous series.
            _seriesData = Stats is null ? null : BuildSeriesData();
            _overrideChartColor = FactionColors.GetHtmlColorCodeForFaction(ClanFaction);
        }

        /// <summary>
        /// Groups by the date part of LocalTimestamp and keeps the snapshot with the greatest
        /// Timestamp in each group. Groups from GroupBy are never empty, so MaxBy cannot return
        /// null here. Example: snapshots at 10:00 and 23:50 on one local date plus one on the next
        /// date give two entries, the 23:50 one first.
        /// </summary>
        private ClanHistoricalDataInfo[] BuildSeriesData()
        {
            return Stats
                .GroupBy(s => s.LocalTimestamp.Date)
                .Select(group => group.MaxBy(s => s.Timestamp)!)
                .OrderBy(s => s.Timestamp)
                .ToArray();
        }
    }
}
