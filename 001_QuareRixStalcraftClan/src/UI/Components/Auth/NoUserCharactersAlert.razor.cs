/*
 * Renders a dense, text-variant MudAlert at normal severity telling the user they have no
 * characters yet, with an inline SVG fragment as its icon. The render tree is built by hand, takes
 * no parameters and produces the same output on every render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using MudBlazor;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.UI.Components.Auth
{
    public class NoUserCharactersAlert : ComponentBase
    {
        private const string AlertIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><g><path d=\"M8.65,5.82C9.36,4.72,10.6,4,12,4c2.21,0,4,1.79,4,4c0,1.4-0.72,2.64-1.82,3.35L8.65,5.82z M20,17.17 c-0.02-1.1-0.63-2.11-1.61-2.62c-0.54-0.28-1.13-0.54-1.77-0.76L20,17.17z M21.19,21.19L2.81,2.81L1.39,4.22l8.89,8.89 c-1.81,0.23-3.39,0.79-4.67,1.45C4.61,15.07,4,16.1,4,17.22V20h13.17l2.61,2.61L21.19,21.19z\"/></g>";

        /// <summary>
        /// Blazor sets each [Inject] property from the service container before the first render,
        /// and component creation throws if a service type isn't registered.
        /// </summary>
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers 0 to 6 are fixed literals so the renderer can match frames between
            // renders when diffing, so they must stay constant rather than computed.
            builder.OpenComponent<MudAlert>(0);
            builder.AddComponentParameter(1, "Variant", Variant.Text);
            builder.AddComponentParameter(2, "Severity", Severity.Normal);
            builder.AddComponentParameter(3, "Icon", AlertIcon);
            builder.AddComponentParameter(4, "Dense", true);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(6, "\n    You have no characters yet.\n")));
            builder.CloseComponent();
        }
    }
}
