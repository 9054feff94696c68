using System.CodeDom.Compiler;
using System.Text.RegularExpressions;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>Provides methods for clan tag validation.</summary>
    public static partial class ClanTagValidator
    {
        /// <summary>Length of valid clan tag.</summary>
        public const int Length = 4;
        /// <summary><a href="https://docs.microsoft.com/en-us/dotnet/standard/base-types/regular-expression-language-quick-reference">Regex</a> pattern for matching forbidden characters. Can be used as prefix/suffix of your regex to validate it's not included.</summary>
        public const string InvalidCharactersRegexPattern = @"[^\p{L}]";

        /// <summary>Regex that matches forbidden clan tag characters.</summary>        
        [GeneratedRegex(InvalidCharactersRegexPattern, RegexOptions.Singleline | RegexOptions.CultureInvariant)]
        private static partial Regex GenerateInvalidCharactersRegex();

        /// <summary>Regex that matches forbidden clan tag characters.</summary>
        public static readonly Regex InvalidCharactersRegex = GenerateInvalidCharactersRegex();

        /// <summary>Validates clan tag.</summary>
        /// <param name="tag">Tag to validate.</param>
        /// <returns>True if the clan tag is valid, otherwise false.</returns>
        public static bool IsTagValid(string? tag)
        {
            // A null tag is rejected outright instead of throwing on the Trim call below.
            if (tag == null)
                return false;
            // Surrounding white space is ignored, so " ABCD " counts as four characters and
            // passes.
            tag = tag.Trim();
            // The length is counted after trimming, in UTF-16 code units, so a letter outside the
            // basic plane takes two of the four.
            if (tag.Length != Length)
                return false;
            // One character that is not a Unicode letter fails the whole tag, including digits,
            // inner spaces and punctuation.
            if (InvalidCharactersRegex.IsMatch(tag))
                return false;
            // Letters from any script pass, so Cyrillic and Latin tags are both accepted.
            return true;
        }
    }
}
