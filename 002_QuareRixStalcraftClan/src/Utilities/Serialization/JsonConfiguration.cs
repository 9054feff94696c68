using Newtonsoft.Json;
using Newtonsoft.Json.Converters;using QuareRix.StalcraftClan.StalcraftAPI.Serialization;using QuareRix.StalcraftClan.Utilities.Discord.Serialization;
using QuareRix.Utilities.Time.JsonNet;
using QuareRix.Utilities.UniqueIDs;

namespace QuareRix.StalcraftClan.Utilities.Serialization;
/// <summary>Json.NET Configuration.</summary>
/// <remarks>Any settings defined here should be compatible with ASP.NET Core's default settings (<see cref="Microsoft.AspNetCore.Mvc.JsonOptions.SerializerOptions"/>), to keep allow easily switching APIs that use the same models.</remarks>
public static class JsonConfiguration
{
	/// <summary>Default serializer, with JSON.NET global default settings.</summary>
	public static JsonSerializer DefaultSerializer { get; } = JsonSerializer.CreateDefault(GetDefaultSettings());

	/// <summary>Sets JSON.NET default settings to those from <see cref="GetDefaultSettings"/> method.</summary>
	public static void InitializeDefaultSettings()
		=> JsonConvert.DefaultSettings = GetDefaultSettings;

	/// <summary>Gets default serializer settings.</summary>
	/// <remarks>If you need to create a serializer with STCC settings, use <see cref="JsonSerializer"/>'s <c>Create</c> or <c>CreateDefault</c> method.</remarks>
	/// <returns><see cref="JsonSerializerSettings"/> with default settings.</returns>
	/// <seealso cref="InitializeDefaultSettings"/>
	public static JsonSerializerSettings GetDefaultSettings()
	{
		// A fresh settings object is built on every call, so callers can mutate it without
		// affecting others.
		JsonSerializerSettings settings = new JsonSerializerSettings();
		ApplyDefaultSettings(settings);
		return settings;
	}

	/// <summary>Applies default settings to provided <see cref="JsonSerializerSettings"/>.</summary>
	/// <param name="settings">Settings to apply with defaults.</param>
	public static void ApplyDefaultSettings(JsonSerializerSettings settings)
	{
		// Converter order matters, because JSON.NET uses the first converter whose CanConvert
		// accepts a type.
		settings.Converters.Add(new UnixTimestampConverter());
		settings.Converters.Add(new StringEnumConverter());
		settings.Converters.Add(new Base64GuidConverter());
		settings.Converters.Add(new PathStringConverter());
		settings.Converters.Add(new StalcraftApiUserCharacterConverter());
		settings.Converters.Add(new StalcraftApiCharacterProfileConverter());
		settings.Converters.Add(new StalcraftApiCharacterStatConverter());
		settings.Converters.Add(new StalcraftApiItemConverter());
		settings.Converters.Add(new DiscordIDConverter());

		// The binder writes discriminators instead of assembly-qualified names, and reading
		// resolves only types it registered.
		settings.SerializationBinder = new JsonDiscriminatorSerializationBinder();
		// The shared resolver supplies TypeNameHandling.Auto for discriminated types, so type
		// names appear without a global TypeNameHandling setting.
		settings.ContractResolver = CustomJsonContractResolver.Instance;
	}
}
