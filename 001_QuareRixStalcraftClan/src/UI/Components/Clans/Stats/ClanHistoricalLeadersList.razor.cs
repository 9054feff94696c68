/*
 * Renders a card listing a clan's past leaders from a history sequence. It drops the first entry,
 * shows the next five, and keeps the rest behind a Show More button and a collapse.
 * OnParametersSet splits History into the _latest and _older arrays and records whether extra
 * entries exist. BuildRenderTree reads only those fields plus Loading, Region, Class and
 * ClanCreatedTimestamp. Each row is rendered by ClanHistoricalLeadersListItem, and a
 * LeaderChangeEpochNote under the list receives the clan creation time. Clicking the button flips
 * _showMore, and the component re-renders with the older entries inside the expanded collapse.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Stats
{
    public class ClanHistoricalLeadersList : ComponentBase
    {
        private const string CrownIcon = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>crown</title><path d=\"M5 16L3 5L8.5 10L12 4L15.5 10L21 5L19 16H5M19 19C19 19.6 18.6 20 18 20H6C5.4 20 5 19.6 5 19V18H19V19Z\" /></svg>";

        [Parameter, EditorRequired]
        public IEnumerable<ClanLeadersHistoricalDataInfo> History { get; init; }
        [Parameter, EditorRequired]
        public StalcraftRegion Region { get; init; }
        [Parameter, EditorRequired]
        public DateTime ClanCreatedTimestamp { get; init; }
        [Parameter]
        public bool Loading { get; init; }
        [Parameter]
        public string Class { get; init; }

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Whether the older entries are revealed. Only the Show More click sets it, and only a
        /// parameter set that leaves six or fewer entries clears it, so an expanded list stays
        /// expanded across later parameter updates that still hold more than six entries.
        /// </summary>
        private bool _showMore;
        /// <summary>
        /// True only when History has more than six entries, meaning at least one entry beyond the
        /// skipped first and the five shown.
        /// </summary>
        private bool _hasMore;
        /// <summary>
        /// Arrays copied from History on each parameter set. The render code reads these snapshots,
        /// not the original sequence.
        /// </summary>
        private IEnumerable<ClanLeadersHistoricalDataInfo> _latest;
        private IEnumerable<ClanLeadersHistoricalDataInfo> _older;

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // A null History counts as zero. Count and the Skip calls below each enumerate History
            // separately, so the sequence is read several times per parameter set.
            int count = History?.Count() ?? 0;
            // With zero or one entry there is nothing after the first entry, so both lists are
            // cleared and BuildRenderTree renders nothing at all.
            if (count <= 1)
            {
                _hasMore = false;
                _showMore = false;
                _latest = null;
                _older = null;
                return;
            }
            // Entry 0 is excluded and entries 1 to 5 are copied. Example: nine entries give
            // _latest indices 1 to 5 and _older indices 6 to 8. Four entries give three latest
            // rows and no older list.
            _latest = History.Skip(1).Take(5).ToArray();
            // Six or fewer entries fit entirely in _latest, so neither the button nor the collapse
            // is rendered.
            if (count <= 6)
            {
                _hasMore = false;
                _showMore = false;
                _older = null;
                return;
            }
            _older = History.Skip(6).ToArray();
            _hasMore = true;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A null or empty _latest produces no card: no header, list or epoch note.
            if (_latest?.Any() != true)
                return;

            // Each call site has its own constant sequence number so the diff can match frames
            // between renders. New calls need numbers not already used in this method.
            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, nameof(MudCard.Elevation), 2);
            builder.AddComponentParameter(2, nameof(MudCard.Class), Class);
            builder.AddComponentParameter(3, nameof(MudCard.ChildContent), (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(4);
                card.AddComponentParameter(5, nameof(MudCardHeader.Class), "pb-0 px-5");
                card.AddComponentParameter(6, nameof(MudCardHeader.CardHeaderContent), (RenderFragment)(header =>
                {
                    header.OpenComponent<MudStack>(7);
                    header.AddComponentParameter(8, nameof(MudStack.Row), true);
                    header.AddComponentParameter(9, nameof(MudStack.Spacing), 3);
                    header.AddComponentParameter(10, nameof(MudStack.Class), "align-center");
                    header.AddComponentParameter(11, nameof(MudStack.ChildContent), (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudIcon>(12);
                        stack.AddComponentParameter(13, nameof(MudIcon.Size), Size.Medium);
                        stack.AddComponentParameter(14, nameof(MudIcon.Color), Color.Default);
                        stack.AddComponentParameter(15, nameof(MudIcon.Icon), CrownIcon);
                        stack.CloseComponent();
                        stack.OpenComponent<MudText>(17);
                        stack.AddComponentParameter(18, nameof(MudText.Typo), Typo.h5);
                        stack.AddComponentParameter(19, nameof(MudText.Color), Color.Default);
                        stack.AddComponentParameter(20, nameof(MudText.ChildContent), (RenderFragment)(text => text.AddContent(21, "Past Leaders")));
                        stack.CloseComponent();
                    }));
                    header.CloseComponent();
                }));
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(23);
                card.AddComponentParameter(24, nameof(MudCardContent.ChildContent), (RenderFragment)(content =>
                {
                    content.OpenComponent<MudList<string>>(25);
                    content.AddComponentParameter(27, nameof(MudList<string>.Class), "pt-0");
                    content.AddComponentParameter(28, nameof(MudList<string>.ChildContent), (RenderFragment)(list =>
                    {
                        // While Loading is set, a spinner replaces the rows. The header and the
                        // epoch note below the list still render.
                        if (!Loading)
                        {
                            foreach (ClanLeadersHistoricalDataInfo entry in _latest)
                            {
                                list.OpenComponent<ClanHistoricalLeadersListItem>(29);
                                list.AddComponentParameter(30, nameof(ClanHistoricalLeadersListItem.LeaderName), entry.LeaderName);
                                list.AddComponentParameter(31, nameof(ClanHistoricalLeadersListItem.Region), Region);
                                list.AddComponentParameter(32, nameof(ClanHistoricalLeadersListItem.UntilTimestamp), entry.LocalLastTimestamp);
                                // Rows are keyed by LastTimestamp so the diff keeps each item's
                                // instance when entries shift. Blazor rejects duplicate keys among
                                // siblings, so timestamps must differ within each group.
                                list.SetKey(entry.LastTimestamp);
                                list.CloseComponent();
                            }
                            if (_hasMore)
                            {
                                if (!_showMore)
                                {
                                    // The button exists only until it is clicked. Its handler is
                                    // bound to this component through EventCallback, so setting
                                    // _showMore triggers a re-render that removes the button and
                                    // expands the collapse.
                                    list.OpenComponent<MudButton>(33);
                                    list.AddComponentParameter(34, nameof(MudButton.Variant), Variant.Filled);
                                    list.AddComponentParameter(35, nameof(MudButton.Color), Color.Surface);
                                    list.AddComponentParameter(36, nameof(MudButton.OnClick), EventCallback.Factory.Create<MouseEventArgs>(this, _ => { _showMore = true; }));
                                    list.AddComponentParameter(37, nameof(MudButton.DropShadow), false);
                                    list.AddComponentParameter(38, nameof(MudButton.FullWidth), true);
                                    list.AddComponentParameter(39, nameof(MudButton.ChildContent), (RenderFragment)(button => button.AddContent(40, "Show More")));
                                    list.CloseComponent();
                                }
                                list.OpenComponent<MudCollapse>(41);
                                list.AddComponentParameter(42, nameof(MudCollapse.Expanded), _showMore);
                                list.AddComponentParameter(43, nameof(MudCollapse.ChildContent), (RenderFragment)(collapse =>
                                {
                                    // Older rows are not built while the collapse is closed. They
                                    // enter the render tree only after Show More.
                                    if (!_showMore)
                                        return;
                                    foreach (ClanLeadersHistoricalDataInfo entry in _older)
                                    {
                                        collapse.OpenComponent<ClanHistoricalLeadersListItem>(44);
                                        collapse.AddComponentParameter(45, nameof(ClanHistoricalLeadersListItem.LeaderName), entry.LeaderName);
                                        collapse.AddComponentParameter(46, nameof(ClanHistoricalLeadersListItem.Region), Region);
                                        collapse.AddComponentParameter(47, nameof(ClanHistoricalLeadersListItem.UntilTimestamp), entry.LocalLastTimestamp);
                                        collapse.SetKey(entry.LastTimestamp);
                                        collapse.CloseComponent();
                                    }
                                }));
                                list.CloseComponent();
                            }
                        }
                        else
                        {
                            list.OpenElement(48, "div");
                            list.AddAttribute(49, "class", "d-flex flex-row justify-center text-align-center w-100");
                            list.OpenComponent<MudProgressCircular>(50);
                            list.AddComponentParameter(51, nameof(MudProgressCircular.Indeterminate), true);
                            list.AddComponentParameter(52, nameof(MudProgressCircular.Color), Color.Primary);
                            list.AddComponentParameter(53, nameof(MudProgressCircular.Size), Size.Large);
                            list.CloseComponent();
                            list.CloseElement();
                        }
                    }));
                    content.CloseComponent();

                    content.OpenElement(55, "div");
                    content.AddAttribute(56, "class", "text-align-center");
                    content.OpenComponent<LeaderChangeEpochNote>(57);
                    // This parameter is passed by its string name, so renaming ClanCreationDate on
                    // LeaderChangeEpochNote would fail only at runtime.
                    content.AddComponentParameter(58, "ClanCreationDate", ClanCreatedTimestamp);
                    content.CloseComponent();
                    content.CloseElement();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
