using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using MudBlazor.Utilities;
using QuareRix.StalcraftClan.Items;
using QuareRix.StalcraftClan.UI.Items;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Components.Common.StalcraftItems
{
    /// <summary>
    /// Inline item name coloured by the item's rank, with an optional icon. The item is loaded from
    /// <see cref="IStalcraftItemProvider"/> unless ItemData is given; without ChildContent, or with
    /// AutoFixName, the item's own name is shown.
    /// </summary>
    public class StalcraftItemLink : ComponentBase
    {
        private StalcraftItemInfo _item;

        [Parameter, EditorRequired]
        public string ItemID { get; init; }
        /// <summary>Preloaded item data; when given, nothing is loaded.</summary>
        [Parameter]
        public StalcraftItemInfo ItemData { get; init; }
        /// <summary>Region to load the item for; Unknown uses the visitor's preferred region.</summary>
        [Parameter]
        public StalcraftRegion Region { get; init; }
        [Parameter]
        public bool ShowItemIcon { get; init; }
        /// <summary>Replaces ChildContent with the item's real name once it is known.</summary>
        [Parameter]
        public bool AutoFixName { get; init; }
        [Parameter]
        public StalcraftItemRank? ForceRankColor { get; init; }
        [Parameter]
        public RenderFragment ChildContent { get; init; }

        [Inject]
        private IStalcraftItemProvider ItemProvider { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferences { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            _item = ItemData;
            if (_item == null && !string.IsNullOrWhiteSpace(ItemID))
            {
                StalcraftRegion region = Region != StalcraftRegion.Unknown
                    ? Region
                    : await RegionPreferences.GetPreferredSingleRegionAsync();
                try
                {
                    _item = await ItemProvider.GetAsync(region, ItemID);
                }
                catch (Exception)
                {
                    // The link still shows its own text when the item can't be loaded.
                    _item = null;
                }
            }
            await base.OnParametersSetAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            StalcraftItemRank rank = ForceRankColor ?? _item?.RankColor ?? StalcraftItemRank.Default;
            string name = _item?.Name?.GetTranslation();
            bool useItemName = name != null && (AutoFixName || ChildContent == null);

            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", new CssBuilder("d-inline-flex align-baseline gap-1")
                .AddClass(rank.GetColorCssClass())
                .Build());
            if (ShowItemIcon && !string.IsNullOrWhiteSpace(_item?.IconURL))
            {
                builder.OpenElement(2, "img");
                builder.AddAttribute(3, "src", _item.IconURL);
                builder.AddAttribute(4, "alt", name ?? ItemID);
                builder.AddAttribute(5, "class", "inline-icon");
                builder.AddAttribute(6, "style", "height: 1.2em;");
                builder.CloseElement();
            }
            builder.OpenElement(7, "b");
            if (useItemName)
                builder.AddContent(8, name);
            else if (ChildContent != null)
                builder.AddContent(9, ChildContent);
            else
                builder.AddContent(10, ItemID);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
