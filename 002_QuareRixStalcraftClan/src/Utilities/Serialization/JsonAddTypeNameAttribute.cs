namespace QuareRix.StalcraftClan.Utilities.Serialization;

/// <summary>Marks an abstract base or interface whose properties and items carry the concrete type name in JSON.NET output.</summary>
/// <remarks>Read by <see cref="CustomJsonContractResolver"/>.</remarks>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
public sealed class JsonAddTypeNameAttribute : Attribute
{
}
