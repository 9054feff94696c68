using Newtonsoft.Json.Serialization;
using System.Reflection;
using System.Runtime.CompilerServices;
using QuareRix.StalcraftClan.Security.RequestMatching;

namespace QuareRix.StalcraftClan.Utilities.Serialization;

/// <summary>JSON serialization binder for logical type discrimination.</summary>
public sealed class JsonDiscriminatorSerializationBinder : ISerializationBinder
{
	/// <summary>
	/// The read and write maps are filled together, so each discriminator maps one-to-one with a
	/// type.
	/// </summary>
	private static readonly Dictionary<string, Type> _knownReadTypes;
	private static readonly Dictionary<Type, string> _knownWriteTypes;

	static JsonDiscriminatorSerializationBinder()
	{
		// Request-match condition types are included even without the attribute; they fall back to
		// their full type name.
		Type[] types = typeof(JsonDiscriminatorSerializationBinder).Assembly.GetTypes()
			.Union(Assembly.GetEntryAssembly().GetTypes())
			.Where(t => !t.IsAbstract && !t.IsGenericType && !Attribute.IsDefined(t, typeof(CompilerGeneratedAttribute))
				&& (typeof(IRequestMatchConditionInfo).IsAssignableFrom(t) || Attribute.IsDefined(t, typeof(JsonDiscriminatorAttribute))))
			.ToArray();
		_knownReadTypes = new Dictionary<string, Type>(types.Length);
		_knownWriteTypes = new Dictionary<Type, string>(types.Length);
		foreach (Type type in types)
		{
			// For example, a type marked [JsonDiscriminator("x")] serializes as "x", while an
			// unmarked condition type uses its FullName.
			string discriminator = type.GetCustomAttribute<JsonDiscriminatorAttribute>()?.Discriminator ?? type.FullName;
			// Dictionary.Add throws on a duplicate discriminator, which fails the type initializer
			// and makes the binder unusable.
			_knownReadTypes.Add(discriminator, type);
			_knownWriteTypes.Add(type, discriminator);
		}
	}

	/// <summary>Binds type to name.</summary>
	/// <param name="serializedType">Type to bind.</param>
	/// <param name="assemblyName">Retrieved assembly name, or <see langword="null"/>.</param>
	/// <param name="typeName">Retrieved type name.</param>
	public void BindToName(Type serializedType, out string assemblyName, out string typeName)
	{
		// An unregistered type throws KeyNotFoundException instead of falling back to a CLR name.
		typeName = _knownWriteTypes[serializedType];
		// A null assembly name keeps only the discriminator in the "$type" value.
		assemblyName = null;
	}

	/// <summary>Retrieves <see cref="Type"/> from assembly and type names.</summary>
	/// <param name="assemblyName">Assembly name.</param>
	/// <param name="typeName">Type name.</param>
	/// <returns>Retrieved type.</returns>
	public Type BindToType(string assemblyName, string typeName)
		=> _knownReadTypes[typeName];
}
