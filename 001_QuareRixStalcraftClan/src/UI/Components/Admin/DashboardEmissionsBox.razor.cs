/*
 * Renders an admin dashboard card summarising stored emission records. It shows the stored count,
 * an estimated storage size, the oldest and latest emission with their regions, and a link to the
 * full emissions page. BuildRenderTree passes Loading through to DashboardBox and builds each
 * label/value line with RenderRow, feeding it fragments that read Summary only when they render.
 * RenderEmissionStart formats a timestamp through InlineTimestamp, and GetEstimatedDatabaseSize
 * turns the stored count into a readable byte figure.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin
{
    public class DashboardEmissionsBox : ComponentBase
    {
        [Parameter]
        public bool Loading { get; set; }

        [Parameter, EditorRequired]
        public EmissionsSummary Summary { get; init; }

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
            builder.AddComponentParameter(2, "TitleContent", (RenderFragment)(title => title.AddContent(0, "Emission Tracking")));
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudStack>(0);
                content.AddComponentParameter(1, "Row", false);
                content.AddComponentParameter(2, "Spacing", 1);
                content.AddComponentParameter(3, "ChildContent", (RenderFragment)(stack =>
                {
                    // Each value fragment is a lambda, so Summary fields are read when MudText
                    // renders it, which picks up the current parameter value.
                    RenderRow(stack, 0, "Stored Count: ", value => value.AddContent(0, Summary.StoredEmissionsCount));
                    RenderRow(stack, 1, "Est Size: ", value => value.AddContent(0, GetEstimatedDatabaseSize()));
                    // Dates show as relative text with the full date in a tooltip, and the region
                    // follows in parentheses.
                    RenderRow(stack, 2, "Oldest Emission: ", value => RenderEmissionStart(value, Summary.OldestEmission.StartTimestamp, Summary.OldestEmission.Region));
                    RenderRow(stack, 3, "Latest Emission: ", value => RenderEmissionStart(value, Summary.LatestEmission.StartTimestamp, Summary.LatestEmission.Region));

                    // Sequences continue at 4 because the four RenderRow regions occupy 0 to 3 at
                    // this level.
                    stack.OpenComponent<MudButton>(4);
                    stack.AddComponentParameter(5, "Href", "/admin/emissions");
                    stack.AddComponentParameter(6, "Variant", Variant.Text);
                    stack.AddComponentParameter(7, "Color", Color.Primary);
                    stack.AddComponentParameter(8, "FullWidth", true);
                    stack.AddComponentParameter(9, "Class", "mt-1");
                    stack.AddComponentParameter(10, "ChildContent", (RenderFragment)(button => button.AddContent(0, "View All")));
                    stack.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses the same pair layout as the notifications card: label text beside a caller-supplied
        /// value fragment. It is wrapped in a region so inner sequence numbers 0 to 5 do not
        /// collide across calls.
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
        /// Emits two sibling frames into the caller's builder: the timestamp component, then a
        /// plain text suffix at sequence 6. The region text therefore sits beside the timestamp,
        /// outside the component and its tooltip.
        /// </summary>
        private static void RenderEmissionStart(RenderTreeBuilder builder, DateTime timestamp, StalcraftRegion region)
        {
            builder.OpenComponent<InlineTimestamp>(0);
            builder.AddComponentParameter(1, "Timestamp", timestamp);
            builder.AddComponentParameter(2, "Format", TimestampFormat.RelativeMediumPrecision);
            builder.AddComponentParameter(3, "DisableHighlight", true);
            builder.AddComponentParameter(4, "EnableTooltip", true);
            builder.AddComponentParameter(5, "TooltipFormat", TimestampFormat.FullDateTime);
            builder.CloseComponent();
            builder.AddContent(6, $" ({region.GetDisplayName()})");
        }

        /// <summary>
        /// Estimates storage as the stored count times a fixed 89 bytes, then divides by 1024 until
        /// the value drops below 1024 or reaches MB. A null Summary counts as 0 and gives "0 B".
        /// Example: 100 rows give 8900 B, which is 8.69 kB and prints as "8.7 kB". 20000 rows give
        /// 1780000 B, then 1738.28 kB, then 1.6975 MB, which prints as "1.7 MB".
        /// </summary>
        private string GetEstimatedDatabaseSize()
        {
            double size = (Summary?.StoredEmissionsCount ?? 0) * 89; // ~89 bytes per row
            // Byte values are whole multiples of 89 here, so no number format is needed.
            if (size < 1024)
                return $"{size} B";
            size = size / 1024;
            // The format 0.# keeps at most one decimal and drops a trailing zero, so 2.0 prints as
            // "2".
            if (size < 1024)
                return $"{size:0.#} kB";
            size = size / 1024;
            // MB is the top unit, so larger sizes stay in MB; for example, 2048 MB is not
            // converted to GB.
            return $"{size:0.#} MB";
        }
    }
}
