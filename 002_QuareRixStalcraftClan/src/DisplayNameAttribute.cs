/*
 * Attaches one display name to any code element; the constructor rejects a null, empty or
 * whitespace name with ArgumentNullException.
 */
namespace QuareRix.StalcraftClan;

[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
public sealed class DisplayNameAttribute : Attribute
{
    public string Name { get; }

    public DisplayNameAttribute(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
            throw new ArgumentNullException(nameof(name));
        this.Name = name;
    }
}
