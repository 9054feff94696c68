/*
 * Renders a navigation list of clan links, each showing a faction logo, an optional bracketed tag,
 * the clan name and a region chip, with an optional search box under the list. OnParametersSet
 * caches Items ordered by Region then Tag, rebuilt only when Same reports a difference, and
 * derives the filtered view from that cache. OnNameFilterChanged updates the search text and
 * derives the view again. BuildRenderTree reads only the cached fields and writes no state. Each
 * link is keyed by clan ID, and nothing is drawn while the sorted list is null or empty.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;

namespace QuareRix.StalcraftClan.UI.Components.Menu
{
    public class MainMenuClanList : ComponentBase
    {
        /// <summary>
        /// Raw search text from the text field; null or whitespace disables filtering. Only
        /// OnNameFilterChanged assigns it.
        /// </summary>
        private string? _searchFilter = null;
        /// <summary>
        /// Items copied into an array ordered by Region then Tag. It feeds filtering and decides
        /// whether anything renders at all.
        /// </summary>
        private IEnumerable<IClan>? _sortedItems;
        /// <summary>
        /// Clans from _sortedItems whose tag or name contains the trimmed filter, or the same array
        /// when the filter is blank. It is set whenever _sortedItems is set.
        /// </summary>
        private IEnumerable<IClan>? _filteredItems;

        /// <summary>Clans to show in the list</summary>
        [Parameter, EditorRequired]
        public required IEnumerable<IClan> Items { get; init; }

        /// <summary>If true, will show search box at the bottom of the list.</summary>
        [Parameter]
        public bool ShowSearch { get; init; } = false;

        [Inject]
        private IUserContext UserContext { get; set; } = null!;
        [Inject]
        private IRenderLocation RenderLocation { get; set; } = null!;
        [Inject]
        private UI.Utilities.ICdnUrlResolver CdnUrlResolver { get; set; } = null!;
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; } = null!;

        /// <summary>
        /// The sequence numbers are literals bound to each call site, which lets the renderer diff
        /// frames across renders. They must stay constant and unique when markup is added or moved.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Emptiness is tested on the unfiltered list, so a search with no matches still
            // renders the search box and lets the user undo it.
            if (_sortedItems == null || !_sortedItems.Any())
                return;

            // _filteredItems is non-null here because OnParametersSet assigns it in the same step
            // as _sortedItems.
            foreach (IClan clan in _filteredItems!)
            {
                builder.OpenComponent<MudNavLink>(0);
                builder.AddComponentParameter(1, "Href", StalcraftClan.Utilities.LinkBuilder.GetClanLink(clan, false));
                // NavLinkMatch.All highlights the link only when the entire current URL equals the
                // href.
                builder.AddComponentParameter(2, "Match", NavLinkMatch.All);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(linkContent =>
                {
                    linkContent.OpenComponent<MudStack>(4);
                    linkContent.AddComponentParameter(5, "Row", true);
                    linkContent.AddComponentParameter(6, "Justify", (Justify?)Justify.SpaceBetween);
                    linkContent.AddComponentParameter(7, "Spacing", 1);
                    linkContent.AddComponentParameter(8, "Class", "flex-nowrap align-center align-content-center user-clan-item");
                    // An outer row spreads its children to both ends, putting the logo, tag and
                    // name group on the left and the region chip on the right. The inner group
                    // carries text-truncate so a long name shortens instead of pushing the chip
                    // out of line.
                    linkContent.AddAttribute(9, "ChildContent", (RenderFragment)(outerStackContent =>
                    {
                        outerStackContent.OpenComponent<MudStack>(10);
                        outerStackContent.AddComponentParameter(11, "Row", true);
                        outerStackContent.AddComponentParameter(12, "Justify", (Justify?)Justify.FlexStart);
                        outerStackContent.AddComponentParameter(13, "Spacing", 1);
                        outerStackContent.AddComponentParameter(14, "Class", "flex-nowrap align-center align-content-center text-truncate");
                        outerStackContent.AddAttribute(15, "ChildContent", (RenderFragment)(innerStackContent =>
                        {
                            innerStackContent.OpenComponent<StalcraftFactionLogo>(16);
                            innerStackContent.AddComponentParameter(17, "Faction", clan.Faction);
                            innerStackContent.AddComponentParameter(18, "Size", 32);
                            innerStackContent.AddComponentParameter(19, "Class", "user-clan-faction-logo");
                            innerStackContent.CloseComponent();

                            // A null, empty or whitespace tag skips the whole bracketed element,
                            // so no empty "[]" appears.
                            if (!string.IsNullOrWhiteSpace(clan.Tag))
                            {
                                innerStackContent.OpenComponent<MudText>(20);
                                innerStackContent.AddComponentParameter(21, "Typo", Typo.inherit);
                                innerStackContent.AddComponentParameter(22, "Class", "clan-tag");
                                innerStackContent.AddAttribute(23, "ChildContent", (RenderFragment)(tagContent =>
                                {
                                    // The tag is written as three text frames. A tag of "ABC"
                                    // displays as "[ABC]".
                                    tagContent.AddContent(24, "[");
                                    tagContent.AddContent(25, clan.Tag);
                                    tagContent.AddContent(26, "]");
                                }));
                                innerStackContent.CloseComponent();
                            }

                            innerStackContent.OpenComponent<MudText>(27);
                            innerStackContent.AddComponentParameter(28, "Typo", Typo.inherit);
                            innerStackContent.AddComponentParameter(29, "Class", "text-truncate");
                            innerStackContent.AddAttribute(30, "ChildContent", (RenderFragment)(nameContent =>
                            {
                                nameContent.AddContent(31, clan.Name);
                            }));
                            innerStackContent.CloseComponent();
                        }));
                        outerStackContent.CloseComponent();
                        outerStackContent.AddMarkupContent(32, "\n                ");
                        outerStackContent.OpenComponent<StalcraftRegionChip>(33);
                        outerStackContent.AddComponentParameter(34, "Region", clan.Region);
                        outerStackContent.AddComponentParameter(35, "Size", Size.Small);
                        outerStackContent.CloseComponent();
                    }));
                    linkContent.CloseComponent();
                }));
                // Keying the link by clan ID lets diffing keep each rendered link tied to its clan
                // when filtering removes or reorders entries, rather than matching links by
                // position.
                builder.SetKey(clan.ID);
                builder.CloseComponent();
            }

            if (ShowSearch)
            {
                builder.OpenComponent<MudTextField<string>>(36);
                builder.AddComponentParameter(37, "Value", _searchFilter);
                builder.AddComponentParameter(38, "Margin", Margin.Dense);
                builder.AddComponentParameter(39, "Variant", Variant.Outlined);
                builder.AddComponentParameter(40, "Label", "Search");
                builder.AddComponentParameter(41, "Class", "drawer-background nav-nested-item");
                // Bound to this component, so Blazor re-renders it after OnNameFilterChanged. The
                // 200 ms debounce holds back ValueChanged until typing pauses.
                builder.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.Create<string>(this, OnNameFilterChanged));
                builder.AddComponentParameter(43, "Clearable", true);
                builder.AddComponentParameter(44, "DebounceInterval", 200d);
                builder.AddComponentParameter(45, "MaxLength", 128);
                builder.AddComponentParameter(46, "Adornment", Adornment.End);
                builder.AddComponentParameter(47, "AdornmentIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                builder.CloseComponent();
            }
        }

        protected override void OnParametersSet()
        {
            // Sorting and filtering are redone only when Same returns false for the incoming Items
            // against the cache. Otherwise the existing arrays, and with them the user's filter
            // result, are kept.
            if (!this.Items.Same(_sortedItems, true))
            {
                // Within a region, clans are ordered by tag, not by name.
                _sortedItems = Items.OrderBy(c => c.Region).ThenBy(c => c.Tag).ToArray();
                ApplySearchFilter();
            }
            base.OnParametersSet();
        }

        private void ApplySearchFilter()
        {
            // filter by tag or name filter
            if (string.IsNullOrWhiteSpace(_searchFilter))
            {
                _filteredItems = _sortedItems;
                return;
            }

            // The trimmed text is matched against tag or name, ignoring case under the current
            // culture. Example: "ab" matches a clan tagged "XAB" even if its name lacks "ab", and
            // a clan named "Abyss" whatever its tag.
            string filter = _searchFilter.Trim();
            _filteredItems = _sortedItems!
                .Where(c => c.Tag.Contains(filter, StringComparison.CurrentCultureIgnoreCase) || c.Name.Contains(filter, StringComparison.CurrentCultureIgnoreCase))
                .ToArray(); // buffer
        }

        private void OnNameFilterChanged(string? value)
        {
            // A repeated value returns without recomputing. Clearing the field sends null or empty
            // text, which restores the full list through ApplySearchFilter.
            if (value == _searchFilter)
                return;
            
            _searchFilter = value;
            ApplySearchFilter();
        }
    }
}
