using System.Diagnostics.CodeAnalysis;

namespace QuareRix.StalcraftClan.Utilities.Sitemap;

/// <summary>Provides extensions for <see cref="SitemapChangeFrequency"/></summary>
public static class SitemapChangeFrequencyExtensions
{
	/// <summary>Converts the value of the current <see cref="SitemapChangeFrequency"/> object to its equivalent string representation.</summary>
	/// <param name="value">Enum value.</param>
	/// <returns>A string representation of value.</returns>
	public static string ToStringFast(this SitemapChangeFrequency value)
		=> value switch
		{
			SitemapChangeFrequency.Always => nameof(SitemapChangeFrequency.Always),
			SitemapChangeFrequency.Hourly => nameof(SitemapChangeFrequency.Hourly),
			SitemapChangeFrequency.Daily => nameof(SitemapChangeFrequency.Daily),
			SitemapChangeFrequency.Weekly => nameof(SitemapChangeFrequency.Weekly),
			SitemapChangeFrequency.Monthly => nameof(SitemapChangeFrequency.Monthly),
			SitemapChangeFrequency.Yearly => nameof(SitemapChangeFrequency.Yearly),
			SitemapChangeFrequency.Never => nameof(SitemapChangeFrequency.Never),
			_ => value.ToString(),
		};

	/// <summary>Retrieves display name for enum value.</summary>
	/// <param name="value">Enum value.</param>
	/// <returns>Value's localized display name.</returns>
	public static string GetDisplayName(this SitemapChangeFrequency value)
		=> value switch
		{
			SitemapChangeFrequency.Always => "Always",
			SitemapChangeFrequency.Hourly => "Hourly",
			SitemapChangeFrequency.Daily => "Daily",
			SitemapChangeFrequency.Weekly => "Weekly",
			SitemapChangeFrequency.Monthly => "Monthly",
			SitemapChangeFrequency.Yearly => "Yearly",
			SitemapChangeFrequency.Never => "Never",
			_ => value.ToString(),
		};
	/// <summary>Retrieves description for enum value.</summary>
	/// <param name="value">Enum value.</param>
	/// <returns>Value's description.</returns>
	public static string GetDescriptionText(this SitemapChangeFrequency value)
		=> null;

	/// <summary>Checks if value is defined by the <see cref="SitemapChangeFrequency"/> enum.</summary>
	/// <param name="value">Enum value.</param>
	/// <returns>Whether value is defined by the <see cref="SitemapChangeFrequency"/> enum.</returns>
	public static bool IsDefined(this SitemapChangeFrequency value)
		=> value switch
		{
			SitemapChangeFrequency.Always => true,
			SitemapChangeFrequency.Hourly => true,
			SitemapChangeFrequency.Daily => true,
			SitemapChangeFrequency.Weekly => true,
			SitemapChangeFrequency.Monthly => true,
			SitemapChangeFrequency.Yearly => true,
			SitemapChangeFrequency.Never => true,
			_ => false,
		};

	/// <summary>Converts string to <see cref="SitemapChangeFrequency"/>, optionally ignoring case.</summary>
	/// <param name="value">Enum value name or numeric value as string to read or null.</param>
	/// <param name="ignoreCase">Whether name should be parsed case-insensitively.</param>
	/// <param name="result">Parsed enum value, if parsing was successful.</param>
	/// <returns>Whether string was successfully parsed as <see cref="SitemapChangeFrequency"/>.</returns>
	public static bool TryParse([NotNullWhen(true)] string value, bool ignoreCase, out SitemapChangeFrequency result)
	{
		// A null input fails with the first member as a placeholder result; callers must check the
		// return value rather than the result.
		if (value == null)
		{
			result = SitemapChangeFrequency.Always;
			return false;
		}
		// Numeric strings are tried before names, so "3" casts straight to the enum without
		// trimming or range checks, and undefined numbers still succeed.
		if (int.TryParse(value, out int intResult))
		{
			// note: not validating intresult for consistency with Enum class
			// not validating also causes the IsDefined to work even when undefined values are set
			result = (SitemapChangeFrequency)intResult;
			return true;
		}
		// Only name matching trims whitespace; surrounding spaces around a number make
		// int.TryParse fail here and fall through to name matching.
		value = value.Trim();
		// Ordinal comparison keeps matching independent of the current culture.
		StringComparison comparer = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
		if (value.Equals(nameof(SitemapChangeFrequency.Always), comparer))
		{
			result = SitemapChangeFrequency.Always;
			return true;
		}
		if (value.Equals(nameof(SitemapChangeFrequency.Hourly), comparer))
		{
			result = SitemapChangeFrequency.Hourly;
			return true;
		}
		if (value.Equals(nameof(SitemapChangeFrequency.Daily), comparer))
		{
			result = SitemapChangeFrequency.Daily;
			return true;
		}
		if (value.Equals(nameof(SitemapChangeFrequency.Weekly), comparer))
		{
			result = SitemapChangeFrequency.Weekly;
			return true;
		}
		if (value.Equals(nameof(SitemapChangeFrequency.Monthly), comparer))
		{
			result = SitemapChangeFrequency.Monthly;
			return true;
		}
		if (value.Equals(nameof(SitemapChangeFrequency.Yearly), comparer))
		{
			result = SitemapChangeFrequency.Yearly;
			return true;
		}
		if (value.Equals(nameof(SitemapChangeFrequency.Never), comparer))
		{
			result = SitemapChangeFrequency.Never;
			return true;
		}
		
		// An unknown name returns false with the first member as the placeholder result.
		result = SitemapChangeFrequency.Always;
		return false;
	}

	/// <summary>Converts string to <see cref="SitemapChangeFrequency"/>, case-sensitively.</summary>
	/// <param name="value">Enum value name or numeric value as string to read or null.</param>
	/// <param name="result">Parsed enum value, if parsing was successful.</param>
	/// <returns>Whether string was successfully parsed as <see cref="SitemapChangeFrequency"/>.</returns>
	public static bool TryParse([NotNullWhen(true)] string value, out SitemapChangeFrequency result)
		=> TryParse(value, false, out result);
	/// <summary>Gets all possible values for the <see cref="SitemapChangeFrequency"/> enum</summary>
	/// <returns>Array of defined enum values.</returns>
	public static SitemapChangeFrequency[] GetValues()
		=> new SitemapChangeFrequency[] { SitemapChangeFrequency.Always, SitemapChangeFrequency.Hourly, SitemapChangeFrequency.Daily, SitemapChangeFrequency.Weekly, SitemapChangeFrequency.Monthly, SitemapChangeFrequency.Yearly, SitemapChangeFrequency.Never };
}
