/*
 * Renders a dense, text-variant MudAlert at normal severity telling the user they aren't in any
 * clan yet, with a full SVG element as its icon. The component has no parameters, so every render
 * produces identical output.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using MudBlazor;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.UI.Components.Auth
{
    public class NoUserClansAlert : ComponentBase
    {
        private const string AlertIcon = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>shield-off</title><path d=\"M1,4.27L2.28,3L20.5,21.22L19.23,22.5L17,20.25C15.57,21.57 13.87,22.54 12,23C6.84,21.74 3,16.55 3,11V6.27L1,4.27M12,1L21,5V11C21,13.28 20.35,15.5 19.23,17.41L5.65,3.82L12,1Z\" /></svg>";

        /// <summary>
        /// Each [Inject] property is filled from the service container when the component is
        /// created, and an unregistered service makes creation fail.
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
            builder.OpenComponent<MudAlert>(0);
            builder.AddComponentParameter(1, "Variant", Variant.Text);
            builder.AddComponentParameter(2, "Severity", Severity.Normal);
            builder.AddComponentParameter(3, "Icon", AlertIcon);
            builder.AddComponentParameter(4, "Dense", true);
            // ChildContent is a RenderFragment writing raw markup, and AddMarkupContent doesn't
            // HTML-encode its text, so this string has to stay static.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(6, "\n    You aren't in any clan yet.\n")));
            builder.CloseComponent();
        }
    }
}
