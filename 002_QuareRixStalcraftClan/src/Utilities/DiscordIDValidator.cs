namespace QuareRix.StalcraftClan.Utilities;

/// <summary>
/// Helper class for Discord user ID value validation.
/// </summary>
/// <remarks>
/// For more information about snowflake & user ID validation, see:
/// <see href="https://discord.com/developers/docs/reference#snowflakes" />
/// </remarks>
public static class DiscordIDValidator
{
	/// <summary>
	/// Minimum valid Discord ID value.
	/// </summary>
	public const ulong MinValue = 10000000000000000ul;	// 17 digits
	/// <summary>
	/// Maximum valid Discord ID value.
	/// </summary>
	public const ulong MaxValue = 5000000000000000000ul;

	/// <summary>
	/// Checks if a given Discord user ID is valid.
	/// </summary>
	/// <param name="value">Discord user ID to check.</param>
	/// <returns>True if Discord user ID is valid, false otherwise.</returns>
	public static bool IsDiscordIDValid(ulong value)
	{
		// Both bounds are inclusive. MinValue is 10^16, the smallest 17-digit number, so any ID of
		// 16 digits or fewer is rejected. MaxValue is 5 × 10^18.
		if (value < MinValue)
			return false;
		if (value > MaxValue)
			return false;
		return true;
	}
}
