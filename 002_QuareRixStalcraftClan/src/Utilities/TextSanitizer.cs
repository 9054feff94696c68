namespace QuareRix.StalcraftClan.Utilities;

/// <summary>
/// Contains helper methods to sanitize (clean unwanted characters from) various text strings.
/// </summary>
public static class TextSanitizer
{
	/// <summary>
	/// Sanitizes clan description.
	/// </summary>
	/// <param name="description">Input description.</param>
	/// <returns>Sanitized description.</returns>
	public static string SanitizeClanDescription(string description)
		=> RemoveBannedDescriptionCharacters(description);

	/// <summary>
	/// Sanitizes character description.
	/// </summary>
	/// <param name="description">Input description.</param>
	/// <returns>Sanitized description.</returns>
	public static string SanitizeCharacterDescription(string description)
		=> RemoveBannedDescriptionCharacters(description);

	/// <summary>
	/// Both description kinds share this rule. Null is returned as null, and every occurrence of
	/// the single listed character is removed.
	/// </summary>
	private static string RemoveBannedDescriptionCharacters(string description)
	{
		if (description == null)
			return description;

		// When the character is absent, Replace is skipped and the same string instance is
		// returned.
		if (!description.Contains('卐'))
			return description;

		return description.Replace("卐", string.Empty);
	}
}
