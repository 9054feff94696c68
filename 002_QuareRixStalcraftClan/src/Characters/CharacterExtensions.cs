using QuareRix.StalcraftClan.StalcraftAPI;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Provides extension methods for <see cref="ICharacterBan"/>.</summary>
    public static class ClanBanExtensions
    {
        /// <summary>Checks if a ban expired.</summary>
        /// <param name="ban">Ban to check.</param>
        /// <returns><c>true</c> if ban is expired and should no longer be used;<br/><c>false</c> otherwise.</returns>
        public static bool IsExpired(this ICharacterBan ban)
            => ban.ExpirationTime != null && ban.ExpirationTime < DateTime.UtcNow;
    }

    /// <summary>Provides extension methods for <see cref="ICharacterProfile"/>.</summary>
    public static class CharacterProfileExtensions
    {
        /// <summary>Gets value of statistic by ID.</summary>
        /// <typeparam name="T">Expected type of statistic value.</typeparam>
        /// <param name="profile">Character profile.</param>
        /// <param name="statID">Statistic ID.</param>
        /// <returns>Statistic value.</returns>
        public static T GetStat<T>(this ICharacterProfile profile, string statID)
            => (T)profile.GetStat(statID).Value;
        /// <summary>Gets value of statistic by ID, or <c>default</c> value.</summary>
        /// <typeparam name="T">Expected type of statistic value.</typeparam>
        /// <param name="profile">Character profile.</param>
        /// <param name="statID">Statistic ID.</param>
        /// <returns>Statistic value if found; otherwise <c>default</c>.</returns>
        public static T GetStatOrDefault<T>(this ICharacterProfile profile, string statID)
        {
            // A missing stat yields the type's default instead of throwing, unlike GetStat<T>.
            StalcraftApiCharacterStat stat = profile.GetStat(statID);
            if (stat == null)
                return default;
            // GetStat<T> casts directly and throws on a missing stat; this path converts through
            // GetValueAs.
            return stat.GetValueAs<T>();
        }
    }

    /// <summary>Represents a <see cref="IEqualityComparer{T}"/> for <see cref="ICharacterReference"/>.</summary>
    public class LinkableCharacterComparer : IEqualityComparer<ICharacterReference>
    {
        /// <summary>Gets default <see cref="LinkableCharacterComparer"/>.</summary>
        /// <value>Default <see cref="LinkableCharacterComparer"/>.</value>
        public static LinkableCharacterComparer Default { get; } = new LinkableCharacterComparer();

        /// <inheritdoc/>
        public bool Equals(ICharacterReference x, ICharacterReference y)
            => x != null && y != null && (x.Name == y.Name || (x.Name?.Equals(y.Name, StringComparison.OrdinalIgnoreCase) ?? false))
                && x.Region == y.Region;

        /// <inheritdoc/>
        public int GetHashCode([System.Diagnostics.CodeAnalysis.DisallowNull] ICharacterReference obj)
            => HashCode.Combine(obj.Name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Name), obj.Region);
    }

    /// <summary>Provides extension methods for <see cref="IStoredCharacter"/>.</summary>
    public static class StoredCharacterExtensions
    {
        /// <summary>Indicates if character has a given ban.</summary>
        /// <param name="character">Character.</param>
        /// <param name="banType">Ban type to look for.</param>
        /// <returns><c>true</c> if clan has <paramref name="banType"/> ban; <c>false</c> otherwise.</returns>
        public static bool HasBan(this IStoredCharacter character, CharacterBanType banType)
            => character?.Bans != null && character.Bans.Any(b => b.Type == banType && !b.IsExpired());
    }
}
