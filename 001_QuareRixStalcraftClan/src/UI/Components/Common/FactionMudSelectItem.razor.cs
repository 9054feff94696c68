/*
 * Exposes one required StalcraftFaction parameter, named Faction, to a MudBlazor-based select item
 * component.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace QuareRix.StalcraftClan.UI.Components.Common
{
    public partial class FactionMudSelectItem : ComponentBase
    {
        [Parameter, EditorRequired]
        public StalcraftFaction Faction { get; set; }
    }
}
