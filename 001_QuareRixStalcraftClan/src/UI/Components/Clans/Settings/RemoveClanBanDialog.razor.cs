/*
 * Shows a confirmation dialog before a clan ban is lifted. It renders the clan's region, faction
 * logo and name alongside the ban's type, description, duration, expiry and reason. Callers build
 * its inputs with BuildParameters, which keys each value by its property name so the dialog host
 * can assign them. The dialog performs no removal itself: Remove! closes it with an Ok result
 * carrying true, and Cancel cancels it, leaving the caller to act on whichever result it receives.
 */
using QuareRix.StalcraftClan.UI.Utilities;
using MudBlazor;
using System;
using System.ComponentModel.DataAnnotations;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.InfoFields;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Settings;

public class RemoveClanBanDialog : ComponentBase
{
    [CascadingParameter]
    private MudDialogInstance Instance { get; set; }
    [Inject]
    private IUserContext UserContext { get; set; }
    [Inject]
    private IRenderLocation RenderLocation { get; set; }
    [Inject]
    private ICdnUrlResolver CdnUrlResolver { get; set; }
    [Inject]
    private ITypedAuthorizationService AuthService { get; set; }

    [Parameter, EditorRequired]
    public StalcraftRegion Region { get; set; }
    [Parameter, EditorRequired]
    public string Name { get; set; }
    [Parameter, EditorRequired]
    public StalcraftFaction Faction { get; set; }
    /// <summary>
    /// Every details line dereferences this at render time, so it must be non-null before the
    /// dialog first renders.
    /// </summary>
    [Parameter, EditorRequired]
    public IClanBan Ban { get; set; }

    /// <summary>
    /// Keys come from nameof, so they always equal the property names above and follow any rename
    /// of those properties.
    /// </summary>
    public static DialogParameters BuildParameters(StalcraftRegion region, string name, StalcraftFaction faction, IClanBan ban)
    {
        return new DialogParameters()
        {
            { nameof(Region), region },
            { nameof(Name), name },
            { nameof(Faction), faction },
            { nameof(Ban), ban }
        };
    }

    /// <summary>
    /// Sequence numbers run from 0 to 104 across the nested fragments as fixed literals, which
    /// Blazor's diff relies on to match frames between renders. Alternative branches such as the
    /// duration and expiry fallbacks each use their own distinct numbers.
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
                titleText.AddComponentParameter(6, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 1L3 5v6c0 5.55 3.84 10.74 9 12 5.16-1.26 9-6.45 9-12V5l-9-4z\"/>");
                titleText.AddComponentParameter(7, "Class", "mr-3 mb-n1");
                titleText.CloseComponent();
                titleText.AddMarkupContent(8, "\n            Remove clan restriction?\n        ");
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
                    // The question reads as the region's display name in bold, the word clan, an
                    // inline faction logo at size 14, then the clan name in bold and a question
                    // mark.
                    questionText.AddMarkupContent(16, "\n                Are you sure you want to remove restriction from ");
                    questionText.OpenElement(17, "b");
                    questionText.AddContent(18, Region.GetDisplayName());
                    questionText.CloseElement();
                    questionText.AddMarkupContent(19, " clan\n                ");
                    questionText.OpenComponent<StalcraftFactionLogo>(20);
                    questionText.AddComponentParameter(21, "Faction", Faction);
                    questionText.AddComponentParameter(22, "Size", 14);
                    questionText.AddComponentParameter(23, "Class", "d-inline");
                    questionText.CloseComponent();
                    questionText.AddMarkupContent(24, "\n                ");
                    questionText.OpenElement(25, "b");
                    questionText.AddContent(26, Name);
                    questionText.CloseElement();
                    questionText.AddMarkupContent(27, "?\n            ");
                }));
                question.CloseComponent();
            }));
            content.CloseComponent();
            content.AddMarkupContent(28, "\n        ");
            content.OpenComponent<MudText>(29);
            content.AddComponentParameter(30, "Typo", Typo.body2);
            content.AddAttribute(31, "ChildContent", (RenderFragment)(note =>
            {
                // Static text telling the user the ban will be expired instantly and stay in
                // history; nothing in this component carries that out, it only reports the choice.
                note.AddMarkupContent(32, "\n            Note: the restriction will be lifted by instantly expiring it. The ban will be kept in ban history.\n        ");
            }));
            content.CloseComponent();
            content.AddMarkupContent(33, "\n        ");
            content.OpenComponent<MudStack>(34);
            content.AddComponentParameter(35, "Class", "mt-2");
            content.AddAttribute(36, "ChildContent", (RenderFragment)(details =>
            {
                // A middle divider separates the question and note above from the ban details
                // listed below it.
                details.OpenComponent<MudDivider>(37);
                details.AddComponentParameter(38, "DividerType", DividerType.Middle);
                details.AddComponentParameter(39, "FlexItem", true);
                details.CloseComponent();
                details.AddMarkupContent(40, "\n            ");

                details.OpenComponent<InfoFieldLine>(41);
                details.AddComponentParameter(42, "Typo", Typo.body2);
                details.AddComponentParameter(43, "Label", "Type: ");
                details.AddComponentParameter(44, "BoldLabel", true);
                details.AddComponentParameter(45, "UseStack", false);
                details.AddAttribute(46, "ChildContent", (RenderFragment)(field =>
                {
                    field.AddContent(47, Ban.Type.GetDisplayName());
                }));
                details.CloseComponent();
                details.AddMarkupContent(48, "\n            ");

                // This line has no Label, so the ban type's description appears as an unlabeled
                // line directly under the type name.
                details.OpenComponent<InfoFieldLine>(49);
                details.AddComponentParameter(50, "Typo", Typo.body2);
                details.AddComponentParameter(51, "BoldLabel", true);
                details.AddComponentParameter(52, "UseStack", false);
                details.AddAttribute(53, "ChildContent", (RenderFragment)(field =>
                {
                    field.AddContent(54, Ban.Type.GetDescriptionText());
                }));
                details.CloseComponent();
                details.AddMarkupContent(55, "\n            ");

                details.OpenComponent<InfoFieldLine>(56);
                details.AddComponentParameter(57, "Typo", Typo.body2);
                details.AddComponentParameter(58, "Label", "Duration: ");
                details.AddComponentParameter(59, "BoldLabel", true);
                details.AddComponentParameter(60, "UseStack", false);
                details.AddAttribute(61, "ChildContent", (RenderFragment)(field =>
                {
                    // A ban with no Duration is treated as permanent and shown as ∞; otherwise the
                    // period is rendered at medium precision with no tooltip. The early return
                    // keeps ∞ from being appended after the period.
                    if (Ban.Duration.HasValue)
                    {
                        field.OpenComponent<InlineTimePeriod>(62);
                        field.AddComponentParameter(63, "Period", Ban.Duration.Value);
                        field.AddComponentParameter(64, "Format", TimePeriodFormat.MediumPrecision);
                        field.AddComponentParameter(65, "EnableTooltip", false);
                        field.AddComponentParameter(66, "DisableUnderline", false);
                        field.AddComponentParameter(67, "DisableHighlight", true);
                        field.CloseComponent();
                        return;
                    }
                    field.AddContent(68, "∞");
                }));
                details.CloseComponent();
                details.AddMarkupContent(69, "\n            ");

                details.OpenComponent<InfoFieldLine>(70);
                details.AddComponentParameter(71, "Typo", Typo.body2);
                details.AddComponentParameter(72, "Label", "Expires: ");
                details.AddComponentParameter(73, "BoldLabel", true);
                details.AddComponentParameter(74, "UseStack", false);
                details.AddAttribute(75, "ChildContent", (RenderFragment)(field =>
                {
                    // With an ExpirationTime the value is shown in relative form with the full
                    // date and time in a tooltip; without one the line shows --.
                    if (Ban.ExpirationTime.HasValue)
                    {
                        field.OpenComponent<InlineTimestamp>(76);
                        field.AddComponentParameter(77, "Timestamp", Ban.ExpirationTime.Value);
                        field.AddComponentParameter(78, "Format", TimestampFormat.RelativeMediumPrecision);
                        field.AddComponentParameter(79, "EnableTooltip", true);
                        field.AddComponentParameter(80, "TooltipFormat", TimestampFormat.FullDateTime);
                        field.AddComponentParameter(81, "DisableHighlight", true);
                        field.CloseComponent();
                        return;
                    }
                    field.AddContent(82, "--");
                }));
                details.CloseComponent();
                details.AddMarkupContent(83, "\n            ");

                details.OpenComponent<InfoFieldLine>(84);
                details.AddComponentParameter(85, "Typo", Typo.body2);
                details.AddComponentParameter(86, "Label", "Reason: ");
                details.AddComponentParameter(87, "BoldLabel", true);
                details.AddComponentParameter(88, "UseStack", false);
                details.AddAttribute(89, "ChildContent", (RenderFragment)(field =>
                {
                    // Null, empty or whitespace-only reasons, such as "   ", all display as --,
                    // matching the expiry fallback.
                    field.AddContent(90, string.IsNullOrWhiteSpace(Ban.Reason) ? "--" : Ban.Reason);
                }));
                details.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.AddAttribute(91, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(92);
            actions.AddComponentParameter(93, "Color", Color.Primary);
            // Both buttons bind through EventCallback.Factory with this as receiver, so Blazor
            // re-renders this component after the handler runs, as it does for component event
            // handlers.
            actions.AddComponentParameter(94, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            actions.AddComponentParameter(95, "Variant", Variant.Text);
            actions.AddAttribute(96, "ChildContent", (RenderFragment)(label => label.AddContent(97, "Cancel")));
            actions.CloseComponent();
            actions.AddMarkupContent(98, "\n        ");
            actions.OpenComponent<MudButton>(99);
            actions.AddComponentParameter(100, "Color", Color.Success);
            actions.AddComponentParameter(101, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Confirm));
            actions.AddComponentParameter(102, "Variant", Variant.Filled);
            actions.AddAttribute(103, "ChildContent", (RenderFragment)(label => label.AddContent(104, "Remove!")));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Closes with DialogResult.Ok wrapping true, so a caller awaiting the dialog's result sees a
    /// non-cancelled result whose data is true.
    /// </summary>
    private void Confirm()
    {
        Instance.Close(DialogResult.Ok<bool>(true));
    }

    /// <summary>
    /// Marks the result as cancelled with no data, letting the caller tell a dismissal apart from
    /// the Ok(true) that Confirm produces.
    /// </summary>
    private void Cancel()
    {
        Instance.Cancel();
    }
}
