using System.Text.RegularExpressions;

namespace QuareRix.StalcraftClan.Utilities;

/// <summary>
/// Helper class for Discord username validation.
/// </summary>
/// <remarks>
/// For more information about username & discriminator validation, see:
/// <see href="https://discord.com/developers/docs/resources/user#usernames-and-nicknames" />
/// </remarks>
public static partial class DiscordUsernameValidator
{
	/// <summary>
	/// List of invalid usernames (unavailable for use).
	/// </summary>
	public static readonly IEnumerable<string> InvalidUsernames = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
	{
		"everyone",
		"here"
	};

	/// <summary>
	/// Minimum allowed username length when not using discriminator.
	/// </summary>
	public const int MinLength = 2;
	/// <summary>
	/// Maximum allowed username length when not using discriminator.
	/// </summary>
	public const int MaxLength = 32;
	/// <summary>
	/// Minimum allowed username length when using discriminator.
	/// </summary>
	public const int MinLengthWithDiscriminator = MinLength + 1 + 4;  // name + '#' + discriminator
	/// <summary>
	/// Maximum allowed username length when using discriminator.
	/// </summary>
	public const int MaxLengthWithDiscriminator = MaxLength + 1 + 4;  // name + '#' + discriminator

	/// <summary>
	/// RegEx pattern of invalid username characters.
	/// </summary>
	public const string InvalidCharactersRegexPattern = @"[^a-z0-9._]|discord|\.\.";
	/// <summary>
	/// RegEx pattern of deprecated invalid username characters.
	/// </summary>
	public const string OldInvalidCharactersRegexPattern = @"[@#:]|discord|```";

	/// <summary>
	/// Regular expressions containing invalid username characters.
	/// </summary>
	public static readonly Regex InvalidCharactersRegex = GenerateValidCharactersRegex();
	/// <summary>
	/// Regular expressions containing deprecated invalid username characters.
	/// </summary>
	public static readonly Regex OldInvalidCharactersRegex = GenerateDiscriminatorInvalidCharactersRegex();
	/// <summary>
	/// Matches a '#' followed by four digits at the very end, as in "name#1234".
	/// </summary>
	private static readonly Regex _discriminatorRegex = GenerateDiscriminatorRegex();

	/// <summary>
	/// With IgnoreCase, uppercase letters also pass the a-z class, and "discord" is rejected in any
	/// casing. The last argument is a 30 ms match timeout; past it, matching throws
	/// RegexMatchTimeoutException.
	/// </summary>
	[GeneratedRegex(InvalidCharactersRegexPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant, 30)]
	private static partial Regex GenerateValidCharactersRegex();
	[GeneratedRegex(OldInvalidCharactersRegexPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant, 30)]
	private static partial Regex GenerateDiscriminatorInvalidCharactersRegex();
	[GeneratedRegex(@"#\d{4}$", RegexOptions.Singleline | RegexOptions.CultureInvariant, 30)]
	private static partial Regex GenerateDiscriminatorRegex();

	/// <summary>
	/// Checks if a given username has a discriminator appended
	/// </summary>
	/// <param name="name">Username to check.</param>
	/// <returns>True if username HAS a discriminator appended, false otherwise.</returns>
	public static bool HasDiscriminator(string name)
	{
		// Null or whitespace-only names never count as having a discriminator.
		if (string.IsNullOrWhiteSpace(name))
			return false;
		return _discriminatorRegex!.IsMatch(name);
	}

	/// <summary>
	/// Checks if a given username is valid.
	/// </summary>
	/// <param name="name">Username to check.</param>
	/// <param name="supportDiscriminators">If true, method will welcome usernames with <see href="https://discord.com/developers/docs/resources/user#usernames-and-nicknames">discrimnators</see>. If false, username is expected to include only the name, without discriminator.</param>
	/// <returns>True if username is valid, false otherwise.</returns>
	public static bool IsNameValid(string name, bool supportDiscriminators = false)
	{
		if (name == null)
			return false;

		// Trimming happens before every check, so surrounding spaces do not count toward the
		// length.
		name = name.Trim();
		// Without supportDiscriminators, "name#1234" goes through the current rules and fails on
		// '#'.
		if (supportDiscriminators && _discriminatorRegex.IsMatch(name))
			return IsNameValidWithDiscriminator(name);
		return IsNameValidWithoutDiscriminator(name);
	}

	private static bool IsNameValidWithoutDiscriminator(string name)
	{
		if (name.Length < MinLength || name.Length > MaxLength)
			return false;

		// The set uses OrdinalIgnoreCase, and Contains on a HashSet uses that comparer, so
		// "Everyone" is also rejected.
		if (InvalidUsernames.Contains(name))
			return false;

		if (InvalidCharactersRegex.IsMatch(name))
			return false;

		return true;
	}

	private static bool IsNameValidWithDiscriminator(string name)
	{
		// username validation
		if (name.Length < MinLengthWithDiscriminator || name.Length > MaxLengthWithDiscriminator)
			return false;
		// "name#1234"
		string[] split = name.Split('#');
		// A second '#' yields extra parts and fails here. The length check above bounds the whole
		// string to between 7 characters ("ab#1234") and 37.
		if (split.Length != 2)
			return false;
		if (split[1].Length != 4)
			return false;
		// The four characters must also parse as a ushort, on top of the regex digit match.
		if (!ushort.TryParse(split[1], out ushort _))
			return false;

		string username = split[0];
		if (InvalidUsernames.Contains(username))
			return false;
		// The older rules apply here, so uppercase, spaces and symbols other than @, # and : can
		// still pass with a discriminator.
		if (OldInvalidCharactersRegex.IsMatch(username))
			return false;
		return true;
	}
}
