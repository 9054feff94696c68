/*
 * Renders one clan ban as a vertical MudBlazor stack: a title row with the ban type's display name
 * and, for admins, a delete button, then an optional description alert, the reason, the issue
 * time, the duration and the expiry. OnParametersSet caches the ban's ID, expiration time, expired
 * flag and description text, and marks the component dirty only when the ID or the expiration time
 * differs from the cached values. ShouldRender consumes that flag, so a parent re-render that
 * passes the same ban is skipped. Clicking the delete button passes the displayed ban to the
 * parent's OnDeleteClick callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.InfoFields;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Settings;

/// <summary>Display entry for a single <see cref="IClanBan"/></summary>
public class ClanBanEntry : ComponentBase
{
    [Inject]
    private IUserContext UserContext { get; set; }
    [Inject]
    private IRenderLocation RenderLocation { get; set; }
    [Inject]
    private ICdnUrlResolver CdnUrlResolver { get; set; }
    [Inject]
    private ITypedAuthorizationService AuthService { get; set; }

    [Parameter, EditorRequired]
    public ClanBanInfo Ban { get; init; }
    [Parameter]
    public EventCallback<ClanBanInfo> OnDeleteClick { get; init; }

    /// <summary>
    /// Last ban ID seen by OnParametersSet. Comparing the incoming ban against it detects that a
    /// different ban is now shown.
    /// </summary>
    private Guid _banID;
    /// <summary>
    /// Last expiration time seen. A change here re-renders the entry even when the ID stays the
    /// same.
    /// </summary>
    private DateTime? _banExpiration;
    private string _banDescription;
    /// <summary>
    /// Set when the cached values are refreshed and cleared by ShouldRender, so each refresh allows
    /// one render.
    /// </summary>
    private bool _dirty;
    /// <summary>
    /// Snapshot of Ban.IsExpired() taken when the parameters change. Only the strike-through
    /// classes read it; the colours and the delete button's Disabled state call Ban.IsExpired()
    /// again during the render.
    /// </summary>
    private bool _isExpired;

    /// <summary>
    /// Returns null for an active ban, so no extra class is applied.
    /// </summary>
    private string TitleClass => _isExpired ? "text-strike-red" : null;
    private string DescriptionClass => TitleClass;

    /// <summary>
    /// SVG path markup that is passed as the MudIconButton's Icon.
    /// </summary>
    private const string DeleteIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M8 9h8v10H8z\" opacity=\".3\"/><path d=\"M15.5 4l-1-1h-5l-1 1H5v2h14V4zM6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM8 9h8v10H8V9z\"/>";

    /// <summary>
    /// Builds the render tree by hand. The constant sequence numbers let Blazor match each call
    /// site between renders, so each number must stay tied to its own call.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        // Puts the ban's GUID on the root stack as its id, so each entry's element is identified
        // by its ban.
        builder.AddComponentParameter(1, "id", Ban.ID.ToString());
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
        {
            stack.OpenComponent<MudStack>(3);
            stack.AddComponentParameter(4, "Row", true);
            stack.AddComponentParameter(5, "Spacing", 2);
            stack.AddAttribute(6, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudText>(7);
                header.AddComponentParameter(8, "Typo", Typo.h4);
                // An expired ban's title uses the surface colour; an active ban's title uses the
                // error colour.
                header.AddComponentParameter(9, "Color", Ban.IsExpired() ? Color.Surface : Color.Error);
                header.AddComponentParameter(10, "Class", TitleClass);
                header.AddAttribute(11, "ChildContent", (RenderFragment)(title => title.AddContent(12, Ban.Type.GetDisplayName())));
                header.CloseComponent();

                header.OpenComponent<MudSpacer>(14);
                header.CloseComponent();

                // The delete button is only built for admins. It is disabled once the ban has
                // expired.
                if (UserContext.IsAdmin())
                {
                    header.OpenComponent<MudIconButton>(15);
                    header.AddComponentParameter(16, "Color", Color.Error);
                    header.AddComponentParameter(17, "Icon", DeleteIcon);
                    header.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteClicked));
                    header.AddComponentParameter(19, "Size", Size.Small);
                    header.AddComponentParameter(20, "Disabled", Ban.IsExpired());
                    header.CloseComponent();
                }
            }));
            stack.CloseComponent();

            // The alert reads the cached type description, so a ban type with blank description
            // text shows no alert.
            if (!string.IsNullOrWhiteSpace(_banDescription))
            {
                stack.OpenComponent<MudAlert>(21);
                stack.AddComponentParameter(22, "Variant", Variant.Text);
                stack.AddComponentParameter(23, "Severity", Ban.IsExpired() ? Severity.Normal : Severity.Error);
                stack.AddComponentParameter(24, "Dense", true);
                stack.AddComponentParameter(25, "Class", DescriptionClass);
                stack.AddAttribute(26, "ChildContent", (RenderFragment)(alert => alert.AddContent(27, _banDescription)));
                stack.CloseComponent();
            }

            // A null or whitespace-only reason omits the line. Any other reason is shown trimmed.
            if (!string.IsNullOrWhiteSpace(Ban.Reason))
            {
                stack.OpenComponent<InfoFieldLine>(28);
                stack.AddComponentParameter(29, "BoldLabel", true);
                stack.AddComponentParameter(30, "Label", "Reason: ");
                stack.AddAttribute(31, "ChildContent", (RenderFragment)(reason => reason.AddContent(32, Ban.Reason.Trim())));
                stack.CloseComponent();
            }

            stack.OpenComponent<InfoFieldLine>(33);
            stack.AddComponentParameter(34, "BoldLabel", true);
            stack.AddComponentParameter(35, "Label", "Issued: ");
            stack.AddAttribute(36, "ChildContent", (RenderFragment)(issued =>
            {
                issued.OpenComponent<InlineTimestamp>(37);
                issued.AddComponentParameter(38, "Timestamp", Ban.IssuedAt);
                issued.AddComponentParameter(39, "DisableHighlight", true);
                issued.AddComponentParameter(40, "DisablePadding", true);
                issued.AddComponentParameter(41, "EnableTooltip", true);
                issued.AddComponentParameter(42, "Format", TimestampFormat.LongDate);
                issued.AddComponentParameter(43, "TooltipFormat", TimestampFormat.LongDateTime);
                issued.CloseComponent();
            }));
            stack.CloseComponent();

            stack.OpenComponent<InfoFieldLine>(45);
            stack.AddComponentParameter(46, "BoldLabel", true);
            stack.AddComponentParameter(47, "Label", "Duration: ");
            stack.AddAttribute(48, "ChildContent", (RenderFragment)(duration =>
            {
                // A ban without a Duration shows "∞" in place of a time period. The early return
                // skips the InlineTimePeriod component.
                if (!Ban.Duration.HasValue)
                {
                    duration.AddContent(49, "∞");
                    return;
                }
                duration.OpenComponent<InlineTimePeriod>(50);
                duration.AddComponentParameter(51, "Period", Ban.Duration.Value);
                duration.AddComponentParameter(52, "DisableHighlight", true);
                duration.AddComponentParameter(53, "DisablePadding", true);
                duration.AddComponentParameter(54, "DisableUnderline", true);
                duration.AddComponentParameter(55, "EnableTooltip", false);
                duration.AddComponentParameter(56, "Format", TimePeriodFormat.MediumPrecision);
                duration.CloseComponent();
            }));
            stack.CloseComponent();

            // The label is picked by comparing with DateTime.UtcNow when the entry renders. For
            // example, an expiry one hour ahead reads "Expires: " and one in the past reads
            // "Expired: ". Because ShouldRender blocks renders that don't follow a parameter
            // change, time passing alone does not update this label.
            if (Ban.ExpirationTime.HasValue)
            {
                stack.OpenComponent<InfoFieldLine>(57);
                stack.AddComponentParameter(58, "BoldLabel", true);
                stack.AddComponentParameter(59, "Label", Ban.ExpirationTime > DateTime.UtcNow ? "Expires: " : "Expired: ");
                stack.AddAttribute(60, "ChildContent", (RenderFragment)(expiration =>
                {
                    expiration.OpenComponent<InlineTimestamp>(61);
                    expiration.AddComponentParameter(62, "Timestamp", Ban.ExpirationTime.Value);
                    expiration.AddComponentParameter(63, "DisableHighlight", true);
                    expiration.AddComponentParameter(64, "DisablePadding", true);
                    expiration.AddComponentParameter(65, "EnableTooltip", true);
                    expiration.AddComponentParameter(66, "Format", TimestampFormat.RelativeMediumPrecision);
                    expiration.AddComponentParameter(67, "TooltipFormat", TimestampFormat.LongDateTime);
                    expiration.CloseComponent();
                }));
                stack.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Refreshes the cache only when the ID or the expiration time changed. Other edits to Ban,
    /// such as a new Reason with the same ID and expiry, leave _dirty unset and are not rendered.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (Ban.ID != _banID || Ban.ExpirationTime != _banExpiration)
        {
            _banID = Ban.ID;
            _banExpiration = Ban.ExpirationTime;
            _isExpired = Ban.IsExpired();
            _banDescription = Ban.Type.GetDescriptionText();
            _dirty = true;
        }
    }

    /// <summary>
    /// Returns the dirty flag and resets it, so later StateHasChanged calls are ignored until
    /// parameters change again. Blazor does not consult this method for the first render.
    /// </summary>
    protected override bool ShouldRender()
    {
        bool result = _dirty;
        _dirty = false;
        return result;
    }

    /// <summary>
    /// Forwards the displayed ban to the parent; the parent's callback decides what deleting means.
    /// </summary>
    private Task OnDeleteClicked() => OnDeleteClick.InvokeAsync(Ban);
}
