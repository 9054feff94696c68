/*
 * Renders one past leader as a clickable dense list item with the leader name as a link and an
 * "Until" timestamp. The timestamp shows relative text with a full date-time tooltip.
 * OnParametersSet copies Region, LeaderName and UntilTimestamp into private fields and marks the
 * item dirty when any of them changed. ShouldRender consumes that flag, so the item repaints only
 * after a real parameter change. The character link is built from the cached region and name, and
 * both the name link and a click on the item lead to it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Stats
{
    public class ClanHistoricalLeadersListItem : ComponentBase
    {
        [Parameter, EditorRequired]
        public StalcraftRegion Region { get; init; }
        [Parameter, EditorRequired]
        public string LeaderName { get; init; }
        [Parameter, EditorRequired]
        public DateTime UntilTimestamp { get; init; }

        [Inject]
        private NavigationManager Navigation { get; set; }
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Copies of the last-seen parameter values, compared with incoming values to detect a
        /// change.
        /// </summary>
        private StalcraftRegion _region;
        private string _leaderName;
        private DateTime _untilTimestamp;
        /// <summary>
        /// Set when any parameter differs from its cached copy and cleared again by ShouldRender.
        /// </summary>
        private bool _dirty;

        /// <summary>
        /// Built from the cached fields rather than the parameters. The two are equal once
        /// OnParametersSet has run.
        /// </summary>
        private string CharacterLink => LinkBuilder.GetCharacterLink(_region, _leaderName, false);

        protected override void OnParametersSet()
        {
            // DateTime inequality compares ticks only, so a timestamp that differs just in Kind
            // does not mark the item dirty.
            if (_region != Region || _untilTimestamp != UntilTimestamp || _leaderName != LeaderName)
            {
                _region = Region;
                _untilTimestamp = UntilTimestamp;
                _leaderName = LeaderName;
                _dirty = true;
            }
            base.OnParametersSet();
        }

        protected override bool ShouldRender()
        {
            // Returns the flag once and resets it, so a later render request with unchanged
            // parameters is skipped, including the request that follows a click callback. The
            // first render still happens, because Blazor does not consult ShouldRender for it.
            bool shouldRender = _dirty;
            _dirty = false;
            return shouldRender;
        }

        /// <summary>
        /// Navigates to the same cached link used as the name's Href, so a click on the row and a
        /// click on the name reach the same page.
        /// </summary>
        private void OnClick() => Navigation.NavigateTo(CharacterLink);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudListItem<string>>(0);
            // Asks for the default browser action on the item click to be prevented. Navigation is
            // then done through OnClick instead.
            builder.AddComponentParameter(1, nameof(MudListItem<string>.OnClickPreventDefault), true);
            builder.AddComponentParameter(2, nameof(MudListItem<string>.Dense), (bool?)true);
            builder.AddComponentParameter(3, nameof(MudListItem<string>.OnClick), EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            builder.AddComponentParameter(4, nameof(MudListItem<string>.ChildContent), (RenderFragment)(item =>
            {
                item.OpenComponent<MudStack>(5);
                item.AddComponentParameter(6, nameof(MudStack.Row), false);
                item.AddComponentParameter(7, nameof(MudStack.Spacing), 1);
                item.AddComponentParameter(8, nameof(MudStack.Class), "flex-nowrap user-character-item");
                item.AddComponentParameter(9, nameof(MudStack.ChildContent), (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudText>(10);
                    stack.AddComponentParameter(11, nameof(MudText.Typo), Typo.body1);
                    stack.AddComponentParameter(12, nameof(MudText.Color), Color.Default);
                    stack.AddComponentParameter(13, nameof(MudText.ChildContent), (RenderFragment)(name =>
                    {
                        name.OpenElement(14, "b");
                        name.OpenComponent<MudLink>(15);
                        name.AddComponentParameter(16, nameof(MudLink.Typo), Typo.inherit);
                        name.AddComponentParameter(17, nameof(MudLink.Color), Color.Info);
                        name.AddComponentParameter(18, nameof(MudLink.Href), CharacterLink);
                        name.AddComponentParameter(19, nameof(MudLink.ChildContent), (RenderFragment)(link => link.AddContent(20, LeaderName)));
                        name.CloseComponent();
                        name.CloseElement();
                    }));
                    stack.CloseComponent();

                    stack.OpenComponent<MudText>(22);
                    stack.AddComponentParameter(23, nameof(MudText.Typo), Typo.body2);
                    stack.AddComponentParameter(24, nameof(MudText.ChildContent), (RenderFragment)(until =>
                    {
                        // Raw markup: the bold label and the whitespace after it are emitted
                        // exactly as written, before the timestamp.
                        until.AddMarkupContent(25, "<b>Until </b>\n            ");
                        until.OpenComponent<InlineTimestamp>(26);
                        // The InlineTimestamp parameters are set by string name, so each name must
                        // match the component's parameter exactly or the mismatch surfaces only at
                        // runtime.
                        until.AddComponentParameter(27, "Timestamp", UntilTimestamp);
                        until.AddComponentParameter(28, "Format", TimestampFormat.RelativeMediumPrecision);
                        until.AddComponentParameter(29, "DisableHighlight", true);
                        until.AddComponentParameter(30, "EnableTooltip", true);
                        until.AddComponentParameter(31, "TooltipFormat", TimestampFormat.FullDateTime);
                        until.CloseComponent();
                    }));
                    stack.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
