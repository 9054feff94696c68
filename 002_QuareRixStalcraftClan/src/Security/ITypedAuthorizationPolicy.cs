namespace QuareRix.StalcraftClan.Security;

/// <summary>
/// Policy checked against a specific resource; contravariant, so a policy for a base type applies
/// to derived ones.
/// </summary>
public interface ITypedAuthorizationPolicy<in TResource>
{
    Task<TypedAuthorizationResult> EvaluateAsync(TResource resource, CancellationToken cancellationToken = default);
}
