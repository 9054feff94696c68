/*
 * Contract for writing a string asynchronously, with optional cancellation.
 */
namespace QuareRix.StalcraftClan.UI;

public interface IClipboard
{
    ValueTask WriteTextAsync(string text, CancellationToken cancellationToken = default);
}
