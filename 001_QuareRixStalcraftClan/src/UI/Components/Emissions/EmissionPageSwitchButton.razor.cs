/*
 * Renders one MudButton that links to Href and highlights itself when Href is the page being
 * shown. OnParametersSet compares Href, minus its leading slashes, with the current base-relative
 * path and stores the result in _isCurrent. That flag drives the button's variant, ripple and icon
 * color during rendering. A click navigates only when the button is not already current, and it
 * then passes the event on to the parent's OnClick.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Emissions
{
    /// <summary>
    /// A convenience button for the <see cref="EmissionPageSwitch"/> component.
    /// </summary>
    public class EmissionPageSwitchButton : ComponentBase
    {
        private string _trimmedHref = default!;
        /// <summary>
        /// Set in OnParametersSet and read both by rendering and by the click handler, so it is
        /// refreshed only when parameters are set.
        /// </summary>
        private bool _isCurrent;
        [Parameter, EditorRequired]
        public RenderFragment ChildContent { get; set; }
        [Parameter, EditorRequired]
        public string Href { get; set; }
        [Parameter]
        public string? StartIcon { get; set; }
        [Parameter]
        public EventCallback<MouseEventArgs> OnClick { get; set; }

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

        private Variant ButtonVariant => _isCurrent ? Variant.Filled : Variant.Outlined;
        private Color IconColor => _isCurrent ? Color.Tertiary : Color.Primary;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Color", Color.Primary);
            builder.AddComponentParameter(2, "Variant", ButtonVariant);
            builder.AddComponentParameter(3, "Ripple", !_isCurrent);
            builder.AddComponentParameter(4, "StartIcon", StartIcon);
            builder.AddComponentParameter(5, "IconColor", IconColor);
            // Creating the callback with this as its receiver makes Blazor re-render this button
            // after the handler runs.
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickAsync));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => content.AddContent(8, ChildContent)));
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            // Example: Href "/emissions/statistics" becomes "emissions/statistics". This matches
            // when the browser is at the site base plus exactly that path. A trailing slash, a
            // query string or different letter casing makes the ordinal Equals comparison fail.
            _trimmedHref = Href.TrimStart('/');
            _isCurrent = _trimmedHref.Equals(Navigation.ToBaseRelativePath(Navigation.Uri));
            base.OnParametersSet();
        }

        private Task OnClickAsync(MouseEventArgs e)
        {
            // Clicking the current page's button skips navigation, but the parent's OnClick still
            // runs. An unset callback completes without doing anything.
            if (!_isCurrent)
                Navigation.NavigateTo(Href);

            return OnClick.InvokeAsync(e);
        }
    }
}
