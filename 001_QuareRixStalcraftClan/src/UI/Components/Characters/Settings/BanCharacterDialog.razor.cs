/*
 * Confirmation dialog shown before a restriction is added to a character. It renders the region
 * and character name, then the restriction's type, description, expiry and reason, all read from
 * the AddCharacterBanRequest, followed by Cancel and Add buttons. Callers get the parameter set
 * from BuildParameters, and the dialog framework assigns those values to the matching properties
 * by name. Confirm and Cancel only close the cascaded dialog instance with a result. The request
 * is never sent or changed here, so acting on the user's choice is left to whoever reads the
 * result.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.InfoFields;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Characters.Settings
{
    public class BanCharacterDialog : ComponentBase
    {
        /// <summary>
        /// The hosting MudDialog supplies this cascading value. The component must therefore be
        /// rendered inside a MudBlazor dialog, because Confirm and Cancel dereference it.
        /// </summary>
        [CascadingParameter]
        private MudDialogInstance Instance { get; set; }
        [Parameter, EditorRequired]
        public StalcraftRegion Region { get; set; }

        [Parameter, EditorRequired]
        public string Name { get; set; }

        /// <summary>
        /// Read-only here: only Type, Duration and Reason are used, to fill the detail lines.
        /// </summary>
        [Parameter, EditorRequired]
        public AddCharacterBanRequest Ban { get; set; }

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// The keys are built with nameof so they stay equal to the property names the dialog
        /// framework assigns by. Calling it with a region, a name and a request produces three
        /// entries, "Region", "Name" and "Ban".
        /// </summary>
        public static DialogParameters BuildParameters(StalcraftRegion region, string name, AddCharacterBanRequest ban) => new()
        {
            { nameof(Region), region },
            { nameof(Name), name },
            { nameof(Ban), ban }
        };

        /// <summary>
        /// Closes with an Ok result that carries true. A caller waiting on the dialog sees it as
        /// not cancelled, with true as its data.
        /// </summary>
        private void Confirm()
        {
            this.Instance.Close(DialogResult.Ok(true));
        }

        /// <summary>
        /// Closes the dialog as cancelled with no data. The Cancel button leads here.
        /// </summary>
        private void Cancel()
        {
            this.Instance.Cancel();
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The root MudDialog is given three render fragments: the title, the body content and
            // the action buttons.
            __builder.OpenComponent<MudDialog>(0);
            __builder.AddAttribute(1, "TitleContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.OpenComponent<MudText>(2);
                titleBuilder.AddComponentParameter(3, "Typo", Typo.h5);
                titleBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(titleTextBuilder =>
                {
                    titleTextBuilder.OpenComponent<MudIcon>(5);
                    // The icon is passed as inline SVG markup instead of a named icon constant.
                    titleTextBuilder.AddComponentParameter(6, "Icon", "<rect fill=\"none\" height=\"24\" width=\"24\"/><g><path d=\"M8.65,5.82C9.36,4.72,10.6,4,12,4c2.21,0,4,1.79,4,4c0,1.4-0.72,2.64-1.82,3.35L8.65,5.82z M20,17.17 c-0.02-1.1-0.63-2.11-1.61-2.62c-0.54-0.28-1.13-0.54-1.77-0.76L20,17.17z M21.19,21.19L2.81,2.81L1.39,4.22l8.89,8.89 c-1.81,0.23-3.39,0.79-4.67,1.45C4.61,15.07,4,16.1,4,17.22V20h13.17l2.61,2.61L21.19,21.19z\"/></g>");
                    titleTextBuilder.AddComponentParameter(7, "Class", "mr-3 mb-n1");
                    titleTextBuilder.CloseComponent();
                    // Markup content is inserted unencoded, including its surrounding whitespace,
                    // and appears as the title text after the icon.
                    titleTextBuilder.AddMarkupContent(8, "\n            Add character restriction?\n        ");
                }));
                titleBuilder.CloseComponent();
            }));
            __builder.AddAttribute(9, "DialogContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenComponent<MudElement>(10);
                contentBuilder.AddComponentParameter(11, "Class", "d-flex flex-row flex-nowrap gap-1");
                contentBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(questionBuilder =>
                {
                    questionBuilder.OpenComponent<MudText>(13);
                    questionBuilder.AddComponentParameter(14, "Typo", Typo.body1);
                    questionBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(questionTextBuilder =>
                    {
                        // The fixed wording goes in as markup, while the region display name and
                        // character name below go in through AddContent. Those two values are
                        // therefore HTML-encoded and cannot inject markup.
                        questionTextBuilder.AddMarkupContent(16, "\n                Are you sure you want to add restriction to ");
                        questionTextBuilder.OpenElement(17, "b");
                        questionTextBuilder.AddContent(18, this.Region.GetDisplayName());
                        questionTextBuilder.CloseElement();
                        questionTextBuilder.AddContent(19, " character ");
                        questionTextBuilder.OpenElement(20, "b");
                        questionTextBuilder.AddContent(21, this.Name);
                        questionTextBuilder.CloseElement();
                        questionTextBuilder.AddMarkupContent(22, "?\n            ");
                    }));
                    questionBuilder.CloseComponent();
                }));
                contentBuilder.CloseComponent();
                contentBuilder.AddMarkupContent(23, "\n        ");
                contentBuilder.OpenComponent<MudStack>(24);
                contentBuilder.AddComponentParameter(25, "Class", "mt-2");
                contentBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(detailsBuilder =>
                {
                    // A divider separates the question from the detail lines that follow it.
                    detailsBuilder.OpenComponent<MudDivider>(27);
                    detailsBuilder.AddComponentParameter(28, "DividerType", DividerType.Middle);
                    detailsBuilder.AddComponentParameter(29, "FlexItem", true);
                    detailsBuilder.CloseComponent();
                    detailsBuilder.AddMarkupContent(30, "\n            ");

                    // Each detail line uses the same body2 typography, a bold label and UseStack
                    // false, so the four lines look alike.
                    detailsBuilder.OpenComponent<InfoFieldLine>(31);
                    detailsBuilder.AddComponentParameter(32, "Typo", Typo.body2);
                    detailsBuilder.AddComponentParameter(33, "Label", "Type: ");
                    detailsBuilder.AddComponentParameter(34, "BoldLabel", true);
                    detailsBuilder.AddComponentParameter(35, "UseStack", false);
                    detailsBuilder.AddAttribute(36, "ChildContent", (RenderFragment)(typeBuilder =>
                    {
                        typeBuilder.AddContent(37, this.Ban.Type.GetDisplayName());
                    }));
                    detailsBuilder.CloseComponent();
                    detailsBuilder.AddMarkupContent(38, "\n            ");

                    // No Label is passed for this line, so it carries only the restriction type's
                    // description text below the type line.
                    detailsBuilder.OpenComponent<InfoFieldLine>(39);
                    detailsBuilder.AddComponentParameter(40, "Typo", Typo.body2);
                    detailsBuilder.AddComponentParameter(41, "BoldLabel", true);
                    detailsBuilder.AddComponentParameter(42, "UseStack", false);
                    detailsBuilder.AddAttribute(43, "ChildContent", (RenderFragment)(descriptionBuilder =>
                    {
                        descriptionBuilder.AddContent(44, this.Ban.Type.GetDescriptionText());
                    }));
                    detailsBuilder.CloseComponent();
                    detailsBuilder.AddMarkupContent(45, "\n            ");

                    detailsBuilder.OpenComponent<InfoFieldLine>(46);
                    detailsBuilder.AddComponentParameter(47, "Typo", Typo.body2);
                    detailsBuilder.AddComponentParameter(48, "Label", "Expires: ");
                    detailsBuilder.AddComponentParameter(49, "BoldLabel", true);
                    detailsBuilder.AddComponentParameter(50, "UseStack", false);
                    // The expiry has two cases. With a Duration, it shows the period plus an
                    // approximate end time. Without one, it shows a dash.
                    detailsBuilder.AddAttribute(51, "ChildContent", (RenderFragment)(expiryBuilder =>
                    {
                        if (this.Ban.Duration.HasValue)
                        {
                            expiryBuilder.OpenComponent<InlineTimePeriod>(52);
                            expiryBuilder.AddComponentParameter(53, "Period", this.Ban.Duration.Value);
                            expiryBuilder.AddComponentParameter(54, "Format", TimePeriodFormat.LowPrecisionWithoutWeeks);
                            expiryBuilder.AddComponentParameter(55, "EnableTooltip", true);
                            expiryBuilder.AddComponentParameter(56, "TooltipFormat", TimePeriodFormat.LowPrecision);
                            expiryBuilder.AddComponentParameter(57, "DisableHighlight", true);
                            expiryBuilder.CloseComponent();
                            expiryBuilder.AddMarkupContent(58, "\n                    ");
                            expiryBuilder.OpenComponent<InlineTimestamp>(59);
                            // The end time is computed as UtcNow plus Duration on every render, so
                            // it moves forward with each re-render and is only an estimate. For
                            // example, a 3-day duration rendered at 10:00 UTC shows 10:00 UTC
                            // three days later. A duration that would pass DateTime.MaxValue makes
                            // Add throw ArgumentOutOfRangeException while rendering.
                            expiryBuilder.AddComponentParameter(60, "Timestamp", DateTime.UtcNow.Add(this.Ban.Duration.Value));
                            expiryBuilder.AddComponentParameter(61, "Format", TimestampFormat.LongDateTime);
                            expiryBuilder.AddComponentParameter(62, "EnableTooltip", false);
                            expiryBuilder.AddComponentParameter(63, "DisableHighlight", true);
                            expiryBuilder.AddComponentParameter(64, "DisableUnderline", true);
                            // TextBefore and TextAfter wrap the timestamp so it reads as "(approx.
                            // …)" after the period.
                            expiryBuilder.AddComponentParameter(65, "TextBefore", "(approx. ");
                            expiryBuilder.AddComponentParameter(66, "TextAfter", ")");
                            expiryBuilder.CloseComponent();
                        }
                        else
                        {
                            expiryBuilder.AddContent(67, "--");
                        }
                    }));
                    detailsBuilder.CloseComponent();
                    detailsBuilder.AddMarkupContent(68, "\n            ");

                    detailsBuilder.OpenComponent<InfoFieldLine>(69);
                    detailsBuilder.AddComponentParameter(70, "Typo", Typo.body2);
                    detailsBuilder.AddComponentParameter(71, "Label", "Reason: ");
                    detailsBuilder.AddComponentParameter(72, "BoldLabel", true);
                    detailsBuilder.AddComponentParameter(73, "UseStack", false);
                    detailsBuilder.AddAttribute(74, "ChildContent", (RenderFragment)(reasonBuilder =>
                    {
                        // A null, empty or whitespace-only reason is shown as a dash instead of
                        // blank space.
                        reasonBuilder.AddContent(75, string.IsNullOrWhiteSpace(this.Ban.Reason) ? "--" : this.Ban.Reason);
                    }));
                    detailsBuilder.CloseComponent();
                }));
                contentBuilder.CloseComponent();
            }));
            __builder.AddAttribute(76, "DialogActions", (RenderFragment)(actionsBuilder =>
            {
                // Cancel comes first as a plain text button, and the destructive confirm action
                // follows as a filled error-coloured button.
                actionsBuilder.OpenComponent<MudButton>(77);
                actionsBuilder.AddComponentParameter(78, "Color", Color.Primary);
                // The callback is created with this component as its receiver, so the click is
                // routed through the component's event handling before the dialog closes.
                actionsBuilder.AddComponentParameter(79, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(this.Cancel)));
                actionsBuilder.AddComponentParameter(80, "Variant", Variant.Text);
                actionsBuilder.AddAttribute(81, "ChildContent", (RenderFragment)(cancelBuilder =>
                {
                    cancelBuilder.AddContent(82, "Cancel");
                }));
                actionsBuilder.CloseComponent();
                actionsBuilder.AddMarkupContent(83, "\n        ");
                actionsBuilder.OpenComponent<MudButton>(84);
                actionsBuilder.AddComponentParameter(85, "Color", Color.Error);
                actionsBuilder.AddComponentParameter(86, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(this.Confirm)));
                actionsBuilder.AddComponentParameter(87, "Variant", Variant.Filled);
                actionsBuilder.AddAttribute(88, "ChildContent", (RenderFragment)(confirmBuilder =>
                {
                    confirmBuilder.AddContent(89, "Add!");
                }));
                actionsBuilder.CloseComponent();
            }));
            // This close pairs with the OpenComponent<MudDialog> at the top. All three fragments
            // must be attached before it.
            __builder.CloseComponent();
        }
    }
}
