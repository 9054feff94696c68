namespace QuareRix.StalcraftClan.Security;

/// <summary>
/// Policy that needs no resource.
/// </summary>
public interface ITypedAuthorizationPolicy
{
    Task<TypedAuthorizationResult> EvaluateAsync(CancellationToken cancellationToken = default);
}
