/*
 * Shows a MudBlazor confirmation dialog for a clan restriction before it is added. A caller builds
 * the parameter set with BuildParameters and opens the dialog. BuildRenderTree then puts together
 * a MudDialog from three render fragments: a title, a body that reads the region, faction, clan
 * name and the Ban request's type, duration and reason, and the action buttons. The buttons only
 * settle the cascaded dialog instance. Confirming closes it with an Ok result carrying true, and
 * cancelling cancels it, so acting on the request is left to whoever awaits the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.InfoFields;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Settings
{
    /// <summary>
    /// The UI is written directly against RenderTreeBuilder, and each call's integer is a Blazor
    /// sequence number used to diff renders. These numbers run 0 to 94 across all fragments without
    /// repeats, and each one must stay fixed for its call site.
    /// </summary>
    public class BanClanDialog : ComponentBase
    {
        /// <summary>
        /// Raw SVG markup, handed unchanged to the title's MudIcon as its Icon value.
        /// </summary>
        private const string ShieldRemoveIcon = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>shield-remove</title><path d=\"M19.43,19L21.5,21.11L20.12,22.5L18.03,20.41L15.91,22.53L14.5,21.11L16.61,19L14.5,16.86L15.88,15.47L18,17.59L20.12,15.47L21.55,16.9L19.43,19M12,1L21,5V11C21,11.9 20.9,12.78 20.71,13.65C19.9,13.23 19,13 18,13A6,6 0 0,0 12,19C12,20.36 12.45,21.62 13.22,22.62L12,23C6.84,21.74 3,16.55 3,11V5L12,1Z\" /></svg>";

        /// <summary>
        /// Set by MudBlazor's dialog host when the component is shown as a dialog. Confirm and
        /// Cancel dereference it, so the buttons only work inside that host.
        /// </summary>
        [CascadingParameter] private MudDialogInstance Instance { get; set; }

        /// <summary>
        /// EditorRequired only raises tooling warnings and does no runtime check. A null Ban, for
        /// example, throws a NullReferenceException as soon as the body reads Ban.Type.
        /// </summary>
        [Parameter, EditorRequired] public StalcraftRegion Region { get; set; }
        [Parameter, EditorRequired] public string Name { get; set; }
        [Parameter, EditorRequired] public StalcraftFaction Faction { get; set; }
        [Parameter, EditorRequired] public AddClanBanRequest Ban { get; set; }

        [Inject] private IUserContext UserContext { get; set; }
        [Inject] private IRenderLocation RenderLocation { get; set; }
        [Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject] private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Each key is matched to a parameter property by name, so the four strings must equal
        /// Region, Name, Faction and Ban exactly. Renaming one of those properties means renaming
        /// its key here too.
        /// </summary>
        public static DialogParameters BuildParameters(StalcraftRegion region, string name, StalcraftFaction faction, AddClanBanRequest ban)
        {
            return new DialogParameters()
            {
                ["Region"] = region,
                ["Name"] = name,
                ["Faction"] = faction,
                ["Ban"] = ban
            };
        }

        /// <summary>
        /// The true payload goes back to the caller through the dialog result. The dialog sets no
        /// other state.
        /// </summary>
        private void Confirm()
        {
            this.Instance.Close(DialogResult.Ok(true));
        }

        /// <summary>
        /// Produces a cancelled result, which lets the caller tell this case apart from the Ok
        /// result of Confirm.
        /// </summary>
        private void Cancel()
        {
            this.Instance.Cancel();
        }

        /// <summary>
        /// The attribute names are MudDialog's three fragment parameters. Their sequence numbers 1,
        /// 9 and 81 sit just before the number ranges each fragment uses (2–8, 10–80, 82–94).
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "TitleContent", (RenderFragment)this.RenderTitle);
            builder.AddAttribute(9, "DialogContent", (RenderFragment)this.RenderContent);
            builder.AddAttribute(81, "DialogActions", (RenderFragment)this.RenderActions);
            builder.CloseComponent();
        }

        /// <summary>
        /// The icon comes before the text. The mr-3 class spaces it from the text, and the negative
        /// bottom margin mb-n1 pulls it down toward the text baseline.
        /// </summary>
        private void RenderTitle(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(2);
            builder.AddComponentParameter(3, "Typo", Typo.h5);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenComponent<MudIcon>(5);
                title.AddComponentParameter(6, "Icon", ShieldRemoveIcon);
                title.AddComponentParameter(7, "Class", "mr-3 mb-n1");
                title.CloseComponent();
                title.AddMarkupContent(8, "\n            Add clan restriction?\n        ");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The output is a one-line question naming the target, then a stacked list of the
        /// request's details under a divider.
        /// </summary>
        private void RenderContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudElement>(10);
            // flex-nowrap keeps the question on a single row instead of letting the flex items
            // wrap.
            builder.AddComponentParameter(11, "Class", "d-flex flex-row flex-nowrap gap-1");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(element =>
            {
                element.OpenComponent<MudText>(13);
                element.AddComponentParameter(14, "Typo", Typo.body1);
                element.AddAttribute(15, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddMarkupContent(16, "\n                Are you sure you want to add restriction to ");
                    text.OpenElement(17, "b");
                    // The region goes through the GetDisplayName extension, so the bold text is
                    // its display form rather than the raw enum name.
                    text.AddContent(18, this.Region.GetDisplayName());
                    text.CloseElement();
                    text.AddMarkupContent(19, " clan\n                ");
                    // The faction logo renders inline at size 14 between the bold region and the
                    // bold clan name, inside the same text run.
                    text.OpenComponent<StalcraftFactionLogo>(20);
                    text.AddComponentParameter(21, "Faction", this.Faction);
                    text.AddComponentParameter(22, "Size", 14);
                    text.AddComponentParameter(23, "Class", "d-inline");
                    text.CloseComponent();
                    text.AddMarkupContent(24, "\n                ");
                    text.OpenElement(25, "b");
                    text.AddContent(26, this.Name);
                    text.CloseElement();
                    text.AddMarkupContent(27, "?\n            ");
                }));
                element.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(28, "\n        ");

            builder.OpenComponent<MudStack>(29);
            builder.AddComponentParameter(30, "Class", "mt-2");
            builder.AddAttribute(31, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudDivider>(32);
                stack.AddComponentParameter(33, "DividerType", DividerType.Middle);
                stack.AddComponentParameter(34, "FlexItem", true);
                stack.CloseComponent();
                stack.AddMarkupContent(35, "\n            ");

                stack.OpenComponent<InfoFieldLine>(36);
                stack.AddComponentParameter(37, "Typo", Typo.body2);
                stack.AddComponentParameter(38, "Label", "Type: ");
                stack.AddComponentParameter(39, "BoldLabel", true);
                stack.AddComponentParameter(40, "UseStack", false);
                stack.AddAttribute(41, "ChildContent", (RenderFragment)(line =>
                {
                    line.AddContent(42, this.Ban.Type.GetDisplayName());
                }));
                stack.CloseComponent();
                stack.AddMarkupContent(43, "\n            ");

                // This line has no Label, so the type's description shows up as an unlabeled line
                // directly under the "Type:" line.
                stack.OpenComponent<InfoFieldLine>(44);
                stack.AddComponentParameter(45, "Typo", Typo.body2);
                stack.AddComponentParameter(46, "BoldLabel", true);
                stack.AddComponentParameter(47, "UseStack", false);
                stack.AddAttribute(48, "ChildContent", (RenderFragment)(line =>
                {
                    line.AddContent(49, this.Ban.Type.GetDescriptionText());
                }));
                stack.CloseComponent();
                stack.AddMarkupContent(50, "\n            ");

                stack.OpenComponent<InfoFieldLine>(51);
                stack.AddComponentParameter(52, "Typo", Typo.body2);
                stack.AddComponentParameter(53, "Label", "Expires: ");
                stack.AddComponentParameter(54, "BoldLabel", true);
                stack.AddComponentParameter(55, "UseStack", false);
                stack.AddAttribute(56, "ChildContent", (RenderFragment)this.RenderExpiry);
                stack.CloseComponent();
                stack.AddMarkupContent(73, "\n            ");

                stack.OpenComponent<InfoFieldLine>(74);
                stack.AddComponentParameter(75, "Typo", Typo.body2);
                stack.AddComponentParameter(76, "Label", "Reason: ");
                stack.AddComponentParameter(77, "BoldLabel", true);
                stack.AddComponentParameter(78, "UseStack", false);
                stack.AddAttribute(79, "ChildContent", (RenderFragment)(line =>
                {
                    // A null, empty or whitespace-only reason is shown as "--" rather than a blank
                    // field.
                    line.AddContent(80, string.IsNullOrWhiteSpace(this.Ban.Reason) ? "--" : this.Ban.Reason);
                }));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Fills the "Expires:" field. When Duration has a value it shows the length plus an
        /// approximate end time; otherwise it shows "--".
        /// </summary>
        private void RenderExpiry(RenderTreeBuilder builder)
        {
            if (this.Ban.Duration.HasValue)
            {
                TimeSpan duration = this.Ban.Duration.Value;

                // The period shows at medium precision, and its tooltip gives the high-precision
                // form of the same TimeSpan.
                builder.OpenComponent<InlineTimePeriod>(57);
                builder.AddComponentParameter(58, "Period", duration);
                builder.AddComponentParameter(59, "Format", TimePeriodFormat.MediumPrecision);
                builder.AddComponentParameter(60, "EnableTooltip", true);
                builder.AddComponentParameter(61, "TooltipFormat", TimePeriodFormat.HighPrecision);
                builder.AddComponentParameter(62, "DisableHighlight", true);
                builder.CloseComponent();
                builder.AddMarkupContent(63, "\n                    ");

                builder.OpenComponent<InlineTimestamp>(64);
                // The end time is taken from the clock at render time. For example, a 2-day
                // duration rendered at 10:00 UTC shows 10:00 UTC two days later. Every re-render
                // recomputes it, so the value moves with the clock.
                builder.AddComponentParameter(65, "Timestamp", DateTime.UtcNow.Add(duration));
                builder.AddComponentParameter(66, "Format", TimestampFormat.LongDateTime);
                builder.AddComponentParameter(67, "EnableTooltip", false);
                builder.AddComponentParameter(68, "DisableHighlight", true);
                builder.AddComponentParameter(69, "DisableUnderline", true);
                builder.AddComponentParameter(70, "TextBefore", "(approx. ");
                builder.AddComponentParameter(71, "TextAfter", ")");
                builder.CloseComponent();
                // Returning here stops the "--" fallback from also rendering after the duration.
                return;
            }

            builder.AddContent(72, "--");
        }

        /// <summary>
        /// Cancel is a plain text button and the confirm button is filled in the error color.
        /// Passing this as the EventCallback receiver makes Blazor re-render the component after
        /// either handler runs.
        /// </summary>
        private void RenderActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(82);
            builder.AddComponentParameter(83, "Color", Color.Primary);
            builder.AddComponentParameter(84, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, this.Cancel));
            builder.AddComponentParameter(85, "Variant", Variant.Text);
            builder.AddAttribute(86, "ChildContent", (RenderFragment)(button =>
            {
                button.AddContent(87, "Cancel");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(88, "\n        ");

            builder.OpenComponent<MudButton>(89);
            builder.AddComponentParameter(90, "Color", Color.Error);
            builder.AddComponentParameter(91, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, this.Confirm));
            builder.AddComponentParameter(92, "Variant", Variant.Filled);
            builder.AddAttribute(93, "ChildContent", (RenderFragment)(button =>
            {
                // Clicking this only closes the dialog through Confirm. The restriction itself is
                // added elsewhere, by the code that awaits the result.
                button.AddContent(94, "Add!");
            }));
            builder.CloseComponent();
        }
    }
}
