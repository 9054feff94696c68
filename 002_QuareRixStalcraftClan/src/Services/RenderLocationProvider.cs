/*
 * Immutable IRenderLocation set once through the constructor; its IsClient, IsServer and
 * environment flags come from the interface's default members, reachable only through an
 * IRenderLocation reference.
 */
namespace QuareRix.StalcraftClan.Services;

public sealed class RenderLocationProvider : IRenderLocation
{
    public RenderLocation RenderLocation { get; }
    public string EnvironmentName { get; }

    public RenderLocationProvider(RenderLocation location, string environment)
    {
        this.RenderLocation = location;
        this.EnvironmentName = environment;
    }
}
