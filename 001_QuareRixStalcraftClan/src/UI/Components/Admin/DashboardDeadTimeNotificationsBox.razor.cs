/*
 * Renders an admin dashboard card for dead-time notification subscriptions. A DashboardBox
 * receives Loading unchanged, and its body is a vertical MudStack with total and unique-Discord
 * counts read from Summary. Below them sits a collapsible "Per-Region" table. The table has one
 * hand-written row each for RU, EU, NA and SEA, and each count comes from GetRegionCount, which
 * returns 0 when Summary, its per-region map or that region's entry is missing. The fragments read
 * Summary each time they run, so the parent updates the card by passing a new Summary.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.DeadTime;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin
{
    public class DashboardDeadTimeNotificationsBox : ComponentBase
    {
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Passed straight through to DashboardBox. Nothing in this component reacts to it, so any
        /// loading display is DashboardBox's concern.
        /// </summary>
        [Parameter]
        public bool Loading { get; set; } = false;
        /// <summary>
        /// EditorRequired only produces a tooling warning; TotalCount and UniqueDiscordsCount are
        /// read from Summary directly, so a parent must set it before rendering. A null
        /// CountsPerRegion inside it is tolerated by GetRegionCount.
        /// </summary>
        [Parameter, EditorRequired]
        public DeadTimeSubscriptionsSummary Summary { get; init; }

        /// <summary>
        /// Sequence numbers are fixed literals per call site and increase through the whole method.
        /// The diff relies on them staying stable between renders, so moving or renumbering calls
        /// causes frames to be rebuilt instead of updated.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DashboardBox>(0);
            builder.AddComponentParameter(1, "Loading", Loading);
            builder.AddAttribute(2, "TitleContent", (RenderFragment)(title =>
                title.AddMarkupContent(3, "\n        Dead Time Notifications\n    ")));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudStack>(5);
                content.AddComponentParameter(6, "Row", false);
                content.AddComponentParameter(7, "Spacing", 1);
                content.AddAttribute(8, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudStack>(9);
                    stack.AddComponentParameter(10, "Row", true);
                    stack.AddComponentParameter(11, "Spacing", 2);
                    stack.AddAttribute(12, "ChildContent", (RenderFragment)(row =>
                    {
                        row.OpenComponent<MudText>(13);
                        row.AddComponentParameter(14, "Typo", Typo.body1);
                        row.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, "Total: ")));
                        row.CloseComponent();
                        row.AddMarkupContent(17, "\n                ");
                        row.OpenComponent<MudText>(18);
                        row.AddComponentParameter(19, "Typo", Typo.body1);
                        // Both counts are rendered from Summary through AddContent, which uses
                        // their plain string form with no number formatting.
                        row.AddAttribute(20, "ChildContent", (RenderFragment)(text => text.AddContent(21, Summary.TotalCount)));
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
                        row.AddAttribute(29, "ChildContent", (RenderFragment)(text => text.AddContent(30, "Unique Discords: ")));
                        row.CloseComponent();
                        row.AddMarkupContent(31, "\n                ");
                        row.OpenComponent<MudText>(32);
                        row.AddComponentParameter(33, "Typo", Typo.body1);
                        row.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, Summary.UniqueDiscordsCount)));
                        row.CloseComponent();
                    }));
                    stack.CloseComponent();
                    stack.AddMarkupContent(36, "\n            ");

                    // The breakdown sits in a dense, square, flat (Elevation 0) panel group
                    // without gutters, and the "mx-0" class removes horizontal margin. This
                    // component keeps no expanded or collapsed state of its own.
                    stack.OpenComponent<MudExpansionPanels>(37);
                    stack.AddComponentParameter(38, "Dense", true);
                    stack.AddComponentParameter(39, "Gutters", false);
                    stack.AddComponentParameter(40, "Square", true);
                    stack.AddComponentParameter(41, "Elevation", 0);
                    stack.AddComponentParameter(42, "Class", "mx-0");
                    stack.AddAttribute(43, "ChildContent", (RenderFragment)(panels =>
                    {
                        panels.OpenComponent<MudExpansionPanel>(44);
                        panels.AddComponentParameter(45, "Dense", true);
                        panels.AddComponentParameter(46, "Gutters", false);
                        panels.AddComponentParameter(47, "Text", "Per-Region");
                        panels.AddAttribute(48, "ChildContent", (RenderFragment)(panel =>
                        {
                            panel.OpenComponent<MudSimpleTable>(49);
                            panel.AddComponentParameter(50, "Dense", true);
                            panel.AddComponentParameter(51, "Hover", true);
                            panel.AddComponentParameter(52, "Elevation", 0);
                            panel.AddComponentParameter(53, "Square", true);
                            panel.AddAttribute(54, "ChildContent", (RenderFragment)(table =>
                            {
                                // The header has no computed content, so it is emitted as one
                                // markup frame. The body uses OpenElement/CloseElement because
                                // each cell holds a value. Every OpenElement must be closed in
                                // reverse order, or the elements nest incorrectly.
                                table.AddMarkupContent(55, "<thead><tr><th>Region</th>\n                                    <th>Count</th></tr></thead>\n                            ");
                                table.OpenElement(56, "tbody");

                                // The rows are written out in display order, and their sequence
                                // numbers keep increasing through all four. A region not listed
                                // here is never shown, even if CountsPerRegion has an entry for
                                // it. A listed region with no entry shows 0.
                                table.OpenElement(57, "tr");
                                table.OpenElement(58, "td");
                                // GetDisplayName is called on an enum value, so it must be an
                                // extension method. The first cell shows that name and the second
                                // cell shows the region's count.
                                table.AddContent(59, StalcraftRegion.RU.GetDisplayName());
                                table.CloseElement();
                                table.AddMarkupContent(60, "\n                                    ");
                                table.OpenElement(61, "td");
                                table.AddContent(62, GetRegionCount(StalcraftRegion.RU));
                                table.CloseElement();
                                table.CloseElement();
                                table.AddMarkupContent(63, "\n                                ");

                                table.OpenElement(64, "tr");
                                table.OpenElement(65, "td");
                                table.AddContent(66, StalcraftRegion.EU.GetDisplayName());
                                table.CloseElement();
                                table.AddMarkupContent(67, "\n                                    ");
                                table.OpenElement(68, "td");
                                table.AddContent(69, GetRegionCount(StalcraftRegion.EU));
                                table.CloseElement();
                                table.CloseElement();
                                table.AddMarkupContent(70, "\n                                ");

                                table.OpenElement(71, "tr");
                                table.OpenElement(72, "td");
                                table.AddContent(73, StalcraftRegion.NA.GetDisplayName());
                                table.CloseElement();
                                table.AddMarkupContent(74, "\n                                    ");
                                table.OpenElement(75, "td");
                                table.AddContent(76, GetRegionCount(StalcraftRegion.NA));
                                table.CloseElement();
                                table.CloseElement();
                                table.AddMarkupContent(77, "\n                                ");

                                table.OpenElement(78, "tr");
                                table.OpenElement(79, "td");
                                table.AddContent(80, StalcraftRegion.SEA.GetDisplayName());
                                table.CloseElement();
                                table.AddMarkupContent(81, "\n                                    ");
                                table.OpenElement(82, "td");
                                table.AddContent(83, GetRegionCount(StalcraftRegion.SEA));
                                table.CloseElement();
                                table.CloseElement();

                                // Closes tbody. Each tr above was already closed right after its
                                // second td.
                                table.CloseElement();
                            }));
                            panel.CloseComponent();
                        }));
                        panels.CloseComponent();
                    }));
                    stack.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Looks up one region's count and returns 0 for every kind of gap. If Summary or
        /// CountsPerRegion is null, it returns 0 before any lookup. For a missing key, TryGetValue
        /// leaves the out variable at its default of 0, so the method does not need TryGetValue's
        /// bool result.
        /// </summary>
        private int GetRegionCount(StalcraftRegion region)
        {
            if (Summary?.CountsPerRegion == null)
                return 0;

            // Example: with CountsPerRegion = {RU: 5, EU: 2}, the table shows RU 5, EU 2, NA 0,
            // SEA 0.
            Summary.CountsPerRegion.TryGetValue(region, out int count);
            return count;
        }
    }
}
