using System.Diagnostics.CodeAnalysis;

namespace QuareRix.StalcraftClan.Utilities.Discord;

/// <summary>Provides extensions for <see cref="DiscordNotificationMode"/>.</summary>
public static class DiscordNotificationModeExtensions
{
	/// <summary>Checks if this mode supports message editing.</summary>
	/// <param name="mode">Discord notification mode.</param>
	/// <returns>Whether this mode supports message editing.</returns>
	public static bool SupportsEditing(this DiscordNotificationMode mode)
		=> mode != DiscordNotificationMode.KeepAll;
	/// <summary>Checks if it's possible to @-mention people in this mode.</summary>
	/// <param name="mode">Discord notification mode.</param>
	/// <returns>Whether it's possible to @-mention people in this mode.</returns>
	public static bool CanPing(this DiscordNotificationMode mode)
		=> mode != DiscordNotificationMode.EditLast;

	/// <summary>Converts the value of the current <see cref="DiscordNotificationMode"/> object to its equivalent string representation.</summary>
	/// <param name="value">Enum value.</param>
	/// <returns>A string representation of value.</returns>
	public static string ToStringFast(this DiscordNotificationMode value)
		=> value switch
		{
			DiscordNotificationMode.KeepAll => nameof(DiscordNotificationMode.KeepAll),
			DiscordNotificationMode.ReplaceLast => nameof(DiscordNotificationMode.ReplaceLast),
			DiscordNotificationMode.EditLast => nameof(DiscordNotificationMode.EditLast),
			_ => value.ToString(),
		};

	/// <summary>Retrieves display name for enum value.</summary>
	/// <param name="value">Enum value.</param>
	/// <returns>Value's localized display name.</returns>
	public static string GetDisplayName(this DiscordNotificationMode value)
		=> value switch
		{
			DiscordNotificationMode.KeepAll => "Keep All Messages",
			DiscordNotificationMode.ReplaceLast => "Replace Last Message",
			DiscordNotificationMode.EditLast => "Edit Last Message",
			_ => value.ToString(),
		};
	/// <summary>Retrieves description for enum value.</summary>
	/// <param name="value">Enum value.</param>
	/// <returns>Value's description.</returns>
	public static string GetDescriptionText(this DiscordNotificationMode value)
		=> value switch
		{
			DiscordNotificationMode.KeepAll => "Every notification will be a new message, so you can build your own history!",
			DiscordNotificationMode.ReplaceLast => "Previous notification will be deleted, and then a new one will be posted.",
			DiscordNotificationMode.EditLast => "Previous notification will be edited, so the chat won't move.",
			_ => null,
		};

	/// <summary>Checks if value is defined by the <see cref="DiscordNotificationMode"/> enum.</summary>
	/// <param name="value">Enum value.</param>
	/// <returns>Whether value is defined by the <see cref="DiscordNotificationMode"/> enum.</returns>
	public static bool IsDefined(this DiscordNotificationMode value)
		=> value switch
		{
			DiscordNotificationMode.KeepAll => true,
			DiscordNotificationMode.ReplaceLast => true,
			DiscordNotificationMode.EditLast => true,
			_ => false,
		};

	/// <summary>Converts string to <see cref="DiscordNotificationMode"/>, optionally ignoring case.</summary>
	/// <param name="value">Enum value name or numeric value as string to read or null.</param>
	/// <param name="ignoreCase">Whether name should be parsed case-insensitively.</param>
	/// <param name="result">Parsed enum value, if parsing was successful.</param>
	/// <returns>Whether string was successfully parsed as <see cref="DiscordNotificationMode"/>.</returns>
	public static bool TryParse([NotNullWhen(true)] string value, bool ignoreCase, out DiscordNotificationMode result)
	{
		// Null input fails with KeepAll as a placeholder result.
		if (value == null)
		{
			result = DiscordNotificationMode.KeepAll;
			return false;
		}
		// Numeric strings are cast without a range check, so "7" succeeds even though IsDefined
		// would return false for it.
		if (int.TryParse(value, out int intResult))
		{
			// note: not validating intresult for consistency with Enum class
			// not validating also causes the IsDefined to work even when undefined values are set
			result = (DiscordNotificationMode)intResult;
			return true;
		}
		// Whitespace is trimmed only before name matching.
		value = value.Trim();
		StringComparison comparer = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
		if (value.Equals(nameof(DiscordNotificationMode.KeepAll), comparer))
		{
			result = DiscordNotificationMode.KeepAll;
			return true;
		}
		if (value.Equals(nameof(DiscordNotificationMode.ReplaceLast), comparer))
		{
			result = DiscordNotificationMode.ReplaceLast;
			return true;
		}
		if (value.Equals(nameof(DiscordNotificationMode.EditLast), comparer))
		{
			result = DiscordNotificationMode.EditLast;
			return true;
		}
		
		// Unknown names fail and return KeepAll as a placeholder.
		result = DiscordNotificationMode.KeepAll;
		return false;
	}

	/// <summary>Converts string to <see cref="DiscordNotificationMode"/>, case-sensitively.</summary>
	/// <param name="value">Enum value name or numeric value as string to read or null.</param>
	/// <param name="result">Parsed enum value, if parsing was successful.</param>
	/// <returns>Whether string was successfully parsed as <see cref="DiscordNotificationMode"/>.</returns>
	public static bool TryParse([NotNullWhen(true)] string value, out DiscordNotificationMode result)
		=> TryParse(value, false, out result);
	/// <summary>Gets all possible values for the <see cref="DiscordNotificationMode"/> enum</summary>
	/// <returns>Array of defined enum values.</returns>
	public static DiscordNotificationMode[] GetValues()
		=> new DiscordNotificationMode[] { DiscordNotificationMode.KeepAll, DiscordNotificationMode.ReplaceLast, DiscordNotificationMode.EditLast };
}
