/*
 * Attaches one description string to any code element; the constructor rejects null, empty or
 * whitespace text with ArgumentNullException.
 */
namespace QuareRix.StalcraftClan;

[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
public sealed class DescriptionTextAttribute : Attribute
{
    public string Text { get; }

    public DescriptionTextAttribute(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
            throw new ArgumentNullException(nameof(text));
        this.Text = text;
    }
}
