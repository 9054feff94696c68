namespace QuareRix.StalcraftClan.Utilities.Discord;

/// <summary>Struct for holding Discord unique ID (snowflake).</summary>
public readonly struct DiscordID
{
	/// <summary>Value of the ID.</summary>
	public ulong Value { get; }
	/// <summary>Timestamp extracted from the ID.</summary>
	public DateTimeOffset Timestamp => new DateTimeOffset(DateTime.UnixEpoch.AddMilliseconds((double)((Value >> 22) + 1420070400000UL)));

	/// <summary>Struct for holding Discord unique ID (snowflake).</summary>
	/// <param name="value">Value of the ID.</param>
	public DiscordID(ulong value)
	{
		this.Value = value;
	}

	/// <summary>Converts a number to <see cref="DiscordID"/>.</summary>
	/// <param name="value">Value of the ID.</param>
	public static implicit operator DiscordID(ulong value)
		=> new DiscordID(value);
	/// <summary>Converts <see cref="DiscordID"/> to number.</summary>
	/// <param name="value">ID to be converted.</param>
	public static implicit operator ulong(DiscordID value)
		=> value.Value;
}
