/*
 * Disposes an object unless it is null, swallowing only ObjectDisposedException so other
 * exceptions still propagate.
 */
namespace QuareRix.StalcraftClan;

public static class DisposableExtensions
{ 
    public static void TryDispose(this IDisposable disposable)
    {
        if (disposable == null)
            return;
        try { disposable.Dispose(); }
        catch (ObjectDisposedException) { }
    }
}
