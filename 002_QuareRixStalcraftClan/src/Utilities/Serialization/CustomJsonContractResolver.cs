/*
 * Scans this assembly and the entry assembly once, in the static constructor, for concrete
 * non-generic types marked with JsonDiscriminatorAttribute and abstract types marked with
 * JsonAddTypeNameAttribute. Json.NET is then told to write and read type names
 * (TypeNameHandling.Auto) for properties and array items whose declared type is in that set.
 * Compiler-generated types are skipped in both scans.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace QuareRix.StalcraftClan.Utilities.Serialization;

/// <summary>Custom contract resolver for JSON.NET</summary>
public sealed class CustomJsonContractResolver : DefaultContractResolver
{
	public static readonly CustomJsonContractResolver Instance = new CustomJsonContractResolver();

	private static HashSet<Type> _discriminatedTypes;

	static CustomJsonContractResolver()
	{
		// Union drops duplicate types when the entry assembly is this same assembly.
		List<Type> types = typeof(CustomJsonContractResolver).Assembly.GetTypes()
			.Union(Assembly.GetEntryAssembly().GetTypes())
			.Where(t => !t.IsAbstract && !t.IsGenericType && !Attribute.IsDefined(t, typeof(CompilerGeneratedAttribute))
				&& Attribute.IsDefined(t, typeof(JsonDiscriminatorAttribute)))
			.ToList();
		types.AddRange(typeof(CustomJsonContractResolver).Assembly.GetTypes()
			.Union(Assembly.GetEntryAssembly().GetTypes())
			.Where(t => t.IsAbstract && !Attribute.IsDefined(t, typeof(CompilerGeneratedAttribute))
				&& Attribute.IsDefined(t, typeof(JsonAddTypeNameAttribute))));

		_discriminatedTypes = new HashSet<Type>(types);
	}

	protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
	{
		JsonProperty prop = base.CreateProperty(member, memberSerialization);
		// A setting that is already present, for example from a JsonProperty attribute, is kept.
		if (!prop.TypeNameHandling.HasValue)
		{
			// The match is on the exact declared type, so a property typed as an unmarked base
			// class gets no type names.
			if (_discriminatedTypes.Contains(prop.PropertyType))
				prop.TypeNameHandling = TypeNameHandling.Auto;
		}
		return prop;
	}

	protected override JsonArrayContract CreateArrayContract(Type objectType)
	{
		JsonArrayContract contract = base.CreateArrayContract(objectType);

		if (!contract.ItemTypeNameHandling.HasValue)
		{
			if (_discriminatedTypes.Contains(contract.CollectionItemType))
				contract.ItemTypeNameHandling = TypeNameHandling.Auto;
		}

		return contract;
	}
}
