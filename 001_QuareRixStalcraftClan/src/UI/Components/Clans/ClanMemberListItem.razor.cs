/*
 * Renders one dense, clickable list row for a clan member. The row shows the rank's display name,
 * then the bold character name as a link, and, when a join time is supplied, a "Since" line with a
 * short date and a long date-time tooltip. Clicking anywhere on the row navigates to the same
 * character link used by the anchor. The name is coloured differently for the Leader rank than for
 * every other rank.
 */
#nullable enable
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.UI.Components.Clans
{
    public class ClanMemberListItem : ComponentBase
    {
        [Inject]
        private NavigationManager Navigation { get; set; } = default!;
        [Inject]
        private IUserContext UserContext { get; set; } = default!;
        [Inject]
        private IRenderLocation RenderLocation { get; set; } = default!;
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; } = default!;
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; } = default!;

        [Parameter]
        [EditorRequired]
        public string CharacterName { get; init; } = default!;
        [Parameter]
        [EditorRequired]
        public StalcraftRegion Region { get; init; } = default!;
        [Parameter]
        [EditorRequired]
        public StalcraftClanRank Rank { get; init; } = default!;
        /// <summary>
        /// Optional. When it is null the "Since" line is left out, as happens with the leader-only
        /// rows built from clan data alone.
        /// </summary>
        [Parameter]
        public DateTime? JoinTime { get; init; }

        /// <summary>
        /// Leader maps to Info, and every other rank maps to Tertiary.
        /// </summary>
        private Color CharacterNameColor => Rank == StalcraftClanRank.Leader ? Color.Info : Color.Tertiary;
        /// <summary>
        /// Recomputed on each access from Region and CharacterName. The link Href and the row click
        /// both use it, so they always point to the same target.
        /// </summary>
        private string CharacterLink => LinkBuilder.GetCharacterLink(Region, CharacterName);

        /// <summary>
        /// Gives the whole row the same destination as the name link, so a click outside the link
        /// text still navigates.
        /// </summary>
        private void OnClick() => Navigation.NavigateTo(CharacterLink);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudListItem<string>>(0);
            builder.AddComponentParameter(1, "OnClickPreventDefault", true);
            builder.AddComponentParameter(2, "Dense", true);
            // Passing this as the receiver makes the component re-render after the handler runs.
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudStack>(5);
                item.AddComponentParameter(6, "Row", false);
                item.AddComponentParameter(7, "Spacing", 1);
                item.AddComponentParameter(8, "Class", "flex-nowrap user-character-item");
                item.AddAttribute(9, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudText>(10);
                    stack.AddComponentParameter(11, "Typo", Typo.body1);
                    stack.AddComponentParameter(12, "Color", Color.Default);
                    stack.AddAttribute(13, "ChildContent", (RenderFragment)(text =>
                    {
                        // The rank's display name comes first, ahead of the bold, coloured
                        // character link.
                        text.OpenElement(14, "text");
                        text.AddContent(15, StalcraftClanRankExtensions.GetDisplayName(Rank));
                        text.CloseElement();
                        text.AddMarkupContent(16, "\n            ");
                        text.OpenElement(17, "b");
                        text.OpenComponent<MudLink>(18);
                        text.AddComponentParameter(19, "Typo", Typo.inherit);
                        text.AddComponentParameter(20, "Color", CharacterNameColor);
                        text.AddComponentParameter(21, "Href", CharacterLink);
                        text.AddAttribute(22, "ChildContent", (RenderFragment)(link =>
                        {
                            link.AddContent(23, CharacterName);
                        }));
                        text.CloseComponent();
                        text.CloseElement();
                    }));
                    stack.CloseComponent();
                    // The "Since" block exists only when a join time was supplied.
                    if (JoinTime.HasValue)
                    {
                        stack.OpenComponent<MudText>(24);
                        stack.AddComponentParameter(25, "Typo", Typo.body2);
                        stack.AddAttribute(26, "ChildContent", (RenderFragment)(joined =>
                        {
                            joined.AddMarkupContent(27, "<b>Since </b>\n                ");
                            joined.OpenComponent<InlineTimestamp>(28);
                            // JoinTime.Value is read only inside the HasValue branch. It shows as
                            // a short date inline and as a long date-time in the tooltip.
                            joined.AddComponentParameter(29, "Timestamp", JoinTime.Value);
                            joined.AddComponentParameter(30, "Format", TimestampFormat.ShortDate);
                            joined.AddComponentParameter(31, "DisableHighlight", true);
                            joined.AddComponentParameter(32, "EnableTooltip", true);
                            joined.AddComponentParameter(33, "TooltipFormat", TimestampFormat.LongDateTime);
                            joined.CloseComponent();
                        }));
                        stack.CloseComponent();
                    }
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
