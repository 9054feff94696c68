/*
 * Renders a canonical link element whose href follows the current page address unless an Override
 * value is supplied. The address is read on initialization and on every parameter update. A
 * LocationChanged subscription refreshes it and re-renders on client-side navigation, and the
 * subscription is removed on disposal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Common.Meta
{
    public class CanonicalURL : ComponentBase, IDisposable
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

        private string _url;

        [Parameter]
        public string Override { get; init; }

        protected override void OnInitialized()
        {
            // Seeds the address before the first parameter pass; OnParametersSet then replaces it
            // with Override when one is set.
            _url = Navigation.Uri;
            Navigation.LocationChanged += OnLocationChanged;
            base.OnInitialized();
        }

        protected override void OnParametersSet() => UpdateURL(Navigation.Uri);

        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            UpdateURL(e.Location);
            // Navigation events don't re-render the component on their own, so a render is
            // requested here.
            StateHasChanged();
        }

        private void UpdateURL(string location)
        {
            // An empty-string Override still wins over the location, and then the whitespace check
            // in BuildRenderTree suppresses the link entirely.
            _url = Override != null ? Override : location;
        }

        void IDisposable.Dispose()
        {
            // Without this, the navigation service keeps calling the handler of a disposed
            // component on later navigations.
            Navigation.LocationChanged -= OnLocationChanged;
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (!String.IsNullOrWhiteSpace(_url))
            {
                __builder.OpenElement(0, "link");
                __builder.AddAttribute(1, "rel", "canonical");
                __builder.AddAttribute(2, "href", _url);
                __builder.CloseElement();
            }
        }
    }
}
