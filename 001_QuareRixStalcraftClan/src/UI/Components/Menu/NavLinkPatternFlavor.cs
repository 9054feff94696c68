/*
 * Three flavors; None is zero, so it is the default value.
 */
namespace QuareRix.StalcraftClan.UI.Components.Menu;

public enum NavLinkPatternFlavor
{
    None,
    Regex,
    StalcraftClan
}
