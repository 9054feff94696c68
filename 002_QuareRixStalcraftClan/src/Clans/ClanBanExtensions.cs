/*
 * A ban is expired only when it has an expiration time earlier than the current UTC time. A null
 * expiration never expires.
 */
using System;

namespace QuareRix.StalcraftClan.Clans
{
    public static class ClanBanExtensions
    {
        public static bool IsExpired(this IClanBan ban)
            => ban.ExpirationTime is not null && ban.ExpirationTime < DateTime.UtcNow;
    }
}
