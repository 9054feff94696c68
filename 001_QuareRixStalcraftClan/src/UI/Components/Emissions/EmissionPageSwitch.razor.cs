/*
 * Shows a MudBlazor button group with two links, one to the emission tracker at /emissions and one
 * to the statistics page at /emissions/statistics. Each link is an EmissionPageSwitchButton, which
 * checks by itself whether it matches the current address and styles itself to match.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Emissions
{
    /// <summary>
    /// A component to switch between Emissions and Statistics pages.
    /// </summary>
    public class EmissionPageSwitch : ComponentBase
    {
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
            builder.OpenComponent<MudButtonGroup>(0);
            // With OverrideStyles off, each child button keeps its own Variant. This is how the
            // current page's button shows as filled and the other as outlined.
            builder.AddComponentParameter(1, "OverrideStyles", false);
            // The two buttons are built inside the group's ChildContent fragment, using the inner
            // builder passed to it rather than the outer one.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<EmissionPageSwitchButton>(3);
                group.AddComponentParameter(4, "Href", "/emissions");
                group.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, "Emission Tracker")));
                group.CloseComponent();

                group.OpenComponent<EmissionPageSwitchButton>(8);
                group.AddComponentParameter(9, "Href", "/emissions/statistics");
                group.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, "Emission Statistics")));
                group.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
