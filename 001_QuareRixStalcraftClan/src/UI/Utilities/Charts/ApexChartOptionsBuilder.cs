/*
 * Builds ApexCharts option objects through a fluent API. The default constructor starts from a
 * preset that hides the toolbar, disables zoom and uses a transparent background and a 300px
 * height, then adds a default palette, stroke and legend. Each With, Add or Enable call mutates
 * one shared options instance and returns the builder. Nested builders for toolbar, stroke,
 * legend, tooltip and Y axes create their section when constructed if it is missing, then edit it
 * in place. Build hands back that same instance, so later builder calls still change it.
 */
using ApexCharts;
using MudBlazor;

namespace QuareRix.StalcraftClan.UI.Utilities.Charts
{
    public sealed class ApexChartOptionsBuilder<TItem> where TItem : class
    {
        /// <summary>
        /// The one options object that every method and nested builder edits; it is assigned only
        /// in the constructor.
        /// </summary>
        private ApexChartOptions<TItem> _options;

        /// <summary>
        /// Default preset: zoom stays off until EnableZoom, and the toolbar stays hidden until
        /// WithToolbar.
        /// </summary>
        public ApexChartOptionsBuilder() : this(new ApexChartOptions<TItem>()
        {
            Chart = new Chart()
            {
                Zoom = new Zoom()
                {
                    AutoScaleYaxis = false,
                    Enabled = false
                },
                Toolbar = new Toolbar()
                {
                    Show = false
                },
                Background = "transparent"
            },
            Theme = new Theme()
            {
                Mode = Mode.Light
            },
            Grid = new Grid()
            {
                BorderColor = "#6D6D73",
                Position = GridPosition.Front
            },
            Xaxis = new XAxis()
            {
                Labels = new XAxisLabels()
                {
                    HideOverlappingLabels = true,
                    Show = true,
                    Rotate = 0,
                    DatetimeUTC = false
                }
            },
            Fill = new Fill()
            {
                Gradient = new FillGradient()
                {
                    Shade = GradientShade.Dark,
                    OpacityTo = 0,
                    Type = GradientType.Vertical
                }
            },
            Tooltip = new Tooltip()
            {
                Enabled = true
            }
        })
        {
            // These calls fill sections the preset leaves empty. Passing null to WithStroke and
            // WithLegend still runs their builders' constructors, which install the default stroke
            // (width 4, stepline) and legend (top, theme CSS variables).
            WithDefaultHeight();
            WithDefaultColors();
            WithStroke(null);
            WithLegend(null);
        }

        /// <summary>
        /// Takes the options as given: none of the default height, colors, stroke or legend is
        /// applied, but each method creates any section it touches if it is missing.
        /// </summary>
        public ApexChartOptionsBuilder(ApexChartOptions<TItem> initialState)
        {
            _options = initialState ?? throw new ArgumentNullException(nameof(initialState));
        }
        
        /// <summary>
        /// Sets the ApexCharts chart group, which synchronizes charts sharing the same name;
        /// creates Chart if it is missing.
        /// </summary>
        public ApexChartOptionsBuilder<TItem> WithSyncGroup(string groupName)
        {
            _options.Chart ??= new Chart();
            _options.Chart.Group = groupName;
            return this;
        }

        /// <summary>
        /// Turns zoom on; autoScaleY rescales the Y axis to the zoomed range. Call this before the
        /// first WithToolbar, because the toolbar's default zoom and reset buttons copy the zoom
        /// state only when the tool set is first created.
        /// </summary>
        public ApexChartOptionsBuilder<TItem> EnableZoom(bool autoScaleY = true)
        {
            _options.Chart ??= new Chart();
            _options.Chart.Zoom ??= new Zoom();
            _options.Chart.Zoom.Enabled = true;
            _options.Chart.Zoom.AutoScaleYaxis = autoScaleY;
            return this;
        }

        /// <summary>
        /// Even with a null callback this shows the toolbar, because the ToolbarBuilder constructor
        /// sets Show to true.
        /// </summary>
        public ApexChartOptionsBuilder<TItem> WithToolbar(Action<ToolbarBuilder> build = null)
        {
            ToolbarBuilder builder = new ToolbarBuilder(_options);
            build?.Invoke(builder);
            return this;
        }

        /// <summary>
        /// Replaces any existing list with a fixed 20-color MudBlazor palette; series take colors
        /// in list order.
        /// </summary>
        public ApexChartOptionsBuilder<TItem> WithDefaultColors()
        {
            _options.Colors = new List<string>()
            {
                Colors.Blue.Accent3,
                Colors.Teal.Accent3,
                Colors.Amber.Accent3,
                Colors.Orange.Accent3,

                Colors.Red.Accent3,
                Colors.DeepPurple.Accent3,
                Colors.Green.Accent3,
                Colors.LightBlue.Accent3,


                Colors.Teal.Lighten1,
                Colors.Amber.Lighten1,
                Colors.Orange.Lighten1,
                Colors.Red.Lighten1,

                Colors.DeepPurple.Lighten1,
                Colors.Green.Lighten1,
                Colors.LightBlue.Lighten1,

                Colors.Amber.Darken2,
                Colors.Orange.Darken2,
                Colors.Red.Darken2,
                Colors.DeepPurple.Darken2,
                Colors.Gray.Darken2
            };
            return this;
        }

        /// <summary>
        /// Resets to the default palette and then puts the given colors in front, so they go to the
        /// first series. Example: WithColors("a", "b") yields 22 entries starting with a, b. A
        /// second WithColors call discards the first call's colors.
        /// </summary>
        public ApexChartOptionsBuilder<TItem> WithColors(params string[] colors)
        {
            WithDefaultColors();
            _options.Colors.InsertRange(0, colors);
            return this;
        }

        public ApexChartOptionsBuilder<TItem> WithDefaultHeight()
        {
            return WithHeight("300px");
        }

        /// <summary>
        /// Example: WithHeightPixels(250) sets Chart.Height to "250px".
        /// </summary>
        public ApexChartOptionsBuilder<TItem> WithHeightPixels(int height)
        {
            return WithHeight($"{height}px");
        }

        /// <summary>
        /// Stores the string unchanged, units included, and creates Chart if it is missing.
        /// </summary>
        public ApexChartOptionsBuilder<TItem> WithHeight(string height)
        {
            _options.Chart ??= new Chart();
            _options.Chart.Height = height;
            return this;
        }

        /// <summary>
        /// Each call appends a new Y axis, even with a null callback, so calling it twice gives the
        /// chart two Y axes.
        /// </summary>
        public ApexChartOptionsBuilder<TItem> AddYAxis(Action<YAxisBuilder> build = null)
        {
            YAxisBuilder axisBuilder = new YAxisBuilder(_options);
            build?.Invoke(axisBuilder);
            return this;
        }

        public ApexChartOptionsBuilder<TItem> WithTooltip(Action<TooltipBuilder> build = null)
        {
            TooltipBuilder builder = new TooltipBuilder(_options);
            build?.Invoke(builder);
            return this;
        }

        /// <summary>
        /// Keeps the tooltip object and only sets Enabled to false.
        /// </summary>
        public ApexChartOptionsBuilder<TItem> DisableTooltip()
        {
            return WithTooltip(builder => builder.DisableTooltip());
        }

        public ApexChartOptionsBuilder<TItem> WithStroke(Action<StrokeBuilder> build = null)
        {
            StrokeBuilder builder = new StrokeBuilder(_options);
            build?.Invoke(builder);
            return this;
        }

        /// <summary>
        /// Shorthand that edits the existing stroke, keeping any other stroke settings.
        /// </summary>
        public ApexChartOptionsBuilder<TItem> WithStroke(int width, Curve curve)
        {
            return WithStroke(builder => builder.WithWidth(width).WithCurveType(curve));
        }

        /// <summary>
        /// Width 0 hides series lines while keeping the curve setting.
        /// </summary>
        public ApexChartOptionsBuilder<TItem> WithNoStroke()
        {
            return WithStroke(builder => builder.WithWidth(0));
        }

        public ApexChartOptionsBuilder<TItem> WithLegend(Action<LegendBuilder> build = null)
        {
            LegendBuilder builder = new LegendBuilder(_options);
            build?.Invoke(builder);
            return this;
        }

        /// <summary>
        /// Sets Show and the single, zero and null series flags to false, so the legend stays
        /// hidden in those cases too.
        /// </summary>
        public ApexChartOptionsBuilder<TItem> WithNoLegend()
        {
            return WithLegend(builder => builder.ShowNever());
        }

        /// <summary>
        /// Returns the live options object, not a copy, so builder calls made afterwards still
        /// change what the chart was given.
        /// </summary>
        public ApexChartOptions<TItem> Build()
        {
            return _options;
        }

        /// <summary>
        /// Makes the toolbar visible and creates its tool set once. Download defaults to off, pan
        /// and selection to on, and the zoom, zoom-in, zoom-out and reset buttons to the current
        /// zoom state.
        /// </summary>
        public class ToolbarBuilder
        {
            private readonly Toolbar _toolbar;

            public ToolbarBuilder(ApexChartOptions<TItem> options)
            {
                options.Chart ??= new Chart();
                options.Chart.Toolbar ??= new Toolbar();
                // The tool set is created only when Tools is null, so one from an earlier
                // WithToolbar call is kept as it is.
                options.Chart.Toolbar.Tools ??= new Tools()
                {
                    Download = false,
                    Reset = options.Chart.Zoom?.Enabled ?? false,
                    Pan = true,
                    Selection = true,
                    Zoom = options.Chart.Zoom?.Enabled ?? false,
                    Zoomin = options.Chart.Zoom?.Enabled ?? false,
                    Zoomout = options.Chart.Zoom?.Enabled ?? false
                };
                options.Chart.Toolbar.Show = true;
                _toolbar = options.Chart.Toolbar;
            }

            public ToolbarBuilder WithDownload(bool enable = true)
            {
                _toolbar.Tools.Download = enable;
                return this;
            }

            /// <summary>
            /// Sets all four zoom buttons at once; each omitted argument turns its button on,
            /// whatever the chart's zoom state is.
            /// </summary>
            public ToolbarBuilder WithZoom(bool zoom = true, bool zoomIn = true, bool zoomOut = true, bool reset = true)
            {
                _toolbar.Tools.Zoom = zoom;
                _toolbar.Tools.Zoomin = zoomIn;
                _toolbar.Tools.Zoomout = zoomOut;
                _toolbar.Tools.Reset = reset;
                return this;
            }
        }

        /// <summary>
        /// Creates a stroke of width 4 with a stepline curve only if none exists, then edits that
        /// stroke.
        /// </summary>
        public class StrokeBuilder
        {
            private readonly Stroke _stroke;

            public StrokeBuilder(ApexChartOptions<TItem> options)
            {
                options.Stroke ??= new Stroke()
                {
                    Width = 4,
                    Curve = Curve.Stepline
                };
                _stroke = options.Stroke;
            }

            public StrokeBuilder WithWidth(int width)
            {
                _stroke.Width = width;
                return this;
            }

            public StrokeBuilder WithCurveType(Curve curve)
            {
                _stroke.Curve = curve;
                return this;
            }
        }

        /// <summary>
        /// Installs a legend only if none exists: positioned at the top and styled with MudBlazor
        /// CSS variables, so its text follows the current theme.
        /// </summary>
        public class LegendBuilder
        {
            private readonly Legend _legend;

            public LegendBuilder(ApexChartOptions<TItem> options)
            {
                options.Legend ??= new Legend()
                {
                    Labels = new LegendLabels()
                    {
                        Colors = new(["var(--mud-palette-text-primary)"])
                    },
                    Show = true,
                    Position = LegendPosition.Top,
                    FontFamily = "var(--mud-typography-body2-family)",
                    FontSize = "var(--mud-typography-body2-size)",
                    FontWeight = "var(--mud-typography-body2-weight)"
                };
                _legend = options.Legend;
            }

            /// <summary>
            /// Besides Show, sets the flags for single, zero and null series so the legend appears
            /// in those cases too.
            /// </summary>
            public LegendBuilder ShowAlways()
            {
                _legend.Show = true;
                _legend.ShowForSingleSeries = true;
                _legend.ShowForZeroSeries = true;
                _legend.ShowForNullSeries = true;
                return this;
            }

            public LegendBuilder ShowNever()
            {
                _legend.Show = false;
                _legend.ShowForSingleSeries = false;
                _legend.ShowForZeroSeries = false;
                _legend.ShowForNullSeries = false;
                return this;
            }

            public LegendBuilder WithPosition(LegendPosition position)
            {
                _legend.Position = position;
                return this;
            }

            /// <summary>
            /// Blank text clears the formatter. Text not starting with function( or function ( is
            /// treated as a function body and wrapped, so it needs its own return: "return
            /// seriesName;" becomes "function(seriesName, opts) { return seriesName; }". A full
            /// function such as ApexChartsLegendFormatter.SeriesNameWithValue passes through
            /// unchanged.
            /// </summary>
            public LegendBuilder WithFormat(string jsFormatter)
            {
                if (string.IsNullOrWhiteSpace(jsFormatter))
                    jsFormatter = null;

                if (jsFormatter != null && !jsFormatter.StartsWith("function(") && !jsFormatter.StartsWith("function ("))
                    jsFormatter = $"function(seriesName, opts) {{ {jsFormatter} }}";

                _legend.Formatter = jsFormatter;
                return this;
            }
        }

        /// <summary>
        /// Edits the chart tooltip, first creating an enabled one with an empty Y section if the
        /// options have none.
        /// </summary>
        public class TooltipBuilder
        {
            private readonly Tooltip _tooltip;

            public TooltipBuilder(ApexChartOptions<TItem> options)
            {
                options.Tooltip ??= new Tooltip()
                {
                    Y = new TooltipY(),
                    Enabled = true
                };
                _tooltip = options.Tooltip;
            }

            public TooltipBuilder WithYTooltip(Action<YTooltipBuilder> build = null)
            {
                YTooltipBuilder builder = new YTooltipBuilder(_tooltip);
                build?.Invoke(builder);
                return this;
            }

            public TooltipBuilder DisableTooltip()
            {
                _tooltip.Enabled = false;
                return this;
            }

            /// <summary>
            /// Edits the tooltip's Y section, creating it if it is missing; the default preset's
            /// tooltip has none.
            /// </summary>
            public class YTooltipBuilder
            {
                private readonly TooltipY _tooltip;

                public YTooltipBuilder(Tooltip options)
                {
                    options.Y ??= new TooltipY();
                    _tooltip = options.Y;
                }

                /// <summary>
                /// Uses the same wrapping rule as the legend formatter, but the generated function
                /// takes (value, { series, seriesIndex, dataPointIndex, w }). That matches the
                /// ApexChartsSeriesValueFormatter strings, which pass through unchanged.
                /// </summary>
                public YTooltipBuilder WithFormat(string jsFormatter)
                {
                    if (string.IsNullOrWhiteSpace(jsFormatter))
                        jsFormatter = null;

                    if (jsFormatter != null && !jsFormatter.StartsWith("function(") && !jsFormatter.StartsWith("function ("))
                        jsFormatter = $"function(value, {{ series, seriesIndex, dataPointIndex, w }}) {{ {jsFormatter} }}";

                    _tooltip.Formatter = jsFormatter;
                    return this;
                }
            }
        }

        /// <summary>
        /// Configures one Y axis, appended to the chart's list on construction. It remembers the
        /// requested tick count and bounds so TickAmount can be recomputed whenever any of them
        /// changes.
        /// </summary>
        public class YAxisBuilder
        {
            private YAxis _options;
            private decimal? _max = null;
            private decimal? _min = null;

            /// <summary>
            /// Requested tick count; the axis may get fewer ticks when min and max are close
            /// together.
            /// </summary>
            private int _ticks = 10;

            public YAxisBuilder(ApexChartOptions<TItem> options)
            {
                options.Yaxis ??= new List<YAxis>();
                // Starts with 10 ticks and ForceNiceScale on until DisableNiceScaling is called.
                _options = new YAxis()
                {
                    TickAmount = _ticks,
                    ForceNiceScale = true
                };
                options.Yaxis.Add(_options);
            }

            public YAxisBuilder WithTicks(int count)
            {
                _ticks = count;
                UpdateTickAmount();
                return this;
            }

            /// <summary>
            /// Each bound applies to the axis at once, but the tick cap takes effect only once both
            /// bounds are set.
            /// </summary>
            public YAxisBuilder WithMaxValue(decimal value)
            {
                _max = value;
                _options.Max = value;
                UpdateTickAmount();
                return this;
            }

            public YAxisBuilder WithMinValue(decimal value)
            {
                _min = value;
                _options.Min = value;
                UpdateTickAmount();
                return this;
            }

            public YAxisBuilder DisableNiceScaling()
            {
                _options.ForceNiceScale = false;
                return this;
            }

            /// <summary>
            /// With both bounds set, ticks are capped at the span rounded up, with a floor of 1.
            /// For example, min 0, max 3.2 and 10 ticks gives ceil(3.2)=4 ticks, and min 5, max 5
            /// gives 1. With one or no bound, the requested count is used, and WithTicks(0) still
            /// yields 1. A span beyond int range makes the decimal-to-int cast throw
            /// OverflowException.
            /// </summary>
            private void UpdateTickAmount()
            {
                int diff = _max.HasValue && _min.HasValue 
                    ? (int)Math.Ceiling(Math.Abs(_max.Value - _min.Value)) 
                    : _ticks;
                _options.TickAmount = Math.Max(1, Math.Min(_ticks, diff));
            }
        }
    }
}
