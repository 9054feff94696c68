/*
 * Source-generated patterns, each with a 30 ms match timeout, that match disallowed characters or
 * fragments in filenames and nicknames.
 */
using System.Text.RegularExpressions;

namespace StalcraftClan.Core;

public static partial class SanitizingRegexes
{
    /// <summary>
    /// Matches any character other than a-z, 0-9, dot and underscore (ignoring case), the word
    /// discord, or two consecutive dots.
    /// </summary>
    [GeneratedRegex("[^a-z0-9._]|discord|\\.\\.", RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant, 30)]
    public static partial Regex Filename();

    [GeneratedRegex("[^\\p{L}]", RegexOptions.Singleline | RegexOptions.CultureInvariant, 30)]
    public static partial Regex Letters();

    [GeneratedRegex("[^\\p{L}_]", RegexOptions.Singleline | RegexOptions.CultureInvariant, 30)]
    public static partial Regex LettersIncludingUnderscore();

    [GeneratedRegex(@"[^\p{L}0-9_-]", RegexOptions.Singleline | RegexOptions.CultureInvariant, 30)]
    public static partial Regex ClanMemberNicknameName();

    [GeneratedRegex("[@#:]|discord|```", RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant, 30)]
    public static partial Regex ClanMemberNicknamePartsAvoided();

    /// <summary>
    /// Matches only a trailing '#' plus exactly four digits, e.g. the '#1234' in 'name#1234'.
    /// </summary>
    [GeneratedRegex(@"#\d{4}$", RegexOptions.Singleline | RegexOptions.CultureInvariant, 30)]
    public static partial Regex DiscriminatorSuffix();
}
