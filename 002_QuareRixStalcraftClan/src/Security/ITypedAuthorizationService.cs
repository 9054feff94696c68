/*
 * Evaluates a set of policy types, given as Type objects, with or without a resource, into one
 * authorization result.
 */
namespace QuareRix.StalcraftClan.Security;

public interface ITypedAuthorizationService
{
    Task<TypedAuthorizationResult> AuthorizeAsync(IEnumerable<Type> policies,
        CancellationToken cancellationToken = default);

    Task<TypedAuthorizationResult> AuthorizeAsync<TResource>(TResource resource, IEnumerable<Type> policies,
        CancellationToken cancellationToken = default);
}
