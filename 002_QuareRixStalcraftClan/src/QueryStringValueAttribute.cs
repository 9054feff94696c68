/*
 * Two marker attributes: one gives an element an explicit query-string name and rejects a null,
 * empty or whitespace name, the other marks an element as having no query-string value.
 */
namespace QuareRix.StalcraftClan;

[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
public sealed class QueryStringValueAttribute : Attribute
{
    public string Name { get; }

    public QueryStringValueAttribute(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
            throw new ArgumentNullException(nameof(name));
        this.Name = name;
    }
}

[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
public sealed class NoQueryStringValueAttribute : Attribute
{
    public NoQueryStringValueAttribute()
    { }
}
