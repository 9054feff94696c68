/*
 * Describes where code renders, client or server, and in which hosting environment; default
 * members derive flags from these two values, matching environment names case-insensitively
 * against the standard Development and Production names.
 */
using Microsoft.Extensions.Hosting;

namespace QuareRix.StalcraftClan;

public interface IRenderLocation
{
    RenderLocation RenderLocation { get; }
    string EnvironmentName { get; }

    public bool IsClient => this.RenderLocation == RenderLocation.Client;
    public bool IsServer => this.RenderLocation == RenderLocation.Server;
    public bool IsDevelopment => this.EnvironmentName.Equals(Environments.Development, StringComparison.OrdinalIgnoreCase);
    public bool IsProduction => this.EnvironmentName.Equals(Environments.Production, StringComparison.OrdinalIgnoreCase);
}
