/*
 * Renders an admin dashboard card that summarizes stored clan data. It wraps a DashboardBox,
 * passes Loading to it unchanged, and fills its body with a vertical MudStack of label/value rows
 * read from Summary. Three rows are always built: stored count, snapshots count, and a storage
 * size estimated by GetEstimatedDatabaseSize. A fourth row with the oldest timestamp is added only
 * when Summary.OldestTimestamp has a value. The render fragments are lambdas that read Summary
 * each time they run, so a new Summary from the parent shows up on the next render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;

namespace QuareRix.StalcraftClan.UI.Components.Admin
{
    public class DashboardClansStatisticsBox : ComponentBase
    {
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private UI.Utilities.ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        [Parameter]
        public bool Loading { get; set; } = false;
        /// <summary>
        /// EditorRequired only makes tooling warn when a parent omits it and enforces nothing at
        /// runtime. The render code reads Summary's members directly, so a parent must set it
        /// before the first render.
        /// </summary>
        [Parameter, EditorRequired]
        public ClansStatisticsSummary Summary { get; init; }

        /// <summary>
        /// Builds the tree by hand, with a fixed literal sequence number at every call site. The
        /// renderer's diff matches frames between renders by these numbers, so they must stay
        /// constant and increasing among siblings. Renumbering or reordering calls makes the diff
        /// treat content as replaced rather than updated.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DashboardBox>(0);
            builder.AddComponentParameter(1, "Loading", Loading);
            // The title never changes, so it is emitted as a single static markup frame,
            // whitespace included.
            builder.AddAttribute(2, "TitleContent", (RenderFragment)(title =>
                title.AddMarkupContent(3, "\n        Clans Stats\n    ")));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudStack>(5);
                content.AddComponentParameter(6, "Row", false);
                content.AddComponentParameter(7, "Spacing", 1);
                // Rows are built in a fixed order. Each row is a horizontal MudStack with a label
                // MudText and a value MudText, separated by a whitespace markup frame.
                content.AddAttribute(8, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudStack>(9);
                    stack.AddComponentParameter(10, "Row", true);
                    stack.AddComponentParameter(11, "Spacing", 2);
                    stack.AddAttribute(12, "ChildContent", (RenderFragment)(row =>
                    {
                        row.OpenComponent<MudText>(13);
                        row.AddComponentParameter(14, "Typo", Typo.body1);
                        row.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, "Stored Count: ")));
                        row.CloseComponent();
                        row.AddMarkupContent(17, "\n                ");
                        row.OpenComponent<MudText>(18);
                        row.AddComponentParameter(19, "Typo", Typo.body1);
                        // AddContent renders the count's string form. The same StoredCount is the
                        // only input to the size estimate two rows below.
                        row.AddAttribute(20, "ChildContent", (RenderFragment)(text => text.AddContent(21, Summary.StoredCount)));
                        row.CloseComponent();
                    }));
                    stack.CloseComponent();
                    stack.AddMarkupContent(22, "\n            ");

                    stack.OpenComponent<MudStack>(23);
                    stack.AddComponentParameter(24, "Row", true);
                    stack.AddComponentParameter(25, "Spacing", 2);
                    stack.AddAttribute(26, "ChildContent", (RenderFragment)(row =>
                    {
                        row.OpenComponent<MudText>(27);
                        row.AddComponentParameter(28, "Typo", Typo.body1);
                        row.AddAttribute(29, "ChildContent", (RenderFragment)(text => text.AddContent(30, "Per Region/Faction: ")));
                        row.CloseComponent();
                        row.AddMarkupContent(31, "\n                ");
                        row.OpenComponent<MudText>(32);
                        row.AddComponentParameter(33, "Typo", Typo.body1);
                        row.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, Summary.SnapshotsCount)));
                        row.CloseComponent();
                    }));
                    stack.CloseComponent();
                    stack.AddMarkupContent(36, "\n            ");

                    stack.OpenComponent<MudStack>(37);
                    stack.AddComponentParameter(38, "Row", true);
                    stack.AddComponentParameter(39, "Spacing", 2);
                    stack.AddAttribute(40, "ChildContent", (RenderFragment)(row =>
                    {
                        row.OpenComponent<MudText>(41);
                        row.AddComponentParameter(42, "Typo", Typo.body1);
                        row.AddAttribute(43, "ChildContent", (RenderFragment)(text => text.AddContent(44, "Est Size: ")));
                        row.CloseComponent();
                        row.AddMarkupContent(45, "\n                ");
                        row.OpenComponent<MudText>(46);
                        row.AddComponentParameter(47, "Typo", Typo.body1);
                        // The estimate is recomputed from the current StoredCount every time this
                        // fragment renders; nothing caches it.
                        row.AddAttribute(48, "ChildContent", (RenderFragment)(text => text.AddContent(49, GetEstimatedDatabaseSize())));
                        row.CloseComponent();
                    }));
                    stack.CloseComponent();

                    // When OldestTimestamp is null, the frames numbered 50–67 are simply not
                    // emitted. Because those numbers are fixed, the diff can add or drop just this
                    // row when the value appears or disappears.
                    if (Summary.OldestTimestamp.HasValue)
                    {
                        stack.OpenComponent<MudStack>(50);
                        stack.AddComponentParameter(51, "Row", true);
                        stack.AddComponentParameter(52, "Spacing", 2);
                        stack.AddAttribute(53, "ChildContent", (RenderFragment)(row =>
                        {
                            row.OpenComponent<MudText>(54);
                            row.AddComponentParameter(55, "Typo", Typo.body1);
                            row.AddAttribute(56, "ChildContent", (RenderFragment)(text => text.AddContent(57, "Oldest: ")));
                            row.CloseComponent();
                            row.AddMarkupContent(58, "\n                    ");
                            row.OpenComponent<MudText>(59);
                            row.AddComponentParameter(60, "Typo", Typo.body1);
                            row.AddAttribute(61, "ChildContent", (RenderFragment)(text =>
                            {
                                text.OpenComponent<InlineTimestamp>(62);
                                // Reading .Value relies on the HasValue check above. The timestamp
                                // is passed with a relative medium-precision format, a long
                                // date-time tooltip format and highlighting turned off.
                                text.AddComponentParameter(63, "Timestamp", Summary.OldestTimestamp.Value);
                                text.AddComponentParameter(64, "Format", TimestampFormat.RelativeMediumPrecision);
                                text.AddComponentParameter(65, "DisableHighlight", true);
                                text.AddComponentParameter(66, "EnableTooltip", true);
                                text.AddComponentParameter(67, "TooltipFormat", TimestampFormat.LongDateTime);
                                text.CloseComponent();
                            }));
                            row.CloseComponent();
                        }));
                        stack.CloseComponent();
                    }
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Assumes a flat 272 bytes per stored record, then divides by 1024 to pick a unit: whole
        /// bytes below 1024, kB below 1024 kB, otherwise MB, using the "0.#" format. A null Summary
        /// counts as 0 and yields "0 B". Example: 100 records → 27200 B → 26.5625 → "26.6 kB";
        /// 10000 records → 2720000 B → 2656.25 kB → 2.59 MB → "2.6 MB".
        /// </summary>
        private string GetEstimatedDatabaseSize()
        {
            double estimatedBytes = (Summary?.StoredCount ?? 0) * 272; // rough estimation for size

            // No format string is used here. An integer count times 272 is a whole number, so it
            // prints without decimals, e.g. 3 records → 816 → "816 B".
            if (estimatedBytes < 1024)
                return $"{estimatedBytes} B";

            estimatedBytes /= 1024;
            if (estimatedBytes < 1024)
                return $"{estimatedBytes:0.#} kB";

            estimatedBytes /= 1024;
            // MB is the largest unit, so bigger estimates stay in MB, e.g. 1536.0 → "1536 MB".
            return $"{estimatedBytes:0.#} MB";
        }
    }
}
