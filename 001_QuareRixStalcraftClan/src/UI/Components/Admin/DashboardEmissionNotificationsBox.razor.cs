/*
 * Renders an admin dashboard card showing emission-notification subscription totals from the
 * Summary parameter, plus a collapsible per-region table. BuildRenderTree wraps everything in a
 * DashboardBox and passes Loading straight through. Inside, it stacks two label/value rows built
 * by RenderRow and places RenderRegionsTable inside a single expansion panel. The table walks the
 * fixed _regions list and asks GetRegionCount for each count. Rows therefore appear in that order
 * whether or not the summary holds data for them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin
{
    public class DashboardEmissionNotificationsBox : ComponentBase
    {
        /// <summary>
        /// Sets both which regions get a table row and the order they appear in. A region present
        /// in CountsPerRegion but absent here is not shown, and a region listed here but missing
        /// from that map shows 0.
        /// </summary>
        private static readonly StalcraftRegion[] _regions = { StalcraftRegion.RU, StalcraftRegion.EU, StalcraftRegion.NA, StalcraftRegion.SEA };

        [Parameter]
        public bool Loading { get; set; }

        [Parameter, EditorRequired]
        public EmissionSubscriptionsSummary Summary { get; init; }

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
            builder.OpenComponent<DashboardBox>(0);
            builder.AddComponentParameter(1, "Loading", Loading);
            // Fragments are cast to RenderFragment because AddComponentParameter takes an object.
            // The lambdas run when the child component renders them, so Summary is read at that
            // time, not when this tree is built.
            builder.AddComponentParameter(2, "TitleContent", (RenderFragment)(title => title.AddContent(0, "Emission Notifications")));
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudStack>(0);
                content.AddComponentParameter(1, "Row", false);
                content.AddComponentParameter(2, "Spacing", 1);
                content.AddComponentParameter(3, "ChildContent", (RenderFragment)(stack =>
                {
                    // RenderRow wraps its output in a region opened at this sequence, so its inner
                    // numbering is isolated. These two rows take sequences 0 and 1, and the
                    // following siblings continue at 2.
                    RenderRow(stack, 0, "Total: ", value => value.AddContent(0, Summary.TotalCount));
                    RenderRow(stack, 1, "Unique Discords: ", value => value.AddContent(0, Summary.UniqueDiscordsCount));

                    stack.OpenComponent<MudExpansionPanels>(2);
                    stack.AddComponentParameter(3, "Dense", true);
                    stack.AddComponentParameter(4, "Gutters", false);
                    stack.AddComponentParameter(5, "Square", true);
                    stack.AddComponentParameter(6, "Elevation", 0);
                    stack.AddComponentParameter(7, "Class", "mx-0");
                    stack.AddComponentParameter(8, "ChildContent", (RenderFragment)(panels =>
                    {
                        panels.OpenComponent<MudExpansionPanel>(0);
                        panels.AddComponentParameter(1, "Dense", true);
                        panels.AddComponentParameter(2, "Gutters", false);
                        panels.AddComponentParameter(3, "Text", "Per-Region");
                        // The method group becomes the panel body and is invoked whenever the
                        // panel renders its content.
                        panels.AddComponentParameter(4, "ChildContent", (RenderFragment)RenderRegionsTable);
                        panels.CloseComponent();
                    }));
                    stack.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderRegionsTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSimpleTable>(0);
            builder.AddComponentParameter(1, "Dense", true);
            builder.AddComponentParameter(2, "Hover", true);
            builder.AddComponentParameter(3, "Elevation", 0);
            builder.AddComponentParameter(4, "Square", true);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(table =>
            {
                // The header is a fixed markup string because it never depends on data.
                table.AddMarkupContent(0, "<thead><tr><th>Region</th><th>Count</th></tr></thead>");
                table.OpenElement(1, "tbody");
                // Each row reuses sequence numbers 2 to 6, as loop bodies do in Blazor. With no
                // @key set, rows are matched by position, which stays consistent because _regions
                // never changes.
                foreach (StalcraftRegion region in _regions)
                {
                    table.OpenElement(2, "tr");
                    table.OpenElement(3, "td");
                    table.AddContent(4, region.GetDisplayName());
                    table.CloseElement();
                    table.OpenElement(5, "td");
                    table.AddContent(6, GetRegionCount(region));
                    table.CloseElement();
                    table.CloseElement();
                }
                table.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a horizontal label/value pair: the label is plain text and the value is any
        /// fragment the caller supplies. Opening a region at the caller's sequence gives the inner
        /// frames their own numbering, so every call can use the same 0 to 5 without clashing with
        /// sibling frames.
        /// </summary>
        private static void RenderRow(RenderTreeBuilder builder, int sequence, string label, RenderFragment value)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Row", true);
            builder.AddComponentParameter(2, "Spacing", 2);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MudText>(0);
                row.AddComponentParameter(1, "Typo", Typo.body1);
                row.AddComponentParameter(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, label)));
                row.CloseComponent();
                row.OpenComponent<MudText>(3);
                row.AddComponentParameter(4, "Typo", Typo.body1);
                row.AddComponentParameter(5, "ChildContent", value);
                row.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Returns 0 when the summary or its per-region map is null. It also returns 0 when the
        /// region has no entry, because TryGetValue leaves count at its default of 0 on a miss,
        /// which is why the bool result is ignored. For example, a map holding only EU yields 0 for
        /// RU, NA and SEA.
        /// </summary>
        private int GetRegionCount(StalcraftRegion region)
        {
            if (Summary?.CountsPerRegion == null)
                return 0;
            Summary.CountsPerRegion.TryGetValue(region, out int count);
            return count;
        }
    }
}
