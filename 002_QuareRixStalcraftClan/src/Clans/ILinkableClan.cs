/*
 * The minimal clan identity: an ID plus a tag and region.
 */
namespace QuareRix.StalcraftClan.Clans;

public interface ILinkableClan : IIdentifiable
{
    string Tag { get; }
    StalcraftRegion Region { get; }
}
