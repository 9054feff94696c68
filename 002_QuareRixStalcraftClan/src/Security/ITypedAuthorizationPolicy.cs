/*
 * Two policy shapes: one judged against a resource, contravariant so a policy for a base type
 * serves derived types, and one needing no resource.
 */
namespace QuareRix.StalcraftClan.Security;

public interface ITypedAuthorizationPolicy<in TResource>
{
    Task<TypedAuthorizationResult> EvaluateAsync(TResource resource, CancellationToken cancellationToken = default);
}

public interface ITypedAuthorizationPolicy
{
    Task<TypedAuthorizationResult> EvaluateAsync(CancellationToken cancellationToken = default);
}
