/*
 * Identifies a character by region and name so it can be used as a dictionary or cache key; names
 * compare without regard to case or surrounding whitespace.
 */
using System;

namespace QuareRix.StalcraftClan.Characters
{
    public readonly struct CharacterCacheKey : IEquatable<CharacterCacheKey>
    {
        public StalcraftRegion Region { get; }
        public string Name { get; }

        public CharacterCacheKey(StalcraftRegion region, string name)
        {
            Region = region;
            // Trimming here makes " Bob" and "bob" equal keys within a region; a null name throws
            // at this call.
            Name = name.Trim();
        }

        public override bool Equals(object? obj)
            => obj is CharacterCacheKey key && Equals(key);

        public bool Equals(CharacterCacheKey other)
            => Region == other.Region && Name.Equals(other.Name, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Equal keys hash alike because the name is hashed with the same ordinal ignore-case rule
        /// that Equals uses.
        /// </summary>
        public override int GetHashCode()
            => Region.GetHashCode() + (13 * Name.GetHashCode(StringComparison.OrdinalIgnoreCase));

        public static bool operator ==(CharacterCacheKey left, CharacterCacheKey right) => left.Equals(right);
        public static bool operator !=(CharacterCacheKey left, CharacterCacheKey right) => !(left == right);
    }
}
