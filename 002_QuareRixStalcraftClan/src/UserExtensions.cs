/*
 * Extension helpers on IUser for display names, roles, system-user identity, clan membership and
 * ban checks. Clan queries walk the user's characters and match each character's clan by ID, or by
 * region and tag. Rank checks filter those memberships and compare ranks by underlying enum value
 * through IsAtLeast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan
{
    public static class UserExtensions
    {
        /// <summary>Gets account display name, or login name if display name is not set.</summary>
        /// <param name="account">Account to get display name of</param>
        /// <returns>User's display name, or (fallback) login name</returns>
        public static string GetDisplayName(this IUser account)
        {
            // A null, empty or whitespace-only display name falls back to the login name, except
            // for the system user, which gets a fixed label.
            if (string.IsNullOrWhiteSpace(account.ExboDisplayName))
                return account.IsSystemUser() ? "System User" : account.ExboLoginName;
            else
                return account.ExboDisplayName;
        }

        public static bool HasRole(this IUser account, string role)
        {
            return account.Roles.Contains(role);
        }

        public static bool IsSystemUser(this IUser user)
        {
            return user.ID == SystemUserAccount.Instance.ID;
        }

        public static IClan GetCharacterClan(this IUser user, Guid characterID)
        {
            // First throws when no character has characterID; a null user or character list yields
            // null instead.
            return user?.Characters?.First(c => c.ID == characterID).Clan;
        }

        public static IClanMembership GetFirstClanMembership(this IUser user, Guid clanID)
        {
            // Of the user's characters in this clan, returns the membership with the earliest
            // JoinTime, or null when none match.
            return user?.Characters?
                .Where(c => c.Clan?.ID == clanID)
                .OrderBy(c => c.ClanMembership.JoinTime)
                .FirstOrDefault()?
                .ClanMembership;
        }

        public static IEnumerable<IClanMembership> GetClanMemberships(this IUser user, Guid clanID)
        {
            // The ?? turns a null user or character list into an empty sequence, so callers can
            // enumerate without a null check.
            return user?.Characters?
                .Where(c => c.Clan?.ID == clanID)
                .Select(c => c.ClanMembership)
                ?? Enumerable.Empty<IClanMembership>();
        }

        public static bool HasMinimumRankInClan(this IUser user, Guid clanID, StalcraftClanRank rank)
            => user.GetClanMemberships(clanID)
                .Any(m => m.Rank.IsAtLeast(rank));

        public static bool IsInClan(this IUser user, Guid clanID)
            => user.Characters.Any(c => c.Clan?.ID == clanID);

        public static bool IsInClan(this IUser user, StalcraftRegion region, string tag)
        {
            // The tag is upper-cased before the exact == comparison, so "abc" only matches a clan
            // whose Tag is "ABC".
            tag = tag.ToUpperInvariant();
            return user.Characters.Any(c => c.Clan is not null && c.Clan.Region == region && c.Clan.Tag == tag);
        }

        public static void ThrowIfBanned(this IUser user)
        {
            if (user.IsBanned)
                throw new UserBannedException();
        }
    }
}
