namespace QuareRix.Utilities;

/// <summary>Point in time as whole seconds since the Unix epoch (UTC).</summary>
public readonly struct UnixTimestamp : IEquatable<UnixTimestamp>
{
	/// <summary>Seconds since 1970-01-01 00:00:00 UTC.</summary>
	public long Value { get; }

	/// <summary>Creates a timestamp from seconds since the Unix epoch.</summary>
	/// <param name="value">Seconds since the Unix epoch.</param>
	public UnixTimestamp(long value)
	{
		this.Value = value;
	}

	/// <summary>Creates a timestamp from a date; a local or unspecified date is converted to UTC first. Fractions of a second are dropped.</summary>
	/// <param name="timestamp">Date and time to convert.</param>
	public UnixTimestamp(DateTime timestamp)
	{
		this.Value = new DateTimeOffset(timestamp.Kind == DateTimeKind.Utc ? timestamp : timestamp.ToUniversalTime()).ToUnixTimeSeconds();
	}

	/// <inheritdoc/>
	public bool Equals(UnixTimestamp other)
		=> this.Value == other.Value;

	/// <inheritdoc/>
	public override bool Equals(object obj)
		=> obj is UnixTimestamp other && this.Equals(other);

	/// <inheritdoc/>
	public override int GetHashCode()
		=> this.Value.GetHashCode();

	/// <summary>Gets the number of seconds as text.</summary>
	public override string ToString()
		=> this.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);

	public static bool operator ==(UnixTimestamp left, UnixTimestamp right)
		=> left.Equals(right);
	public static bool operator !=(UnixTimestamp left, UnixTimestamp right)
		=> !left.Equals(right);
}
