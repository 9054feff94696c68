/*
 * Combines region and name inputs with a search button and a progress bar, and turns a search into
 * a character reference. The name lives in this component's _name field, which
 * CharacterSearchInputs keeps up to date through NameChanged. Region is passed down to the inputs
 * and relayed upward through RegionChanged so a parent can bind it. A search starts from either
 * the Enter key in the inputs or the button. OnSearchClicked checks the name for the current
 * region, stores the region as the last selected preference, optionally navigates to the character
 * page, and then raises SearchClicked.
 */
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.UI.Components.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Characters
{
    public class CharacterSearchForm : ComponentBase
    {
        /// <summary>
        /// SVG path markup handed to MudButton as its end icon.
        /// </summary>
        private const string SearchIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

        /// <summary>
        /// Held here rather than as a parameter; each input in the name field updates it through
        /// the NameChanged callback.
        /// </summary>
        private string _name;

        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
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
        [Parameter]
        public string ButtonText { get; init; } = "Go";
        [Parameter]
        public bool Loading { get; init; }
        [Parameter]
        public bool NavigateOnButtonClick { get; init; }
        [Parameter]
        public EventCallback<ICharacterReference> SearchClicked { get; init; }
        /// <summary>
        /// OnRegionChangedAsync assigns it before the parent is notified, so validation and the
        /// button state use the new region at once.
        /// </summary>
        [Parameter]
        public StalcraftRegion Region { get; set; } = StalcraftRegion.EU;
        [Parameter]
        public EventCallback<StalcraftRegion> RegionChanged { get; init; }

        /// <summary>
        /// Evaluated on every render, so the button's disabled state follows the current name and
        /// region; the same name is checked again whenever the region changes.
        /// </summary>
        public bool IsNameValid => CharacterNameValidator.IsNameValid(_name, Region);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, nameof(MudGrid.Class), "align-content-center align-stretch mt-4");
            builder.AddAttribute(2, nameof(MudGrid.ChildContent), (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<CharacterSearchInputs>(3);
                gridContent.AddComponentParameter(4, nameof(CharacterSearchInputs.Class), "main-page-background");
                gridContent.AddComponentParameter(5, nameof(CharacterSearchInputs.IsLoading), Loading);
                gridContent.AddComponentParameter(6, nameof(CharacterSearchInputs.OnEnterPress),
                    EventCallback.Factory.Create<KeyboardEventArgs>(this, new Func<Task>(OnSearchClicked)));
                gridContent.AddComponentParameter(7, nameof(CharacterSearchInputs.Region), Region);
                gridContent.AddComponentParameter(8, nameof(CharacterSearchInputs.RegionChanged),
                    EventCallback.Factory.Create<StalcraftRegion>(this, new Func<StalcraftRegion, Task>(OnRegionChangedAsync)));
                gridContent.AddComponentParameter(9, nameof(CharacterSearchInputs.Name), _name);
                // The callback is created with this component as its receiver, so Blazor
                // re-renders the form after each change, which recomputes IsNameValid for the
                // button.
                gridContent.AddComponentParameter(10, nameof(CharacterSearchInputs.NameChanged),
                    EventCallback.Factory.Create<string>(this, new Action<string>(value => _name = value)));
                gridContent.CloseComponent();

                gridContent.OpenComponent<MudItem>(12);
                gridContent.AddComponentParameter(13, nameof(MudItem.xs), 12);
                gridContent.AddComponentParameter(14, nameof(MudItem.Class), "pt-0 mb-2");
                gridContent.AddAttribute(15, nameof(MudItem.ChildContent), (RenderFragment)(itemContent =>
                {
                    itemContent.OpenComponent<MudButton>(16);
                    itemContent.AddComponentParameter(17, nameof(MudButton.Variant), Variant.Filled);
                    itemContent.AddComponentParameter(18, nameof(MudButton.EndIcon), SearchIcon);
                    itemContent.AddComponentParameter(19, nameof(MudButton.OnClick),
                        EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OnSearchClicked)));
                    itemContent.AddComponentParameter(20, nameof(MudButton.FullWidth), true);
                    // Disabled while loading or when the name fails validation. The Enter key path
                    // has no button, so OnSearchClicked repeats the name check itself.
                    itemContent.AddComponentParameter(21, nameof(MudButton.Disabled), Loading || !IsNameValid);
                    itemContent.AddAttribute(22, nameof(MudButton.ChildContent), (RenderFragment)(buttonContent => buttonContent.AddContent(23, ButtonText)));
                    itemContent.CloseComponent();

                    itemContent.OpenComponent<HidingProgressLinear>(25);
                    itemContent.AddComponentParameter(26, nameof(HidingProgressLinear.Color), Color.Primary);
                    itemContent.AddComponentParameter(27, nameof(HidingProgressLinear.Indeterminate), true);
                    // Hide is the inverse of Loading, so the bar shows only while a search is in
                    // progress.
                    itemContent.AddComponentParameter(28, nameof(HidingProgressLinear.Hide), !Loading);
                    itemContent.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private Task OnRegionChangedAsync(StalcraftRegion region)
        {
            // Assigned before notifying, so this component's state changes even if the parent does
            // not bind RegionChanged.
            Region = region;
            return RegionChanged.InvokeAsync(Region);
        }

        private async Task OnSearchClicked()
        {
            // An invalid name ends the search silently, with no preference update, navigation or
            // callback.
            if (!IsNameValid)
                return;

            // Saving the region before navigating means it is recorded even when the click leaves
            // the page.
            await RegionPreferencesProvider.UpdateLastSelectedSingleRegionAsync(Region);
            if (NavigateOnButtonClick)
            {
                // Built from the region and _name exactly as typed.
                string link = LinkBuilder.GetCharacterLink(Region, _name);
                Navigation.NavigateTo(link);
            }
            // Raised after any navigation, with a new CharacterLinkInfo built from the same name
            // and region as the link.
            await SearchClicked.InvokeAsync(new CharacterLinkInfo(_name, Region));
        }
    }
}
