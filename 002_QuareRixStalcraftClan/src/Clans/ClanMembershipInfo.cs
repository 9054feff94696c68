/*
 * Records one character's membership in a clan: a rank fixed at construction, plus a character
 * name and join time set through init. Two memberships are equal when rank and join time match
 * exactly and names match ignoring case. The hash uses only rank and name. This stays consistent
 * with equality because equal objects share both.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>Stores information about character's membership in a clan.</summary>
    [PrerenderingJsonConverter<ClanMembershipInfo>]
    public sealed class ClanMembershipInfo : IEquatable<ClanMembershipInfo>, IClanMembership
    {
        /// <summary>Rank of the character.</summary>
        [JsonProperty("rank")]
        public StalcraftClanRank Rank { get; }
        /// <summary>Name of the character.</summary>
        [JsonProperty("name")]
        public string? CharacterName { get; init; }
        /// <summary>When did the character join this clan.</summary>
        [JsonProperty("joinTime")]
        public DateTime JoinTime { get; init; }

        [JsonConstructor]
        public ClanMembershipInfo(StalcraftClanRank rank)
        {
            this.Rank = rank;
        }

        public override bool Equals(object? obj)
            => this.Equals(obj as ClanMembershipInfo);

        /// <summary>
        /// Names compare with OrdinalIgnoreCase, so "Ann" and "ANN" with the same rank and join
        /// time count as the same membership.
        /// </summary>
        public bool Equals(ClanMembershipInfo? other)
        {
            return other != null
                && this.Rank == other.Rank
                && this.CharacterName.Equals(other.CharacterName, StringComparison.OrdinalIgnoreCase)
                && this.JoinTime == other.JoinTime;
        }

        /// <summary>
        /// With rank hash r and case-insensitive name hash n, the result is r + 13 * n, which wraps
        /// on overflow in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
            => this.Rank.GetHashCode() + 13 * this.CharacterName!.GetHashCode(StringComparison.OrdinalIgnoreCase);

        public static bool operator ==(ClanMembershipInfo? left, ClanMembershipInfo? right) => EqualityComparer<ClanMembershipInfo>.Default.Equals(left, right);
        public static bool operator !=(ClanMembershipInfo? left, ClanMembershipInfo? right) => !(left == right);
    }
}
