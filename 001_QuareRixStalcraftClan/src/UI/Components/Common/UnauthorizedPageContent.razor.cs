/*
 * Renders a fixed notice for unauthorized visitors: a centered vertical stack holding a heading
 * and a fluid image, written straight into the render tree. No rendered value depends on state or
 * parameters.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace QuareRix.StalcraftClan.UI.Components.Common;

public class UnauthorizedPageContent : ComponentBase
{
    [Inject]
    private global::QuareRix.StalcraftClan.Security.IUserContext UserContext { get; set; } = null!;
    [Inject]
    private IRenderLocation RenderLocation { get; set; } = null!;

    [Inject]
    private Utilities.ICdnUrlResolver CdnUrlResolver { get; set; } = null!;

    [Inject]
    private global::QuareRix.StalcraftClan.Security.ITypedAuthorizationService AuthService { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are constants so Blazor's diffing can match frames between renders.
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Class", "mt-8");
        builder.AddComponentParameter(2, "Justify", (Justify?)Justify.Center);
        builder.AddComponentParameter(3, "AlignItems", (AlignItems?)AlignItems.Center);
        builder.AddComponentParameter(4, "Spacing", 2);
        // The fragment runs when MudStack renders its child content, not during this method.
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(6, "<h1>Get out of here, Stalker!</h1>\n    ");
            content.OpenComponent<CdnMudImage>(7);
            content.AddComponentParameter(8, "Alt", "Unauthorized");
            content.AddComponentParameter(9, "Fluid", true);
            // The path is passed unchanged to CdnMudImage.
            content.AddComponentParameter(10, "Src", "/img/stalker-merc-alr-stop.webp");
            content.AddComponentParameter(11, "Class", "mt-8");
            // Each Close must pair with its Open, inner before outer.
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
