namespace QuareRix.Utilities;

/// <summary><see cref="Guid"/> written as 22 characters of URL-safe base64 text (<c>-</c> and <c>_</c>, no padding).</summary>
public readonly struct Base64Guid : IEquatable<Base64Guid>
{
	private readonly Guid _value;

	/// <summary>Wraps a <see cref="Guid"/>.</summary>
	/// <param name="value">Guid to wrap.</param>
	public Base64Guid(Guid value)
	{
		this._value = value;
	}

	/// <summary>Parses the 22-character base64 text of a guid.</summary>
	/// <param name="value">Text to parse.</param>
	/// <param name="result">Parsed guid, or the default value if parsing failed.</param>
	/// <returns>Whether the text held a valid guid.</returns>
	public static bool TryParse(string value, out Base64Guid result)
	{
		result = default;
		if (value == null || value.Length != 22)
			return false;
		string base64 = value.Replace('-', '+').Replace('_', '/') + "==";
		Span<byte> bytes = stackalloc byte[16];
		if (!Convert.TryFromBase64String(base64, bytes, out int written) || written != 16)
			return false;
		result = new Base64Guid(new Guid(bytes));
		return true;
	}

	/// <summary>Gets the 22-character base64 text.</summary>
	public override string ToString()
		=> Convert.ToBase64String(this._value.ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');

	/// <inheritdoc/>
	public bool Equals(Base64Guid other)
		=> this._value.Equals(other._value);

	/// <inheritdoc/>
	public override bool Equals(object obj)
		=> obj is Base64Guid other && this.Equals(other);

	/// <inheritdoc/>
	public override int GetHashCode()
		=> this._value.GetHashCode();

	public static implicit operator Guid(Base64Guid value)
		=> value._value;
	public static implicit operator Base64Guid(Guid value)
		=> new Base64Guid(value);

	public static bool operator ==(Base64Guid left, Base64Guid right)
		=> left.Equals(right);
	public static bool operator !=(Base64Guid left, Base64Guid right)
		=> !left.Equals(right);
}

/// <summary>Extension methods for <see cref="Guid"/>.</summary>
public static class GuidExtensions
{
	/// <summary>Gets the 22-character base64 text of the guid, the same as <see cref="Base64Guid.ToString"/>.</summary>
	public static string ToBase64GuidString(this Guid value)
		=> new Base64Guid(value).ToString();
}
