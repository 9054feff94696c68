/*
 * A clan's settings, identified by ID: its list of bans and its rank permissions.
 */
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Clans;

public interface IClanSettings : IIdentifiable
{
    IEnumerable<IClanBan> Bans { get; }
    IClanRankPermissions RankPermissions { get; }
}
