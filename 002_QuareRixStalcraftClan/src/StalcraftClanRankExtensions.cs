using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Security;

namespace QuareRix.StalcraftClan
{
    /// <summary>
    /// Hand-written enum helpers for StalcraftClanRank, mirroring the shape of the StalcraftFaction
    /// helpers.
    /// </summary>
    public static class StalcraftClanRankExtensions
    {
        /// <summary>
        /// Relies on the enum's numeric order running from lowest to highest rank, so reordering
        /// the enum values changes every rank check.
        /// </summary>
        public static bool IsAtLeast(this StalcraftClanRank rank, StalcraftClanRank other)
            => rank >= other;

        /// <summary>Returns the enum's <see cref="string"/> representation, without reflecting to call <see cref="Enum.ToString()" /> that has very high stack memory allocation.</summary>
        /// <param name="value">Enum value to get representation from</param>
        /// <returns>String representation of <paramref name="value"/></returns>
        [Pure]
        public static string ToStringFast(this StalcraftClanRank value)
        {
            // Undefined numeric values fall back to Enum.ToString, which yields the number.
            return value switch
            {
                StalcraftClanRank.Recruit => nameof(StalcraftClanRank.Recruit),
                StalcraftClanRank.Commoner => nameof(StalcraftClanRank.Commoner),
                StalcraftClanRank.Soldier => nameof(StalcraftClanRank.Soldier),
                StalcraftClanRank.Sergeant => nameof(StalcraftClanRank.Sergeant),
                StalcraftClanRank.Officer => nameof(StalcraftClanRank.Officer),
                StalcraftClanRank.Colonel => nameof(StalcraftClanRank.Colonel),
                StalcraftClanRank.Leader => nameof(StalcraftClanRank.Leader),
                _ => value.ToString()
            };
        }

        /// <summary>Returns nice, human-readable name of the enum value.</summary>
        /// <param name="value">Enum value to get name of</param>
        /// <returns>Name for <paramref name="value"/></returns>
        [Pure]
        public static string GetDisplayName(this StalcraftClanRank value)
        {
            // Commoner is shown to users as "Trooper"; parsing still expects the enum name
            // "Commoner", not this label.
            return value switch
            {
                StalcraftClanRank.Recruit => "Recruit",
                StalcraftClanRank.Commoner => "Trooper",
                StalcraftClanRank.Soldier => "Soldier",
                StalcraftClanRank.Sergeant => "Sergeant",
                StalcraftClanRank.Officer => "Officer",
                StalcraftClanRank.Colonel => "Colonel",
                StalcraftClanRank.Leader => "Leader",
                _ => value.ToString(),
            };
        }

        /// <summary>Returns one-sentence detailed description of the enum value.</summary>
        /// <param name="value">Enum value to get description of</param>
        /// <returns>Description for <paramref name="value"/>, or null if no description is defined</returns>
        [Pure]
        public static string GetDescriptionText(this StalcraftClanRank value)
        {
            // No rank has a description yet, so every value returns null.
            return value switch
            {
                _ => null,
            };
        }

        /// <summary>Checks if the value is defined in the enum.</summary>
        /// <param name="value">Value to check</param>
        /// <returns><see langword="true" /> if <paramref name="value"/> is defined in the enum, <see langword="false" /> otherwise</returns>
        [Pure]
        public static bool IsDefined(this StalcraftClanRank value)
        {
            return value switch
            {
                StalcraftClanRank.Recruit => true,
                StalcraftClanRank.Commoner => true,
                StalcraftClanRank.Soldier => true,
                StalcraftClanRank.Sergeant => true,
                StalcraftClanRank.Officer => true,
                StalcraftClanRank.Colonel => true,
                StalcraftClanRank.Leader => true,
                _ => false,
            };
        }

        /// <summary>Converts a <see cref="string"/> value into the enum.</summary>
        /// <param name="value">Value to convert</param>
        /// <param name="ignoreCase">Indicates if lettercase should be ignored</param>
        /// <param name="result">Resulting enum value</param>
        /// <returns><see langword="true" /> if value was successfully parsed, <see langword="false" /> otherwise.</returns>
        [Pure, SecuritySafeCritical]
        public static bool TryParse([NotNullWhen(true)] string value, bool ignoreCase, out StalcraftClanRank result)
        {
            // Mirrors Enum.TryParse: null fails with the default value.
            if (value is null)
            {
                result = default;
                return false;
            }
            // Any integer is accepted and cast without range checking, so "99" succeeds with an
            // undefined rank; use IsDefined to reject those.
            if (int.TryParse(value, out int valueInt))
            {
                result = (StalcraftClanRank)valueInt;
                return true;
            }

            // Trimming happens after the integer check, which already tolerates surrounding
            // whitespace; names only match once trimmed.
            value = value.Trim();
            StringComparison cmp = ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture;
            if (value.Equals(nameof(StalcraftClanRank.Recruit), cmp)) { result = StalcraftClanRank.Recruit; return true; }
            if (value.Equals(nameof(StalcraftClanRank.Commoner), cmp)) { result = StalcraftClanRank.Commoner; return true; }
            if (value.Equals(nameof(StalcraftClanRank.Soldier), cmp)) { result = StalcraftClanRank.Soldier; return true; }
            if (value.Equals(nameof(StalcraftClanRank.Sergeant), cmp)) { result = StalcraftClanRank.Sergeant; return true; }
            if (value.Equals(nameof(StalcraftClanRank.Officer), cmp)) { result = StalcraftClanRank.Officer; return true; }
            if (value.Equals(nameof(StalcraftClanRank.Colonel), cmp)) { result = StalcraftClanRank.Colonel; return true; }
            if (value.Equals(nameof(StalcraftClanRank.Leader), cmp)) { result = StalcraftClanRank.Leader; return true; }

            result = default;
            return false;
        }

        /// <summary>Converts a <see cref="string"/> value into the enum.</summary>
        /// <param name="value">Value to convert</param>
        /// <param name="result">Resulting enum value</param>
        /// <returns><see langword="true" /> if value was successfully parsed, <see langword="false" /> otherwise.</returns>
        [Pure, SecuritySafeCritical]
        public static bool TryParse([NotNullWhen(true)] string value, out StalcraftClanRank result)
            => TryParse(value, ignoreCase: false, out result);

        /// <summary>Returns list of all values for <see cref="StalcraftClanRank"/>.</summary>
        /// <returns>List of all values</returns>
        [Pure]
        public static StalcraftClanRank[] GetValues()
        {
            // Listed in ascending rank order; keep this in step with the enum when ranks are
            // added.
            return new StalcraftClanRank[]
            {
                StalcraftClanRank.Recruit,
                StalcraftClanRank.Commoner,
                StalcraftClanRank.Soldier,
                StalcraftClanRank.Sergeant,
                StalcraftClanRank.Officer,
                StalcraftClanRank.Colonel,
                StalcraftClanRank.Leader,
            };
        }
    }
}
