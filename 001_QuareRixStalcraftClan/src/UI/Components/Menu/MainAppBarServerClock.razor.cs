/*
 * Shows the server time for the user's preferred Stalcraft region as an app-bar button whose click
 * toggles a time popover. The region is read from the preferences provider whenever parameters are
 * set. On the client it is also kept current through the provider's PreferencesChanged event,
 * which OnInitialized subscribes to and Dispose removes. Unsupported regions fall back to EU. When
 * rendering on the server, the button is disabled and the popover is wrapped in ClientOnly.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Components.Menu
{
    public class MainAppBarServerClock : ComponentBase, IDisposable
    {
        /// <summary>
        /// Region passed to the time text. After UpdateRegion it is either a supported region or
        /// EU.
        /// </summary>
        private StalcraftRegion _region;
        /// <summary>
        /// Open state of the popover. The button click toggles it, and the popover's OpenChanged
        /// callback writes it back.
        /// </summary>
        private bool _popoverOpen;

        [Parameter]
        public Color Color { get; init; } = Color.Inherit;
        [Parameter]
        public string Class { get; init; }

        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        protected override void OnInitialized()
        {
            // Only client renders subscribe. Dispose uses the matching location check, so the
            // subscribe and unsubscribe stay paired.
            if (RenderLocation.IsClient)
                RegionPreferencesProvider.PreferencesChanged += OnRegionPreferencesChanged;
            base.OnInitialized();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Re-read on every parameter set, so a parent re-render also picks up the stored
            // preference, not only the event.
            StalcraftRegion regionPref = await RegionPreferencesProvider.GetPreferredSingleRegionAsync();
            UpdateRegion(regionPref);
            await base.OnParametersSetAsync();
        }

        private void OnRegionPreferencesChanged(object sender, RegionPreferences preferences)
        {
            UpdateRegion(preferences.SingleRegion);
            // The change comes from the provider's event rather than from this component's own
            // lifecycle or UI callbacks, so a re-render has to be requested explicitly.
            StateHasChanged();
        }

        private void UpdateRegion(StalcraftRegion region)
        {
            // For example, a stored preference whose IsSupported() returns false makes the clock
            // show EU time instead.
            _region = region.IsSupported() ? region : StalcraftRegion.EU;
        }

        public void Dispose()
        {
            // Server renders never subscribed in OnInitialized, so there is nothing to remove.
            if (RenderLocation.IsServer)
                return;
                
            try
            {
                RegionPreferencesProvider.PreferencesChanged -= OnRegionPreferencesChanged;
            }
            catch { /* disposal failure shouldnt block anything else */ }
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MudBlazor.MudButton>(0);
            __builder.AddComponentParameter(1, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color));
            __builder.AddComponentParameter(2, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(MudBlazor.Variant.Text));
            __builder.AddComponentParameter(3, "StartIcon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11.99 2C6.47 2 2 6.48 2 12s4.47 10 9.99 10C17.52 22 22 17.52 22 12S17.52 2 11.99 2zM12 20c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8z\"/><path d=\"M12.5 7H11v6l5.25 3.15.75-1.23-4.5-2.67z\"/>"));
            // Clickable only when not server-rendered, which matches the popover being rendered
            // inside ClientOnly.
            __builder.AddComponentParameter(4, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(RenderLocation.IsServer));
            // Flips the open state. Because the callback's receiver is this component, the
            // component re-renders after the click and passes the new value to the popover.
            __builder.AddComponentParameter(5, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => this._popoverOpen = !this._popoverOpen)));
            __builder.AddComponentParameter(6, "Class", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Class));
            __builder.AddAttribute(7, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<StalcraftServerTimeText>(8);
                // The time text always follows _region, so a preference change re-renders it with
                // the new region.
                __builder2.AddComponentParameter(9, "Region", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<QuareRix.StalcraftClan.StalcraftRegion>(_region));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(10, "\n\n    ");
                // The popover is produced only through ClientOnly, so whether it appears during
                // server rendering is decided by that component.
                __builder2.OpenComponent<QuareRix.StalcraftClan.UI.Components.Rendering.ClientOnly>(11);
                __builder2.AddAttribute(12, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<StalcraftServerTimePopover>(13);
                    __builder3.AddComponentParameter(14, "AnchorOrigin", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Origin>(Origin.BottomCenter));
                    __builder3.AddComponentParameter(15, "TransformOrigin", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Origin>(Origin.TopCenter));
                    __builder3.AddComponentParameter(16, "Open", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_popoverOpen));
                    // Two-way binding: when the popover reports a new open state, _popoverOpen is
                    // updated to match, so the next button click toggles from the correct value.
                    __builder3.AddComponentParameter(17, "OpenChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<bool>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _popoverOpen = __value, _popoverOpen))));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }
}
