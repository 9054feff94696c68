/*
 * Checks whether clan settings hold an unexpired ban of a given type, with Global as a shorthand
 * case. A null ban list counts as no ban.
 */
using System.Linq;

namespace QuareRix.StalcraftClan.Clans
{
    public static class ClanSettingsExtensions
    {
        public static bool IsGloballyBanned(this IClanSettings settings)
            => HasBan(settings, ClanBanType.Global);

        public static bool HasBan(this IClanSettings settings, ClanBanType type)
            => settings.Bans?.Any(ban => ban.Type == type && !ban.IsExpired()) ?? false;
    }
}
