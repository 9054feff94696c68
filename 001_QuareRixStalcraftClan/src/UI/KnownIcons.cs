using MudBlazor;

namespace QuareRix.StalcraftClan.UI;

/// <summary>
/// Common direction icons, as SVG markup for MudIcon and button icons.
/// </summary>
public static class KnownIcons
{
    public const string Up = Icons.Material.Filled.KeyboardArrowUp;
    public const string Down = Icons.Material.Filled.KeyboardArrowDown;
}
