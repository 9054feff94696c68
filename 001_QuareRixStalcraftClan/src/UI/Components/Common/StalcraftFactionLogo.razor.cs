using Microsoft.AspNetCore.Components;

namespace QuareRix.StalcraftClan.UI.Components.Common
{
    public partial class StalcraftFactionLogo : ComponentBase
    {
        /// <summary>Faction of the logo to display</summary>
        [Parameter, EditorRequired]
        public StalcraftFaction Faction { get; init; }
        /// <summary>Size of the logo to display (both width and height). Defaults to 32.</summary>
        [Parameter]
        public int Size { get; init; } = 32;
        /// <summary>
        /// Extra classes are passed to the image as they are.
        /// </summary>
        [Parameter]
        public string Class { get; init; }
        /// <summary>
        /// Extra inline styles are passed to the image as they are.
        /// </summary>
        [Parameter]
        public string Style { get; init; }
    }
}
