/*
 * Renders an admin dashboard box that shows the result of the most recent clan import and lets the
 * user start a new one. BuildRenderTree wraps BuildContent in a DashboardBox. BuildContent shows
 * either a warning or the last-import details, then an Import Now button and, while an import
 * runs, an indeterminate progress bar. The details come from LastImport, which prefers a result
 * produced by a click here over the LastImportResult parameter. TriggerImportAsync and
 * ToggleProgress share the _inProgress flag, and that flag together with Loading decides whether
 * the button is enabled.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin
{
    public class DashboardClanImportBox : ComponentBase
    {
        /// <summary>
        /// Forwarded to DashboardBox, and when true it also disables the import button.
        /// </summary>
        [Parameter]
        public bool Loading { get; set; }

        /// <summary>
        /// Shown only until this component completes an import of its own; after that LastImport no
        /// longer reads it.
        /// </summary>
        [Parameter, EditorRequired]
        public global::QuareRix.StalcraftClan.Clans.ClanImportResultInfo LastImportResult { get; init; }

        [Inject]
        private global::QuareRix.StalcraftClan.Clans.IClansImporter Importer { get; set; }
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// The button is disabled while the parent reports loading or while an import started here
        /// is still pending.
        /// </summary>
        private bool CanImport => !Loading && !_inProgress;
        /// <summary>
        /// A locally completed import takes precedence. For example, if the parent passes result A
        /// and the user imports and gets B, then B is shown even when the parent re-renders with A
        /// again.
        /// </summary>
        private global::QuareRix.StalcraftClan.Clans.ClanImportResultInfo LastImport => _lastImport ?? LastImportResult;
        /// <summary>
        /// Stays null until PerformImportAsync returns a result; a failed import leaves the
        /// previous value in place.
        /// </summary>
        private global::QuareRix.StalcraftClan.Clans.ClanImportResultInfo _lastImport;

        private bool _inProgress;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are literal constants, because the Blazor diff expects each source
            // position to keep the same number across renders.
            builder.OpenComponent<DashboardBox>(0);
            builder.AddComponentParameter(1, "Loading", this.Loading);
            builder.AddAttribute(2, "TitleContent", (RenderFragment)(title => title.AddContent(0, "Clans Import")));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)this.BuildContent);
            builder.CloseComponent();
        }

        private void BuildContent(RenderTreeBuilder builder)
        {
            // The two branches use separate sequence numbers (0–2 and 3–6), so the diff treats a
            // switch between the warning and the details as a replacement rather than patching one
            // frame into the other.
            if (this.LastImport == null)
            {
                builder.OpenComponent<MudAlert>(0);
                builder.AddComponentParameter(1, "Severity", Severity.Warning);
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(alert => alert.AddContent(0, "No last import recorded.")));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MudStack>(3);
                builder.AddComponentParameter(4, "Row", false);
                builder.AddComponentParameter(5, "Spacing", 1);
                builder.AddAttribute(6, "ChildContent", (RenderFragment)this.BuildLastImportDetails);
                builder.CloseComponent();
            }

            builder.OpenComponent<MudButton>(7);
            builder.AddComponentParameter(8, "Variant", Variant.Filled);
            builder.AddComponentParameter(9, "Color", Color.Tertiary);
            builder.AddComponentParameter(10, "Disabled", !this.CanImport);
            builder.AddComponentParameter(11, "FullWidth", true);
            // The callback is created with this component as receiver, so Blazor re-renders the
            // component after the handler's synchronous part and again when it completes. That
            // first render is what shows the disabled button and the progress bar, since
            // ToggleProgress(true) does not call StateHasChanged itself.
            builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, this.TriggerImportAsync));
            builder.AddComponentParameter(13, "Class", "mt-1");
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Import Now")));
            builder.CloseComponent();

            // Depends only on _inProgress, not on Loading, so the bar appears just for imports
            // started from this component.
            if (this._inProgress)
            {
                builder.OpenComponent<MudProgressLinear>(15);
                builder.AddComponentParameter(16, "Indeterminate", true);
                builder.AddComponentParameter(17, "Color", Color.Tertiary);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Each BuildInfoRow call is wrapped in its own region because BuildInfoRow numbers its
        /// frames from zero every time. The regions give each call a separate sequence space, so
        /// the four rows do not collide in the diff.
        /// </summary>
        private void BuildLastImportDetails(RenderTreeBuilder builder)
        {
            builder.OpenRegion(0);
            // Only the ID value is given the click-select class.
            this.BuildInfoRow(builder, "ID: ", value => value.AddContent(0, this.LastImport.ID), "click-select");
            builder.CloseRegion();

            builder.OpenRegion(1);
            this.BuildInfoRow(builder, "Finished ", value =>
            {
                value.OpenComponent<InlineTimestamp>(0);
                value.AddComponentParameter(1, "Timestamp", this.LastImport.EndTimestamp);
                value.AddComponentParameter(2, "Format", TimestampFormat.RelativeHighPrecision);
                value.AddComponentParameter(3, "DisableHighlight", true);
                value.AddComponentParameter(4, "EnableTooltip", true);
                value.AddComponentParameter(5, "TooltipFormat", TimestampFormat.FullDateTime);
                value.CloseComponent();
            });
            builder.CloseRegion();

            builder.OpenRegion(2);
            this.BuildInfoRow(builder, "Duration: ", value =>
            {
                value.OpenComponent<InlineTimePeriod>(0);
                value.AddComponentParameter(1, "Period", this.LastImport.Duration);
                value.AddComponentParameter(2, "Format", TimePeriodFormat.LowPrecision);
                value.AddComponentParameter(3, "DisableHighlight", true);
                value.AddComponentParameter(4, "EnableTooltip", true);
                value.AddComponentParameter(5, "TooltipFormat", TimePeriodFormat.HighPrecision);
                value.CloseComponent();
            });
            builder.CloseRegion();

            builder.OpenRegion(3);
            // Shows only the overall success count; failures and per-region figures sit in the
            // collapsible table below.
            this.BuildInfoRow(builder, "Imported clans: ", value => value.AddContent(0, this.LastImport.TotalImportedCount.SuccessCount));
            builder.CloseRegion();

            builder.OpenComponent<MudExpansionPanels>(4);
            builder.AddComponentParameter(5, "Dense", true);
            builder.AddComponentParameter(6, "Gutters", false);
            builder.AddComponentParameter(7, "Square", true);
            builder.AddComponentParameter(8, "Elevation", 0);
            builder.AddComponentParameter(9, "Class", "mx-0");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(panels =>
            {
                panels.OpenComponent<MudExpansionPanel>(0);
                panels.AddComponentParameter(1, "Dense", true);
                panels.AddComponentParameter(2, "Gutters", false);
                panels.AddComponentParameter(3, "Text", "Details");
                panels.AddAttribute(4, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.OpenComponent<MudSimpleTable>(0);
                    panel.AddComponentParameter(1, "Dense", true);
                    panel.AddComponentParameter(2, "Hover", true);
                    panel.AddComponentParameter(3, "Elevation", 0);
                    panel.AddComponentParameter(4, "Square", true);
                    panel.AddAttribute(5, "ChildContent", (RenderFragment)this.BuildDetailsTable);
                    panel.CloseComponent();
                }));
                panels.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out label and value side by side as two body1 texts. The value is a render
        /// fragment, so callers can pass plain content or a nested component such as a timestamp.
        /// </summary>
        private void BuildInfoRow(RenderTreeBuilder builder, string label, RenderFragment value, string valueClass = null)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Row", true);
            builder.AddComponentParameter(2, "Spacing", 2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MudText>(0);
                row.AddComponentParameter(1, "Typo", Typo.body1);
                row.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, label)));
                row.CloseComponent();

                row.OpenComponent<MudText>(3);
                row.AddComponentParameter(4, "Typo", Typo.body1);
                // Class is added only when supplied, so rows without valueClass pass no Class
                // parameter at all.
                if (valueClass != null)
                    row.AddComponentParameter(5, "Class", valueClass);
                row.AddAttribute(6, "ChildContent", value);
                row.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Fills the simple table with one row per region (EU, NA, SEA, RU), then a Total row from
        /// TotalImportedCount, then a Deleted row. Each count row sits in its own region because
        /// BuildCountRow restarts its sequence numbers at zero.
        /// </summary>
        private void BuildDetailsTable(RenderTreeBuilder builder)
        {
            // The header is static markup inserted as a single frame and defines the four columns
            // that each count row fills.
            builder.AddMarkupContent(0, "<thead><tr><th>Region</th><th>Successes</th><th>Failures</th><th>Total</th></tr></thead>");
            builder.OpenElement(1, "tbody");

            builder.OpenRegion(2);
            BuildCountRow(builder, StalcraftRegion.EU.GetDisplayName(), this.LastImport.EuCount.SuccessCount, this.LastImport.EuCount.FailureCount, this.LastImport.EuCount.TotalCount);
            builder.CloseRegion();

            builder.OpenRegion(3);
            BuildCountRow(builder, StalcraftRegion.NA.GetDisplayName(), this.LastImport.NaCount.SuccessCount, this.LastImport.NaCount.FailureCount, this.LastImport.NaCount.TotalCount);
            builder.CloseRegion();

            builder.OpenRegion(4);
            BuildCountRow(builder, StalcraftRegion.SEA.GetDisplayName(), this.LastImport.SeaCount.SuccessCount, this.LastImport.SeaCount.FailureCount, this.LastImport.SeaCount.TotalCount);
            builder.CloseRegion();

            builder.OpenRegion(5);
            BuildCountRow(builder, StalcraftRegion.RU.GetDisplayName(), this.LastImport.RuCount.SuccessCount, this.LastImport.RuCount.FailureCount, this.LastImport.RuCount.TotalCount);
            builder.CloseRegion();

            builder.OpenRegion(6);
            BuildCountRow(builder, "Total", this.LastImport.TotalImportedCount.SuccessCount, this.LastImport.TotalImportedCount.FailureCount, this.LastImport.TotalImportedCount.TotalCount);
            builder.CloseRegion();

            // The Deleted row holds a label and one cell that spans the three count columns with a
            // single total.
            builder.OpenElement(7, "tr");
            builder.AddMarkupContent(8, "<td>Deleted</td>");
            builder.OpenElement(9, "td");
            builder.AddAttribute(10, "colspan", "3");
            builder.AddContent(11, this.LastImport.TotalDeletedCount);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Counts are passed as object and written with AddContent, which renders them as text.
        /// Each row always has four cells, matching the header columns.
        /// </summary>
        private static void BuildCountRow(RenderTreeBuilder builder, string label, object successCount, object failureCount, object totalCount)
        {
            builder.OpenElement(0, "tr");
            builder.OpenElement(1, "td");
            builder.AddContent(2, label);
            builder.CloseElement();
            builder.OpenElement(3, "td");
            builder.AddContent(4, successCount);
            builder.CloseElement();
            builder.OpenElement(5, "td");
            builder.AddContent(6, failureCount);
            builder.CloseElement();
            builder.OpenElement(7, "td");
            builder.AddContent(8, totalCount);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Sets the busy flag, awaits the importer and stores its result so that LastImport shows
        /// it. The finally block clears the flag and re-renders even when PerformImportAsync
        /// throws. In that case _lastImport keeps its earlier value and the exception still
        /// propagates to the event handler.
        /// </summary>
        private async Task TriggerImportAsync()
        {
            try
            {
                this.ToggleProgress(true);
                this._lastImport = await Importer.PerformImportAsync();
            }
            finally
            {
                this.ToggleProgress(false);
            }
        }

        /// <summary>
        /// Only clearing the flag requests a render explicitly. Setting it relies on the render
        /// that the event callback triggers automatically.
        /// </summary>
        private void ToggleProgress(bool progress)
        {
            this._inProgress = progress;
            if (!progress)
                this.StateHasChanged();
        }
    }
}
