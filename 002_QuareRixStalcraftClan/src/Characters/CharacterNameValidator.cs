using System.Text.RegularExpressions;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Provides static methods for character name validation.</summary>
    public static partial class CharacterNameValidator
    {
        /// <summary>Minimum name length for <see cref="StalcraftRegion.Europe"/> and <see cref="StalcraftRegion.Americas"/> regions.</summary>
        public const int MinLengthGlobalRegion = 3;
        /// <summary>Minimum name length for <see cref="StalcraftRegion.RU"/> region.</summary>
        public const int MinLengthRussianRegion = 2;
        /// <summary>Maximum name length.</summary>
        public const int MaxLength = 16;

        /// <summary>Regex pattern matching disallowed characters for <see cref="StalcraftRegion.Europe"/> and <see cref="StalcraftRegion.Americas"/> regions.</summary>
        public const string InvalidCharactersRegexPatternGlobalRegion = @"[^\p{L}_]";
        /// <summary>Regex pattern matching disallowed characters for <see cref="StalcraftRegion.RU"/> region.</summary>
        public const string InvalidCharactersRegexPatternRussianRegion = @"[^\p{L}0-9_-]";
        /// <summary><see cref="Regex"/> matching disallowed characters for <see cref="StalcraftRegion.Europe"/> and <see cref="StalcraftRegion.Americas"/> regions.</summary>
        public static readonly Regex InvalidCharactersRegexGlobalRegion = GenerateInvalidCharactersRegexGlobalRegion();
        /// <summary><see cref="Regex"/> matching disallowed characters for <see cref="StalcraftRegion.RU"/> region.</summary>
        public static readonly Regex InvalidCharactersRegexRussianRegion = GenerateInvalidCharactersRegexRussianRegion();

        /// <summary>
        /// The third argument is a match timeout of 30 milliseconds; a match running longer throws
        /// RegexMatchTimeoutException instead of returning.
        /// </summary>
        [GeneratedRegex(InvalidCharactersRegexPatternGlobalRegion, RegexOptions.Singleline | RegexOptions.CultureInvariant, 30)]
        private static partial Regex GenerateInvalidCharactersRegexGlobalRegion();
        [GeneratedRegex(InvalidCharactersRegexPatternRussianRegion, RegexOptions.Singleline | RegexOptions.CultureInvariant, 30)]
        private static partial Regex GenerateInvalidCharactersRegexRussianRegion();

        /// <summary>Checks if character has a valid name.</summary>
        /// <param name="character">Character to check name of.</param>
        /// <returns><c>true</c> if character's name is valid;<br/><c>false</c> otherwise.</returns>
        public static bool IsNameValid(ICharacterReference character)
            => IsNameValid(character.Name, character.Region);

        /// <summary>Checks if name is valid.</summary>
        /// <remarks><para>Use <see cref="IsNameValid(ICharacterReference)"/> when checking an <see cref="ICharacterReference"/> instance.</para></remarks>
        /// <param name="name">Name to check.</param>
        /// <param name="region">Region of the character.</param>
        /// <returns><c>true</c> if name is valid;<br/><c>false</c> otherwise.</returns>
        public static bool IsNameValid(string name, StalcraftRegion region)
        {
            // A null name is simply invalid here rather than throwing, so callers need not
            // pre-check.
            if (name == null)
                return false;
            // Trimming first means surrounding whitespace neither counts toward length nor trips
            // the character check, e.g. " ab " is checked as "ab".
            name = name.Trim();
            // Length bounds depend on region: RU accepts 2 to 16 characters, every other region 3
            // to 16.
            if (name.Length < GetMinLength(region) || name.Length > MaxLength)
                return false;
            // Only RU allows digits and hyphens; every other region, including any value other
            // than RU, uses the stricter letters-and-underscore pattern.
            if (region == StalcraftRegion.RU)
            {
                // The pattern matches a disallowed character, so any match means the name is
                // rejected.
                if (InvalidCharactersRegexRussianRegion.IsMatch(name))
                    return false;
            }
            else
            {
                if (InvalidCharactersRegexGlobalRegion.IsMatch(name)) 
                    return false;
            }
            return true;
        }

        /// <summary>Gets required minimum name length for a given region.</summary>
        /// <param name="region">Region to get minimum length of.</param>
        /// <returns>Minimum valid name length of given <paramref name="region"/>.</returns>
        public static int GetMinLength(StalcraftRegion region)
            => region == StalcraftRegion.RU ? MinLengthRussianRegion : MinLengthGlobalRegion;

        /// <summary>Validation delegate for names in <see cref="StalcraftRegion.Europe"/> and <see cref="StalcraftRegion.Americas"/> regions.</summary>
        /// <remarks><para>Delegate returns an error message if name is invalid, or <c>null</c> if name is valid.</para></remarks>
        public static Func<string, string> ValidationDelegateGlobalRegion => value =>
        {
            // Mirrors IsNameValid for the global regions, but returns a message for the first
            // failed rule instead of a bool; null is reported as too short.
            value = value?.Trim();
            if (value == null || value.Length < MinLengthGlobalRegion)
                return $"Character name must be at least {MinLengthGlobalRegion} characters long.";
            if (value.Length > MaxLength)
                return $"Character name must be at most {MaxLength} characters long.";
            if (InvalidCharactersRegexGlobalRegion.IsMatch(value))
                return "Character name must not contain digits or symbols other than underscore.";
            return null;
        };

        /// <summary>Validation delegate for names in <see cref="StalcraftRegion.RU"/> region.</summary>
        /// <remarks><para>Delegate returns an error message if name is invalid, or <c>null</c> if name is valid.</para></remarks>
        public static Func<string, string> ValidationDelegateRussianRegion => value =>
        {
            // Same rule order as the global delegate, with the RU minimum of 2 and the RU
            // character set.
            value = value?.Trim();
            if (value == null || value.Length < MinLengthRussianRegion)
                return $"Character name must be at least {MinLengthRussianRegion} characters long.";
            if (value.Length > MaxLength)
                return $"Character name must be at most {MaxLength} characters long.";
            if (InvalidCharactersRegexRussianRegion.IsMatch(value))
                return "Character name must not contain symbols other than underscore.";
            return null;
        };
    }
}
