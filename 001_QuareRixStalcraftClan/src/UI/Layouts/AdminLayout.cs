/*
 * Nested inside BaseLayout, it pushes an admin menu into that layout's Menus section and wraps the
 * routed page body, both inside the AdminOnly component. The menu's open state lives in this
 * component and is bound two-way to AdminMenu, so a change made on either side is seen by the
 * other on the next render. Authorized users get the admin panel title, a meta flag that turns off
 * search indexing, and the page itself; the NotAuthorized fragment renders the page-not-found
 * component in its place.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI;
using QuareRix.StalcraftClan.UI.Components.Admin;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Utilities;
using static Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers;

namespace QuareRix.StalcraftClan.UI.Layouts;

[Layout(typeof(BaseLayout))]
public class AdminLayout : LayoutComponentBase
{
    /// <summary>
    /// Written only by the OpenChanged callback below and passed back to AdminMenu as its Open
    /// parameter on each render.
    /// </summary>
    private bool _adminMenuOpen;

    [Inject]
    private ICdnUrlResolver CdnUrlResolver { get; set; } = default!;
    [Inject]
    private ITypedAuthorizationService AuthService { get; set; } = default!;

    /// <summary>
    /// The sequence numbers passed to the builder are fixed per call site so Blazor's diffing can
    /// match frames between renders; they must stay unique and in ascending order within this
    /// method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Section content appears wherever BaseLayout places its Menus outlet, not at this point
        // in the layout's markup.
        __builder.OpenComponent<Microsoft.AspNetCore.Components.Sections.SectionContent>(0);
        __builder.AddComponentParameter(1, "SectionId", TypeCheck<object>(BaseLayout.SectionIDs.Menus));
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::QuareRix.StalcraftClan.UI.Security.Components.AdminOnly>(3);
            __builder2.AddAttribute(4, "ChildContent", (RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<global::QuareRix.StalcraftClan.UI.Components.Admin.AdminMenu>(5);
                __builder3.AddComponentParameter(6, "Open", TypeCheck<bool>(_adminMenuOpen));
                __builder3.AddComponentParameter(7, "OpenChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(
                    this,Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>(
                        this, __value => _adminMenuOpen = __value, _adminMenuOpen)));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(8, "\n\n");
        __builder.OpenComponent<global::QuareRix.StalcraftClan.UI.Security.Components.AdminOnly>(9);
        __builder.AddAttribute(10, "ChildContent", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::QuareRix.StalcraftClan.UI.Components.Common.Meta.PageMeta>(11);
            __builder2.AddComponentParameter(12, "Title", TypeCheck<string>(AppTitleBuilder.AdminPanelTitle()));
            __builder2.AddComponentParameter(13, "SeoIndex", TypeCheck<bool>(false));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(14, "\n        ");
            __builder2.AddContent(15, Body);
        }));
        // Passed as AdminOnly's NotAuthorized content, so users who fail the check see the
        // not-found page and not the admin body.
        __builder.AddAttribute(16, "NotAuthorized", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::QuareRix.StalcraftClan.UI.Pages.PageNotFound>(17);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
