/*
 * Maps each StalcraftFaction value to a fixed hex color string through the switch in
 * GetHtmlColorCodeForFaction, while the per-faction properties expose the same strings one by one.
 */
namespace QuareRix.StalcraftClan.UI;

public static class FactionColors
{
    public static string LonersHtmlColorCode => "#FEBC5A";
    public static string DutyHtmlColorCode => "#E63231";
    public static string FreedomHtmlColorCode => "#3EE763";
    public static string BanditsHtmlColorCode => "#8D8D8D";
    public static string MercenariesHtmlColorCode => "#688DFC";
    public static string CovenantHtmlColorCode => "#B258FE";

    /// <summary>
    /// Any value outside the six named factions, such as an integer cast to the enum, yields null,
    /// so callers must handle a missing color.
    /// </summary>
    public static string? GetHtmlColorCodeForFaction(StalcraftFaction faction) => faction switch
    {
        StalcraftFaction.Loners => LonersHtmlColorCode,
        StalcraftFaction.Duty => DutyHtmlColorCode,
        StalcraftFaction.Freedom => FreedomHtmlColorCode,
        StalcraftFaction.Bandits => BanditsHtmlColorCode,
        StalcraftFaction.Mercenaries => MercenariesHtmlColorCode,
        StalcraftFaction.Covenant => CovenantHtmlColorCode,
        _ => null
    };
}
