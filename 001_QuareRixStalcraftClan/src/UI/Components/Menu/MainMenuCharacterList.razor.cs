/*
 * Renders a navigation list of character links, each showing the character's name beside a region
 * chip, with an optional search box under the list. OnParametersSet keeps a cached array of Items
 * ordered by Region then Name, rebuilt only when Same reports a difference, and then recomputes
 * the filtered view from it. OnNameFilterChanged stores new search text and recomputes that same
 * view. BuildRenderTree reads only these cached fields, so the flow is parameters, then sort, then
 * filter, then render. Nothing is drawn, the search box included, while the sorted list is null or
 * empty.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;

namespace QuareRix.StalcraftClan.UI.Components.Menu
{
    public class MainMenuCharacterList : ComponentBase
    {
        /// <summary>
        /// Search text as last received from the text field; null or whitespace means no filtering.
        /// Only OnNameFilterChanged writes it.
        /// </summary>
        private string? _searchFilter = null;
        /// <summary>
        /// Array copy of Items ordered by Region then Name. It is the source for filtering and the
        /// emptiness check that suppresses all output.
        /// </summary>
        private IEnumerable<ICharacterReference>? _sortedItems;
        /// <summary>
        /// Subset of _sortedItems whose names contain the trimmed filter, or the very same array
        /// when the filter is blank. It is assigned in every path that assigns _sortedItems.
        /// </summary>
        private IEnumerable<ICharacterReference>? _filteredItems;

        /// <summary>Character references to show in the list</summary>
        [Parameter, EditorRequired]
        public required IEnumerable<ICharacterReference> Items { get; init; }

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
        /// Sequence numbers are fixed literals tied to each call site so the renderer can match
        /// frames between renders. Keep them constant and unique when editing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Checks the unfiltered list, so a filter that matches nothing still leaves the search
            // box on screen for the user to change or clear.
            if (_sortedItems == null || !_sortedItems.Any())
                return;

            // The null-forgiving operator depends on _filteredItems having been set together with
            // _sortedItems in OnParametersSet.
            foreach (ICharacterReference character in _filteredItems!)
            {
                builder.OpenComponent<MudNavLink>(0);
                builder.AddComponentParameter(1, "Href", StalcraftClan.Utilities.LinkBuilder.GetCharacterLink(character, false));
                // NavLinkMatch.All marks the link active only when the whole current URL matches
                // the href, not just a prefix.
                builder.AddComponentParameter(2, "Match", NavLinkMatch.All);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(linkContent =>
                {
                    linkContent.OpenComponent<MudStack>(4);
                    linkContent.AddComponentParameter(5, "Row", true);
                    linkContent.AddComponentParameter(6, "Justify", (Justify?)Justify.SpaceBetween);
                    linkContent.AddComponentParameter(7, "Spacing", 1);
                    linkContent.AddComponentParameter(8, "Class", "flex-nowrap align-center align-content-center user-character-item");
                    linkContent.AddAttribute(9, "ChildContent", (RenderFragment)(stackContent =>
                    {
                        stackContent.OpenComponent<MudText>(10);
                        stackContent.AddComponentParameter(11, "Typo", Typo.inherit);
                        stackContent.AddComponentParameter(12, "Class", "text-truncate");
                        stackContent.AddAttribute(13, "ChildContent", (RenderFragment)(textContent =>
                        {
                            textContent.AddContent(14, character.Name);
                        }));
                        stackContent.CloseComponent();
                        // Adds a whitespace text node between the name and the region chip.
                        stackContent.AddMarkupContent(15, "\n            ");
                        stackContent.OpenComponent<StalcraftRegionChip>(16);
                        stackContent.AddComponentParameter(17, "Region", character.Region);
                        stackContent.AddComponentParameter(18, "Size", Size.Small);
                        stackContent.CloseComponent();
                    }));
                    linkContent.CloseComponent();
                }));
                builder.CloseComponent();
            }

            if (ShowSearch)
            {
                builder.OpenComponent<MudTextField<string>>(19);
                builder.AddComponentParameter(20, "Value", _searchFilter);
                builder.AddComponentParameter(21, "Margin", Margin.Dense);
                builder.AddComponentParameter(22, "Variant", Variant.Outlined);
                builder.AddComponentParameter(23, "Label", "Search");
                builder.AddComponentParameter(24, "Class", "drawer-background nav-nested-item");
                // The callback is created with this component as receiver, so after
                // OnNameFilterChanged runs Blazor re-renders this component with the new filtered
                // list. With DebounceInterval set to 200, the field waits for a 200 ms pause in
                // typing before it raises ValueChanged.
                builder.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<string>(this, OnNameFilterChanged));
                builder.AddComponentParameter(26, "Clearable", true);
                builder.AddComponentParameter(27, "DebounceInterval", 200d);
                builder.AddComponentParameter(28, "MaxLength", 128);
                builder.AddComponentParameter(29, "Adornment", Adornment.End);
                builder.AddComponentParameter(30, "AdornmentIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                builder.CloseComponent();
            }
        }

        protected override void OnParametersSet()
        {
            // The array is re-sorted and re-filtered only when Same returns false. Otherwise the
            // cached sort and the current filter result are kept.
            if (!this.Items.Same(_sortedItems, true))
            {
                // ToArray runs the ordering once, so later enumerations don't repeat it or re-read
                // a lazy source.
                _sortedItems = Items.OrderBy(c => c.Region).ThenBy(c => c.Name).ToArray();
                ApplySearchFilter();
            }
            base.OnParametersSet();
        }

        private void ApplySearchFilter()
        {
            // filter by name filter
            if (string.IsNullOrWhiteSpace(_searchFilter))
            {
                _filteredItems = _sortedItems;
                return;
            }

            // Example: "  sta " trims to "sta", and under CurrentCultureIgnoreCase it matches a
            // name such as "Stalker".
            string filter = _searchFilter.Trim();
            _filteredItems = _sortedItems!
                .Where(c => c.Name.Contains(filter, StringComparison.CurrentCultureIgnoreCase))
                .ToArray(); // buffer
        }

        private void OnNameFilterChanged(string? value)
        {
            // An unchanged value returns early, so the filter is not recomputed. Clearing the box
            // gives null or empty text, which makes ApplySearchFilter show every item.
            if (value == _searchFilter)
                return;
            
            _searchFilter = value;
            ApplySearchFilter();
        }
    }
}
