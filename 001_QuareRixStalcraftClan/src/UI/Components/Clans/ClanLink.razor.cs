/*
 * Renders a clan as its tag and/or name inside StalcraftFactionText, which can add the faction
 * logo and colour. A clan that is not deleted is wrapped in a MudLink to the address from
 * LinkBuilder.GetClanLink. A deleted clan is shown as struck-through text with no link. Both paths
 * take their inner content from RenderText, which prefers ChildContent and otherwise follows
 * DisplayTag and DisplayName.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans;

public class ClanLink : ComponentBase
{
    /// <summary>
    /// Clan is read during every render for its faction, name and tag.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public IClan Clan { get; init; }

    /// <summary>Whether to display clan's faction logo.</summary>
    [Parameter] public bool ShowFactionLogo { get; init; } = true;
    /// <summary>Whether to use faction's color for clan's name/tag.</summary>
    [Parameter] public bool UseFactionColor { get; init; } = true;
    /// <summary>Whether to display clan's tag.</summary>
    [Parameter] public bool DisplayTag { get; init; } = true;
    /// <summary>Whether to display clan's name.</summary>
    [Parameter] public bool DisplayName { get; init; } = true;
    /// <summary>Whether to display clan as strikethrough (deleted).</summary>
    [Parameter] public bool Deleted { get; init; }
    /// <summary>Whether to display clan as disabled.</summary>
    [Parameter] public bool Disabled { get; init; }

    /// <summary>
    /// Typo is passed only to the MudLink, so it has no effect when Deleted is set.
    /// </summary>
    [Parameter] public MudBlazor.Typo Typo { get; init; }
    [Parameter] public RenderFragment ChildContent { get; init; }

    [Inject] private IUserContext UserContext { get; set; }
    [Inject] private IRenderLocation RenderLocation { get; set; }
    [Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
    [Inject] private ITypedAuthorizationService AuthService { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (!Deleted)
        {
            __builder.OpenComponent<MudLink>(0);
            __builder.AddComponentParameter(1, "Href", LinkBuilder.GetClanLink(Clan, false));
            __builder.AddComponentParameter(2, "Typo", Typo);
            // Within this branch Deleted is false, so only Disabled can make the link disabled.
            __builder.AddComponentParameter(3, "Disabled", Deleted || Disabled);
            __builder.AddAttribute(4, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<StalcraftFactionText>(5);
                __builder2.AddComponentParameter(6, "Faction", Clan.Faction);
                __builder2.AddComponentParameter(7, "ShowFactionLogo", ShowFactionLogo);
                __builder2.AddComponentParameter(8, "UseFactionColor", UseFactionColor);
                __builder2.AddAttribute(9, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.AddContent(10, RenderText());
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            return;
        }

        // Deleted clans get the same faction styling but no link, with the text wrapped in a
        // strike element.
        __builder.OpenComponent<StalcraftFactionText>(11);
        __builder.AddComponentParameter(12, "Faction", Clan.Faction);
        __builder.AddComponentParameter(13, "ShowFactionLogo", ShowFactionLogo);
        __builder.AddComponentParameter(14, "UseFactionColor", UseFactionColor);
        __builder.AddAttribute(15, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenElement(16, "strike");
            __builder2.AddContent(17, RenderText());
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// If both DisplayTag and DisplayName are false, the first check wins and only the name is
    /// shown. For example, with DisplayName false and tag ABC, the output is "[ABC]".
    /// </summary>
    private RenderFragment RenderText()
    {
        // if custom content is set, render it
        if (ChildContent is not null)
            return ChildContent;

        // otherwise, render the correct one, depending on show tag/show name
        return DisplayTag == false
            ? (RenderFragment)(__builder => { __builder.AddContent(0, Clan.Name); })
            : DisplayName == false
                ? (RenderFragment)(__builder => { __builder.AddContent(0, "["); __builder.AddContent(1, Clan.Tag); __builder.AddContent(2, "]"); })
                : (RenderFragment)(__builder => { __builder.AddContent(0, Clan.GetNameWithTag()); });
    }
}
