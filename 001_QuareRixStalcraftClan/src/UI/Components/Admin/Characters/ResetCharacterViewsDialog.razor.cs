/*
 * Confirmation dialog shown before resetting a character's view count and last-view timestamp.
 * Callers build its DialogParameters with BuildParameters and open it through MudBlazor's dialog
 * system, which cascades the MudDialogInstance to it. The dialog shows the character's region and
 * name in bold, its current view count, and its last view as a relative time with a long-date
 * tooltip. It changes nothing itself: "Reset!" closes it with DialogResult.Ok(true), and Cancel
 * cancels it, leaving the caller to act on the result.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.InfoFields;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Characters
{
    public class ResetCharacterViewsDialog : ComponentBase
    {
        /// <summary>
        /// Inline SVG markup passed to MudIcon as the Icon value in the title.
        /// </summary>
        private const string ResetViewsIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><polygon points=\"15,2 11.5,2 10.5,1 5.5,1 4.5,2 1,2 1,4 15,4\"/><path d=\"M16,9c-0.7,0-1.37,0.1-2,0.29V5H2v12c0,1.1,0.9,2,2,2h5.68c1.12,2.36,3.53,4,6.32,4c3.87,0,7-3.13,7-7 C23,12.13,19.87,9,16,9z M16,21c-2.76,0-5-2.24-5-5s2.24-5,5-5s5,2.24,5,5S18.76,21,16,21z\"/><polygon points=\"16.5,12 15,12 15,17 18.6,19.1 19.4,17.9 16.5,16.2\"/></g></g>";

        /// <summary>
        /// Cascaded by the hosting MudDialog. Confirm and Cancel dereference it, so rendering this
        /// outside a dialog makes both buttons throw.
        /// </summary>
        [CascadingParameter]
        private MudDialogInstance Instance { get; set; }
        /// <summary>
        /// Read during rendering for Region and Name, so it must be non-null whenever the dialog
        /// renders.
        /// </summary>
        [Parameter, EditorRequired]
        public ICharacterReference Character { get; set; }
        /// <summary>
        /// Shown as a raw number. It defaults to 0 when the parameter is not supplied.
        /// </summary>
        [Parameter]
        public long CurrentViews { get; set; }
        /// <summary>
        /// Defaults to DateTime.MinValue when omitted, and is shown relative to now.
        /// </summary>
        [Parameter]
        public DateTime LastViewTimestamp { get; set; }

        /// <summary>
        /// Keys come from nameof, so renaming a property keeps these dictionary keys in step with
        /// the parameter names MudBlazor matches against.
        /// </summary>
        public static DialogParameters BuildParameters(ICharacterReference character, long currentViews, DateTime lastViewTimestamp) => new DialogParameters()
        {
            [nameof(Character)] = character,
            [nameof(CurrentViews)] = currentViews,
            [nameof(LastViewTimestamp)] = lastViewTimestamp
        };

        /// <summary>
        /// Ok(true) gives the caller a non-canceled result whose data is true; that is its signal
        /// to perform the reset.
        /// </summary>
        private void Confirm() => this.Instance.Close(DialogResult.Ok(true));
        /// <summary>
        /// Produces a canceled result, which is also what closing the dialog by other means yields.
        /// </summary>
        private void Cancel() => this.Instance.Cancel();

        /// <summary>
        /// Fixed sequence numbers per source position let Blazor diff frames across renders; each
        /// one must stay unique.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "TitleContent", (RenderFragment)(title =>
            {
                title.OpenComponent<MudText>(2);
                title.AddComponentParameter(3, "Typo", Typo.h5);
                title.AddAttribute(4, "ChildContent", (RenderFragment)(titleText =>
                {
                    titleText.OpenComponent<MudIcon>(5);
                    titleText.AddComponentParameter(6, "Icon", ResetViewsIcon);
                    titleText.AddComponentParameter(7, "Class", "mr-3 mb-n1");
                    titleText.CloseComponent();
                    titleText.AddMarkupContent(8, "\n            Reset Character's views?\n        ");
                }));
                title.CloseComponent();
            }));
            builder.AddAttribute(9, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(10);
                content.AddComponentParameter(11, "Typo", Typo.body1);
                content.AddAttribute(12, "ChildContent", (RenderFragment)(question =>
                {
                    question.AddMarkupContent(13, "\n            Are you sure you want to reset view counts and timestamps for ");
                    question.OpenElement(14, "b");
                    // The region is shown through its display-name extension instead of the raw
                    // enum value.
                    question.AddContent(15, StalcraftRegionExtensions.GetDisplayName(this.Character.Region));
                    question.CloseElement();
                    question.AddContent(16, " character ");
                    question.OpenElement(17, "b");
                    question.AddContent(18, this.Character.Name);
                    question.CloseElement();
                    // Inserted as markup, not text, so this literal must stay free of unescaped
                    // HTML.
                    question.AddMarkupContent(19, "? This cannot be undone.\n        ");
                }));
                content.CloseComponent();
                content.AddMarkupContent(20, "\n        ");

                content.OpenComponent<InfoFieldLine>(21);
                content.AddComponentParameter(22, "Label", "Current Views: ");
                content.AddAttribute(23, "ChildContent", (RenderFragment)(views =>
                {
                    views.AddContent(24, this.CurrentViews);
                }));
                content.CloseComponent();
                content.AddMarkupContent(25, "\n        ");

                content.OpenComponent<InfoFieldLine>(26);
                content.AddComponentParameter(27, "Label", "Last View: ");
                content.AddAttribute(28, "ChildContent", (RenderFragment)(lastView =>
                {
                    // Relative format in the line itself, with the full long date-time available
                    // on hover through the tooltip.
                    lastView.OpenComponent<InlineTimestamp>(29);
                    lastView.AddComponentParameter(30, "Timestamp", this.LastViewTimestamp);
                    lastView.AddComponentParameter(31, "Format", TimestampFormat.RelativeMediumPrecision);
                    lastView.AddComponentParameter(32, "DisableHighlight", true);
                    lastView.AddComponentParameter(33, "DisablePadding", true);
                    lastView.AddComponentParameter(34, "EnableTooltip", true);
                    lastView.AddComponentParameter(35, "TooltipFormat", TimestampFormat.LongDateTime);
                    lastView.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.AddAttribute(36, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButton>(37);
                actions.AddComponentParameter(38, "Color", Color.Primary);
                // Creating the callback with this as receiver makes the dialog re-render after the
                // handler runs.
                actions.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, this.Cancel));
                actions.AddComponentParameter(40, "Variant", Variant.Text);
                actions.AddAttribute(41, "ChildContent", (RenderFragment)(cancelText => cancelText.AddContent(42, "Cancel")));
                actions.CloseComponent();
                actions.AddMarkupContent(43, "\n        ");

                actions.OpenComponent<MudButton>(44);
                // Error color and the Filled variant set the destructive action apart from the
                // text-only Cancel button.
                actions.AddComponentParameter(45, "Color", Color.Error);
                actions.AddComponentParameter(46, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, this.Confirm));
                actions.AddComponentParameter(47, "Variant", Variant.Filled);
                actions.AddAttribute(48, "ChildContent", (RenderFragment)(confirmText => confirmText.AddContent(49, "Reset!")));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #region Services

        [Inject]
        private global::QuareRix.StalcraftClan.Security.IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private UI.Utilities.ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private global::QuareRix.StalcraftClan.Security.ITypedAuthorizationService AuthService { get; set; }

        #endregion
    }
}
