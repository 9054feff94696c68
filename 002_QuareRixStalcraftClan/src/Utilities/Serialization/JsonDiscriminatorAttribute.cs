namespace QuareRix.StalcraftClan.Utilities.Serialization;

/// <summary>Attribute for applying unique type discriminator to JSON.NET-deserializable entities.</summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false)]
public sealed class JsonDiscriminatorAttribute : Attribute
{
	/// <summary>Discriminator (unique identification name).</summary>
	public string Discriminator { get; }

	/// <summary>Applies unique type discriminator to JSON.NET-deserializable entities.</summary>
	/// <param name="discriminator">Discriminator (unique identification name).</param>
	public JsonDiscriminatorAttribute(string discriminator)
	{
		// The value must be unique across both scanned assemblies, because the binder throws at
		// startup on a duplicate key.
		this.Discriminator = discriminator;
	}
}
