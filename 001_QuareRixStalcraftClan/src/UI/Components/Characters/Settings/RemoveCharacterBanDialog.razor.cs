/*
 * Shows a MudBlazor confirmation dialog that asks whether to lift a restriction from a character
 * in a given region, and lists the ban's type, type description, duration, expiry and reason. A
 * caller builds the parameters with BuildParameters and opens the dialog through MudBlazor's
 * dialog service, which cascades the MudDialogInstance this component needs. The markup is built
 * directly in BuildRenderTree from the three parameters. The two buttons end the dialog: Remove
 * closes it with an Ok result carrying true, and Cancel cancels it. Nothing here changes the ban;
 * the code that opened the dialog acts on the result.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.InfoFields;

namespace QuareRix.StalcraftClan.UI.Components.Characters.Settings
{
    public class RemoveCharacterBanDialog : ComponentBase
    {
        private const string PersonIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm0 2c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>";

        /// <summary>
        /// Confirm and Cancel both call into this instance, so the dialog must be opened through
        /// MudBlazor's dialog service, which supplies it as a cascading value.
        /// </summary>
        [CascadingParameter]
        private MudDialogInstance Instance { get; set; }

        [Parameter, EditorRequired]
        public StalcraftRegion Region { get; set; }

        [Parameter, EditorRequired]
        public string Name { get; set; }

        [Parameter, EditorRequired]
        public ICharacterBan Ban { get; set; }

        /// <summary>
        /// Keys use nameof so they always match the [Parameter] property names, because
        /// DialogParameters are bound to properties by name. Renaming a property updates its key,
        /// and a key that matches no property would not be set on the component.
        /// </summary>
        public static DialogParameters BuildParameters(StalcraftRegion region, string name, ICharacterBan ban)
            => new DialogParameters()
            {
                [nameof(Region)] = region,
                [nameof(Name)] = name,
                [nameof(Ban)] = ban
            };

        /// <summary>
        /// Awaiting code sees the result as not canceled, with Data true; this is the only path
        /// that reports consent.
        /// </summary>
        private void Confirm()
        {
            Instance.Close(DialogResult.Ok(true));
        }

        /// <summary>
        /// Produces a canceled result, so awaiting code can treat dismissal and the Cancel button
        /// the same way.
        /// </summary>
        private void Cancel()
        {
            Instance.Cancel();
        }

        /// <summary>
        /// Sequence numbers are fixed literals that rise in source order, and Blazor's diff matches
        /// frames between renders by them. They must stay constant and unique, so new frames need
        /// fresh numbers rather than renumbering or values computed at run time.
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
                    titleText.AddComponentParameter(6, "Icon", PersonIcon);
                    titleText.AddComponentParameter(7, "Class", "mr-3 mb-n1");
                    titleText.CloseComponent();
                    // AddMarkupContent inserts its string as raw HTML, so it is used only for
                    // fixed text; the caller-supplied values below go through AddContent, which
                    // HTML-encodes them.
                    titleText.AddMarkupContent(8, " Remove character restriction? ");
                }));
                title.CloseComponent();
            }));

            builder.AddAttribute(9, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudElement>(10);
                content.AddComponentParameter(11, "Class", "d-flex flex-row flex-nowrap gap-1");
                content.AddAttribute(12, "ChildContent", (RenderFragment)(question =>
                {
                    question.OpenComponent<MudText>(13);
                    question.AddComponentParameter(14, "Typo", Typo.body1);
                    question.AddAttribute(15, "ChildContent", (RenderFragment)(questionText =>
                    {
                        // The region's display name and the character name come from parameters
                        // and are emitted with AddContent, so a name containing markup is rendered
                        // as text, not HTML.
                        questionText.AddMarkupContent(16, " Are you sure you want to remove restriction from ");
                        questionText.OpenElement(17, "b");
                        questionText.AddContent(18, Region.GetDisplayName());
                        questionText.CloseElement();
                        questionText.AddContent(19, " character ");
                        questionText.OpenElement(20, "b");
                        questionText.AddContent(21, Name);
                        questionText.CloseElement();
                        questionText.AddMarkupContent(22, "? ");
                    }));
                    question.CloseComponent();
                }));
                content.CloseComponent();
                // The single-space markup frames between components keep the whitespace that
                // separates the rendered elements.
                content.AddMarkupContent(23, " ");

                content.OpenComponent<MudText>(24);
                content.AddComponentParameter(25, "Typo", Typo.body2);
                content.AddAttribute(26, "ChildContent", (RenderFragment)(note =>
                {
                    note.AddMarkupContent(27, " Note: the restriction will be lifted by instantly expiring it. The ban will be kept in ban history. ");
                }));
                content.CloseComponent();
                content.AddMarkupContent(28, " ");

                content.OpenComponent<MudStack>(29);
                content.AddComponentParameter(30, "Class", "mt-2");
                content.AddAttribute(31, "ChildContent", (RenderFragment)(details =>
                {
                    details.OpenComponent<MudDivider>(32);
                    details.AddComponentParameter(33, "DividerType", DividerType.Middle);
                    details.AddComponentParameter(34, "FlexItem", true);
                    details.CloseComponent();
                    details.AddMarkupContent(35, " ");

                    // The Type line shows the ban type's display name; the line after it repeats
                    // the same type as descriptive text.
                    details.OpenComponent<InfoFieldLine>(36);
                    details.AddComponentParameter(37, "Typo", Typo.body2);
                    details.AddComponentParameter(38, "Label", "Type: ");
                    details.AddComponentParameter(39, "BoldLabel", true);
                    details.AddComponentParameter(40, "UseStack", false);
                    details.AddAttribute(41, "ChildContent", (RenderFragment)(field =>
                    {
                        field.AddContent(42, Ban.Type.GetDisplayName());
                    }));
                    details.CloseComponent();
                    details.AddMarkupContent(43, " ");

                    // No Label is passed here, so this line carries only the ban type's
                    // description text under the Type line.
                    details.OpenComponent<InfoFieldLine>(44);
                    details.AddComponentParameter(45, "Typo", Typo.body2);
                    details.AddComponentParameter(46, "BoldLabel", true);
                    details.AddComponentParameter(47, "UseStack", false);
                    details.AddAttribute(48, "ChildContent", (RenderFragment)(field =>
                    {
                        field.AddContent(49, Ban.Type.GetDescriptionText());
                    }));
                    details.CloseComponent();
                    details.AddMarkupContent(50, " ");

                    details.OpenComponent<InfoFieldLine>(51);
                    details.AddComponentParameter(52, "Typo", Typo.body2);
                    details.AddComponentParameter(53, "Label", "Duration: ");
                    details.AddComponentParameter(54, "BoldLabel", true);
                    details.AddComponentParameter(55, "UseStack", false);
                    details.AddAttribute(56, "ChildContent", (RenderFragment)(field =>
                    {
                        // A ban without a Duration is shown as unlimited with "∞". A ban with a
                        // Duration is rendered as a high-precision time period with no tooltip.
                        // The two branches use different sequence numbers (57–62 and 63), so the
                        // diff can tell which one was rendered last time.
                        if (Ban.Duration.HasValue)
                        {
                            field.OpenComponent<InlineTimePeriod>(57);
                            field.AddComponentParameter(58, "Period", Ban.Duration.Value);
                            field.AddComponentParameter(59, "Format", TimePeriodFormat.HighPrecision);
                            field.AddComponentParameter(60, "EnableTooltip", false);
                            field.AddComponentParameter(61, "DisableUnderline", false);
                            field.AddComponentParameter(62, "DisableHighlight", true);
                            field.CloseComponent();
                        }
                        else
                            field.AddContent(63, "∞");
                    }));
                    details.CloseComponent();
                    details.AddMarkupContent(64, " ");

                    details.OpenComponent<InfoFieldLine>(65);
                    details.AddComponentParameter(66, "Typo", Typo.body2);
                    details.AddComponentParameter(67, "Label", "Expires: ");
                    details.AddComponentParameter(68, "BoldLabel", true);
                    details.AddComponentParameter(69, "UseStack", false);
                    details.AddAttribute(70, "ChildContent", (RenderFragment)(field =>
                    {
                        // A ban without an ExpirationTime shows "--". A ban with one shows a
                        // relative time, and its tooltip gives the full date and time.
                        if (Ban.ExpirationTime.HasValue)
                        {
                            field.OpenComponent<InlineTimestamp>(71);
                            field.AddComponentParameter(72, "Timestamp", Ban.ExpirationTime.Value);
                            field.AddComponentParameter(73, "Format", TimestampFormat.RelativeMediumPrecision);
                            field.AddComponentParameter(74, "EnableTooltip", true);
                            field.AddComponentParameter(75, "TooltipFormat", TimestampFormat.FullDateTime);
                            field.AddComponentParameter(76, "DisableHighlight", true);
                            field.CloseComponent();
                        }
                        else
                            field.AddContent(77, "--");
                    }));
                    details.CloseComponent();
                    details.AddMarkupContent(78, " ");

                    details.OpenComponent<InfoFieldLine>(79);
                    details.AddComponentParameter(80, "Typo", Typo.body2);
                    details.AddComponentParameter(81, "Label", "Reason: ");
                    details.AddComponentParameter(82, "BoldLabel", true);
                    details.AddComponentParameter(83, "UseStack", false);
                    details.AddAttribute(84, "ChildContent", (RenderFragment)(field =>
                    {
                        // Both null and whitespace-only reasons fall back to "--". For example, a
                        // Reason of "   " shows "--", while "spam" shows as is.
                        field.AddContent(85, string.IsNullOrWhiteSpace(Ban.Reason) ? "--" : Ban.Reason);
                    }));
                    details.CloseComponent();
                }));
                content.CloseComponent();
            }));

            builder.AddAttribute(86, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButton>(87);
                actions.AddComponentParameter(88, "Color", Color.Primary);
                // Creating the callback with this as receiver makes Blazor re-render this
                // component after the handler runs. The generic MouseEventArgs form matches
                // MudButton's OnClick type.
                actions.AddComponentParameter(89, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Cancel));
                actions.AddComponentParameter(90, "Variant", Variant.Text);
                actions.AddAttribute(91, "ChildContent", (RenderFragment)(button => button.AddContent(92, "Cancel")));
                actions.CloseComponent();
                actions.AddMarkupContent(93, " ");

                // Confirm is the filled, success-colored button, set apart from the text-style
                // Cancel button; it is the only control that returns a true result.
                actions.OpenComponent<MudButton>(94);
                actions.AddComponentParameter(95, "Color", Color.Success);
                actions.AddComponentParameter(96, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Confirm));
                actions.AddComponentParameter(97, "Variant", Variant.Filled);
                actions.AddAttribute(98, "ChildContent", (RenderFragment)(button => button.AddContent(99, "Remove!")));
                actions.CloseComponent();
            }));

            builder.CloseComponent();
        }

        /// <summary>
        /// Blazor fills the [Inject] properties from the service provider when it creates the
        /// component, before parameters are set. A service that is not registered makes creating
        /// the dialog fail.
        /// </summary>
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }
    }
}
