/*
 * Renders one character ban as a card: a title with the ban type's display name, a delete button
 * for admins, an optional description alert and reason line, and lines for issue time, duration
 * and expiration. OnParametersSet caches the ban's ID and expiration time. When either differs
 * from the cached values, it recomputes the expired flag and the description text and marks the
 * component dirty. ShouldRender reads and clears that flag, so after the first render the card
 * re-renders only when a new ID or expiration arrives. A delete click reaches the parent through
 * OnDeleteClick, carrying the current Ban.
 */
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
    public class CharacterBanEntry : ComponentBase
    {
        /// <summary>
        /// Must be set, since every part of the render and OnParametersSet reads it without a null
        /// check.
        /// </summary>
        [Parameter, EditorRequired]
        public CharacterBanInfo Ban { get; init; }
        /// <summary>
        /// Invoked with this entry's Ban by OnDeleteClicked; with no handler bound, InvokeAsync
        /// just completes.
        /// </summary>
        [Parameter]
        public EventCallback<CharacterBanInfo> OnDeleteClick { get; init; }

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// These two fields hold the values last seen in OnParametersSet; each new Ban is compared
        /// against them to decide whether the cached state must be rebuilt.
        /// </summary>
        private Guid _banID;
        private DateTime? _banExpiration;
        private string _banDescription;
        /// <summary>
        /// Set when the cached state changes, then read and cleared by ShouldRender.
        /// </summary>
        private bool _dirty;
        private bool _isExpired;
        /// <summary>
        /// The strike-through class follows the flag cached in OnParametersSet and styles both the
        /// title and the description; a null value adds no class.
        /// </summary>
        private string TitleClass => _isExpired ? "text-strike-red" : null;
        private string DescriptionClass => TitleClass;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per source position so Blazor's diff can match nodes
            // across renders; reordering or reusing them breaks that matching. The outer stack's
            // id attribute is tied to the ban's ID.
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "id", Ban.ID.ToString());
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudStack>(3);
                content.AddAttribute(4, "Row", true);
                content.AddAttribute(5, "Spacing", 2);
                content.AddAttribute(6, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudText>(7);
                    header.AddAttribute(8, "Typo", Typo.h4);
                    // Color here, and the delete button's Disabled state, call Ban.IsExpired() at
                    // render time, while the strike-through class uses the flag cached in
                    // OnParametersSet.
                    header.AddAttribute(9, "Color", Ban.IsExpired() ? Color.Surface : Color.Error);
                    header.AddAttribute(10, "Class", TitleClass);
                    header.AddAttribute(11, "ChildContent", (RenderFragment)(title =>
                    {
                        title.AddContent(12, Ban.Type.GetDisplayName());
                    }));
                    header.CloseComponent();
                    header.AddMarkupContent(13, "\n        ");
                    header.OpenComponent<MudSpacer>(14);
                    header.CloseComponent();
                    // The delete button is emitted only when UserContext.IsAdmin() returns true,
                    // and it is disabled once the ban has expired.
                    if (UserContext.IsAdmin())
                    {
                        header.OpenComponent<MudIconButton>(15);
                        header.AddAttribute(16, "Color", Color.Error);
                        header.AddAttribute(17, "Icon", Icons.Material.TwoTone.Delete);
                        header.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteClicked));
                        header.AddAttribute(19, "Size", Size.Small);
                        header.AddAttribute(20, "Disabled", Ban.IsExpired());
                        header.CloseComponent();
                    }
                }));
                content.CloseComponent();

                // Uses the description text cached from the ban type; the alert is skipped when
                // that text is null, empty or whitespace.
                if (!string.IsNullOrWhiteSpace(_banDescription))
                {
                    content.OpenComponent<MudAlert>(21);
                    content.AddAttribute(22, "Variant", Variant.Text);
                    content.AddAttribute(23, "Severity", Ban.IsExpired() ? Severity.Normal : Severity.Error);
                    content.AddAttribute(24, "Dense", true);
                    content.AddAttribute(25, "Class", DescriptionClass);
                    content.AddAttribute(26, "ChildContent", (RenderFragment)(description =>
                    {
                        description.AddContent(27, _banDescription);
                    }));
                    content.CloseComponent();
                }

                // The reason line appears only for a non-blank reason and is shown trimmed, so
                // leading or trailing whitespace never reaches the output.
                if (!string.IsNullOrWhiteSpace(Ban.Reason))
                {
                    content.OpenComponent<InfoFieldLine>(28);
                    content.AddAttribute(29, "BoldLabel", true);
                    content.AddAttribute(30, "Label", "Reason: ");
                    content.AddAttribute(31, "ChildContent", (RenderFragment)(reason =>
                    {
                        reason.AddContent(32, Ban.Reason.Trim());
                    }));
                    content.CloseComponent();
                }

                content.OpenComponent<InfoFieldLine>(33);
                content.AddAttribute(34, "BoldLabel", true);
                content.AddAttribute(35, "Label", "Issued: ");
                content.AddAttribute(36, "ChildContent", (RenderFragment)(issued =>
                {
                    issued.OpenComponent<InlineTimestamp>(37);
                    issued.AddAttribute(38, "Timestamp", Ban.IssuedAt);
                    issued.AddAttribute(39, "DisableHighlight", true);
                    issued.AddAttribute(40, "DisablePadding", true);
                    issued.AddAttribute(41, "EnableTooltip", true);
                    issued.AddAttribute(42, "Format", TimestampFormat.RelativeMediumPrecision);
                    issued.AddAttribute(43, "TooltipFormat", TimestampFormat.LongDateTime);
                    issued.CloseComponent();
                }));
                content.CloseComponent();
                content.AddMarkupContent(44, "\n        ");

                content.OpenComponent<InfoFieldLine>(45);
                content.AddAttribute(46, "BoldLabel", true);
                content.AddAttribute(47, "Label", "Duration: ");
                content.AddAttribute(48, "ChildContent", (RenderFragment)(duration =>
                {
                    // A ban with no Duration shows the infinity sign; the early return keeps
                    // InlineTimePeriod from being opened without a value.
                    if (!Ban.Duration.HasValue)
                    {
                        duration.AddContent(49, "∞");
                        return;
                    }
                    duration.OpenComponent<InlineTimePeriod>(50);
                    duration.AddAttribute(51, "Period", Ban.Duration.Value);
                    duration.AddAttribute(52, "DisableHighlight", true);
                    duration.AddAttribute(53, "DisablePadding", true);
                    duration.AddAttribute(54, "DisableUnderline", true);
                    duration.AddAttribute(55, "EnableTooltip", false);
                    duration.AddAttribute(56, "Format", TimePeriodFormat.MediumPrecision);
                    duration.CloseComponent();
                }));
                content.CloseComponent();

                // The label is chosen by comparing with DateTime.UtcNow when a render happens: an
                // expiration one hour ahead reads "Expires: ", and one a minute past reads
                // "Expired: ".
                if (Ban.ExpirationTime.HasValue)
                {
                    content.OpenComponent<InfoFieldLine>(57);
                    content.AddAttribute(58, "BoldLabel", true);
                    content.AddAttribute(59, "Label", Ban.ExpirationTime > DateTime.UtcNow ? "Expires: " : "Expired: ");
                    content.AddAttribute(60, "ChildContent", (RenderFragment)(expiration =>
                    {
                        expiration.OpenComponent<InlineTimestamp>(61);
                        expiration.AddAttribute(62, "Timestamp", Ban.ExpirationTime.Value);
                        expiration.AddAttribute(63, "DisableHighlight", true);
                        expiration.AddAttribute(64, "DisablePadding", true);
                        expiration.AddAttribute(65, "EnableTooltip", true);
                        expiration.AddAttribute(66, "Format", TimestampFormat.RelativeMediumPrecision);
                        expiration.AddAttribute(67, "TooltipFormat", TimestampFormat.LongDateTime);
                        expiration.CloseComponent();
                    }));
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            // Only a change of ID or expiration time refreshes the cache. For example, the same
            // ban passed again with an extended ExpirationTime recomputes _isExpired and sets
            // _dirty, while a change to another field such as Reason leaves _dirty unset.
            if (Ban.ID != _banID || Ban.ExpirationTime != _banExpiration)
            {
                _banID = Ban.ID;
                _banExpiration = Ban.ExpirationTime;
                _isExpired = Ban.IsExpired();
                _banDescription = Ban.Type.GetDescriptionText();
                _dirty = true;
            }
        }

        protected override bool ShouldRender()
        {
            // Returns true at most once for each change detected in OnParametersSet, because the
            // flag is cleared here; a later parent re-render with the same ID and expiration skips
            // this component. Blazor performs the first render whatever this returns.
            bool result = _dirty;
            _dirty = false;
            return result;
        }

        /// <summary>
        /// Passes the displayed Ban so the parent knows which entry was clicked.
        /// </summary>
        private Task OnDeleteClicked() => OnDeleteClick.InvokeAsync(Ban);
    }
}
