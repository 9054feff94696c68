/*
 * Renders a card holding a dense list of character links. Each link shows the character's name
 * with its faction logo and, optionally, a region chip. BuildRenderTree nests render fragments in
 * this order: paper, list, an optional centred title, then either one item per character or a
 * loading spinner, and finally any content the caller supplies below the list. A click on an item
 * goes through OnCharacterClick, which builds the character's page link and navigates there when
 * clicking is enabled. Items are keyed by GetCharacterKey so Blazor can match them across
 * re-renders when the list changes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Characters
{
    public class CharacterLinksList : ComponentBase
    {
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
        /// A null sequence is treated as empty, so the card then shows only the title and any
        /// content below the list.
        /// </summary>
        [Parameter, EditorRequired]
        public IEnumerable<CharacterLinkInfo> Characters { get; init; }
        [Parameter]
        public string Title { get; init; }
        /// <summary>
        /// Decides which side of the name the region chip goes on and how each row is justified; it
        /// does nothing to the chip when ShowRegion is false.
        /// </summary>
        [Parameter]
        public bool RegionOnLeft { get; init; }
        [Parameter]
        public bool ShowRegion { get; init; } = true;
        [Parameter]
        public bool Clickable { get; init; } = true;
        /// <summary>
        /// While true, a spinner placeholder replaces all character items and Characters is not
        /// read.
        /// </summary>
        [Parameter]
        public bool Loading { get; init; } = false;
        /// <summary>
        /// Rendered inside the paper after the list closes, so the paper's flex column with
        /// justify-space-between pushes it to the bottom of the card.
        /// </summary>
        [Parameter]
        public RenderFragment ContentBelowList { get; init; }

        /// <summary>
        /// With the chip on the left, the chip and then the name pack from the start of the row;
        /// otherwise SpaceBetween pushes the trailing chip to the far right.
        /// </summary>
        private MudBlazor.Justify ItemJustify => RegionOnLeft ? MudBlazor.Justify.FlexStart : MudBlazor.Justify.SpaceBetween;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, nameof(MudPaper.Elevation), 1);
            builder.AddComponentParameter(2, nameof(MudPaper.Class), "d-flex flex-column justify-space-between h-100 popular-characters-list");
            builder.AddAttribute(3, nameof(MudPaper.ChildContent), (RenderFragment)(paperContent =>
            {
                paperContent.OpenComponent<MudList<string>>(4);
                paperContent.AddComponentParameter(6, nameof(MudList<string>.Dense), true);
                paperContent.AddAttribute(7, nameof(MudList<string>.ChildContent), (RenderFragment)(listContent =>
                {
                    // A null, empty or whitespace-only title produces no subheader at all, rather
                    // than an empty heading.
                    if (!string.IsNullOrWhiteSpace(Title))
                    {
                        listContent.OpenComponent<MudListSubheader>(8);
                        listContent.AddAttribute(9, nameof(MudListSubheader.ChildContent), (RenderFragment)(headerContent =>
                        {
                            headerContent.OpenComponent<MudText>(10);
                            headerContent.AddComponentParameter(11, nameof(MudText.Typo), Typo.h4);
                            headerContent.AddComponentParameter(12, nameof(MudText.Align), Align.Center);
                            headerContent.AddComponentParameter(13, nameof(MudText.Class), "w-100");
                            headerContent.AddComponentParameter(14, nameof(MudText.GutterBottom), false);
                            headerContent.AddAttribute(15, nameof(MudText.ChildContent), (RenderFragment)(textContent => textContent.AddContent(16, Title)));
                            headerContent.CloseComponent();
                        }));
                        listContent.CloseComponent();
                    }

                    if (!Loading)
                    {
                        // In C# each foreach pass gets a fresh variable, so every click callback
                        // and fragment below captures its own character, not the last one.
                        foreach (CharacterLinkInfo character in Characters ?? Enumerable.Empty<CharacterLinkInfo>())
                        {
                            listContent.OpenComponent<MudListItem<string>>(17);
                            // Stops the browser's default click action so that only the
                            // OnCharacterClick navigation takes effect.
                            listContent.AddComponentParameter(18, nameof(MudListItem<string>.OnClickPreventDefault), true);
                            // The callback is attached even when Clickable is false; the Clickable
                            // check happens inside OnCharacterClick.
                            listContent.AddComponentParameter(19, nameof(MudListItem<string>.OnClick),
                                EventCallback.Factory.Create<MouseEventArgs>(this, () => OnCharacterClick(character)));
                            listContent.AddComponentParameter(20, nameof(MudListItem<string>.Dense), (bool?)true);
                            listContent.AddAttribute(21, nameof(MudListItem<string>.ChildContent), (RenderFragment)(itemContent =>
                            {
                                itemContent.OpenComponent<MudStack>(22);
                                itemContent.AddComponentParameter(23, nameof(MudStack.Row), true);
                                itemContent.AddComponentParameter(24, nameof(MudStack.Justify), (MudBlazor.Justify?)ItemJustify);
                                itemContent.AddComponentParameter(25, nameof(MudStack.Spacing), 3);
                                itemContent.AddComponentParameter(26, nameof(MudStack.Class), "flex-nowrap align-center align-content-center user-character-item");
                                itemContent.AddAttribute(27, nameof(MudStack.ChildContent), (RenderFragment)(stackContent =>
                                {
                                    // The chip is emitted either here, before the name, or after
                                    // the name further down, never both, because the two
                                    // RegionOnLeft conditions exclude each other.
                                    if (ShowRegion && RegionOnLeft)
                                        stackContent.AddContent(28, RenderRegionChip(character));

                                    stackContent.OpenComponent<StalcraftFactionText>(29);
                                    stackContent.AddComponentParameter(30, nameof(StalcraftFactionText.Typo), Typo.body1);
                                    stackContent.AddComponentParameter(31, nameof(StalcraftFactionText.Faction), character.Faction);
                                    stackContent.AddComponentParameter(32, nameof(StalcraftFactionText.ShowFactionLogo), true);
                                    stackContent.AddComponentParameter(33, nameof(StalcraftFactionText.UseFactionColor), false);
                                    stackContent.AddComponentParameter(34, nameof(StalcraftFactionText.Class), "user-character-name text-truncate");
                                    stackContent.AddComponentParameter(35, nameof(StalcraftFactionText.LogoClass), "mr-3");
                                    stackContent.AddAttribute(36, nameof(StalcraftFactionText.ChildContent), (RenderFragment)(nameContent => nameContent.AddContent(37, character.Name)));
                                    stackContent.CloseComponent();

                                    if (ShowRegion && !RegionOnLeft)
                                        stackContent.AddContent(38, RenderRegionChip(character));
                                }));
                                itemContent.CloseComponent();
                            }));
                            // Keys must be unique among the list items because Blazor rejects
                            // duplicate sibling keys. Two entries with the same ID would collide,
                            // and so would two entries without an ID that share a region and name.
                            listContent.SetKey(GetCharacterKey(character));
                            listContent.CloseComponent();
                        }
                    }
                    else
                    {
                        listContent.OpenElement(39, "div");
                        listContent.AddAttribute(40, "class", "w-100 d-flex align-center justify-center");
                        // The fixed height gives the placeholder a set size that does not depend
                        // on how many characters will load.
                        listContent.AddAttribute(41, "style", "height: 627px;");
                        listContent.OpenComponent<MudProgressCircular>(42);
                        listContent.AddComponentParameter(43, nameof(MudProgressCircular.Indeterminate), true);
                        listContent.AddComponentParameter(44, nameof(MudProgressCircular.Color), Color.Primary);
                        listContent.AddComponentParameter(45, nameof(MudProgressCircular.Style), "height: 300px; width: 300px; padding: 65px;");
                        listContent.CloseComponent();
                        listContent.CloseElement();
                    }
                }));
                paperContent.CloseComponent();

                if (ContentBelowList != null)
                    paperContent.AddContent(46, ContentBelowList);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses the ID when the reference has one; otherwise the key is built from the character's
        /// region and name.
        /// </summary>
        private object GetCharacterKey(ICharacterReference character)
        {
            if (character is IIdentifiable identity)
                return identity.ID;
            return new CharacterCacheKey(character.Region, character.Name);
        }

        private void OnCharacterClick(ICharacterReference character)
        {
            // Clicks on a non-clickable list still arrive here and are ignored, rather than the
            // handler being detached.
            if (!Clickable)
                return;
            // NavigateTo without forceLoad lets the router handle the character link inside the
            // running app.
            string link = LinkBuilder.GetCharacterLink(character);
            Navigation.NavigateTo(link);
        }

        /// <summary>
        /// Returns a standalone fragment, so its sequence numbers restart at 0 independently of the
        /// outer builder; it is inserted at sequence 28 or 38 depending on where the chip goes.
        /// </summary>
        private RenderFragment RenderRegionChip(ICharacterReference character)
            => (builder) =>
            {
                builder.OpenComponent<StalcraftRegionChip>(0);
                builder.AddComponentParameter(1, nameof(StalcraftRegionChip.Region), character.Region);
                builder.CloseComponent();
            };
    }
}
