/*
 * Builds root-relative icon URLs for the factions under one image folder, with a property per
 * faction and a lookup that picks among them by StalcraftFaction value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace QuareRix.StalcraftClan.UI;

public static class FactionIcons
{
    /// <summary>
    /// Starts with a slash so each URL resolves against the site origin; for example Duty becomes
    /// /img/icons/factions/duty.webp.
    /// </summary>
    private const string _baseUrl = "/img/icons/factions";

    public static string LonersIconUrl => $"{_baseUrl}/loners.webp";
    public static string DutyIconUrl => $"{_baseUrl}/duty.webp";
    public static string FreedomIconUrl => $"{_baseUrl}/freedom.webp";
    public static string BanditsIconUrl => $"{_baseUrl}/bandits.webp";
    public static string MercenariesIconUrl => $"{_baseUrl}/mercenaries.webp";
    public static string CovenantIconUrl => $"{_baseUrl}/covenant.webp";

    /// <summary>
    /// Returns null for any value not listed.
    /// </summary>
    public static string? GetForFaction(StalcraftFaction faction) => faction switch
    {
        StalcraftFaction.Loners => LonersIconUrl,
        StalcraftFaction.Duty => DutyIconUrl,
        StalcraftFaction.Freedom => FreedomIconUrl,
        StalcraftFaction.Bandits => BanditsIconUrl,
        StalcraftFaction.Mercenaries => MercenariesIconUrl,
        StalcraftFaction.Covenant => CovenantIconUrl,
        _ => null
    };
}
