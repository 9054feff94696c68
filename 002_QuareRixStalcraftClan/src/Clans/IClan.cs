/*
 * Adds a name and faction to a clan's linkable tag and region.
 */
namespace QuareRix.StalcraftClan.Clans;

public interface IClan : ILinkableClan
{
    string Name { get; }
    StalcraftFaction Faction { get; }
}
