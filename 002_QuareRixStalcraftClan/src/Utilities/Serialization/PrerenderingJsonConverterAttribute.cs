using System.Text.Json.Serialization;

namespace QuareRix.StalcraftClan.Utilities.Serialization;

/// <summary>Attribute for marking class for <see cref="PrerenderingJsonConverter{T}"/>.</summary>
/// <typeparam name="T">Type of the class to mark.</typeparam>
public sealed class PrerenderingJsonConverterAttribute<T> : JsonConverterAttribute
{
	/// <summary>Attribute for marking class for <see cref="PrerenderingJsonConverter{T}"/></summary>
	public PrerenderingJsonConverterAttribute() : base(typeof(PrerenderingJsonConverter<T>)) { }
}
