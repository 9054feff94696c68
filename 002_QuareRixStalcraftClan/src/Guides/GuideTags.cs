/*
 * Tag strings for guides; nameof makes Quest equal "Quest", while the faction tags drop the
 * Faction prefix.
 */
namespace QuareRix.StalcraftClan.Guides;

public static class GuideTags
{
    public const string Quest = nameof(Quest);
    public const string Stalcraft = nameof(Stalcraft);
    public const string StalcraftClan = nameof(StalcraftClan);
    public const string FactionBandits = "Bandits";
    public const string FactionLoners = "Loners";
}
