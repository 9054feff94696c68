namespace QuareRix.StalcraftClan;

/// <summary>
/// Marks an enum whose attributes (display name, description text, query-string value) are read by
/// its hand-written extension class.
/// </summary>
[AttributeUsage(AttributeTargets.Enum, AllowMultiple = false, Inherited = false)]
public sealed class AnnotatedEnumAttribute : Attribute
{
    /// <summary>Whether the enum holds bit flags.</summary>
    public bool IsFlags { get; set; }
}
