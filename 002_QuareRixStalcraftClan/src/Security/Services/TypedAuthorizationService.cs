/*
 * Runs a list of policy types in order and stops at the first one that does not succeed. Each
 * policy is built through dependency injection, so its constructor can take services from the
 * provider. The generic overload works the same way but hands a resource to every policy. Nothing
 * is cached, so each call constructs fresh policy instances.
 */
using Microsoft.Extensions.DependencyInjection;

namespace QuareRix.StalcraftClan.Security.Services
{
    /// <summary>
    /// Builds each policy type with the request's services and evaluates them in order; the first
    /// failure is the result.
    /// </summary>
    public sealed class TypedAuthorizationService : ITypedAuthorizationService
    {
        /// <summary>
        /// Supplies the constructor arguments for every policy that AuthorizeAsync creates.
        /// </summary>
        private readonly IServiceProvider _services;

        public TypedAuthorizationService(IServiceProvider services)
        {
            this._services = services;
        }

        /// <inheritdoc/>
        public async Task<TypedAuthorizationResult> AuthorizeAsync(IEnumerable<Type> policies, CancellationToken cancellationToken = default)
        {
            // A null or empty list means no checks run, and the result is Success.
            foreach (Type policyType in policies ?? Enumerable.Empty<Type>())
            {
                // ActivatorUtilities fills constructor parameters from the provider. A type that
                // does not implement ITypedAuthorizationPolicy makes the cast throw
                // InvalidCastException.
                ITypedAuthorizationPolicy policy = (ITypedAuthorizationPolicy)ActivatorUtilities.CreateInstance(this._services, policyType);
                TypedAuthorizationResult result = await policy.EvaluateAsync(cancellationToken).ConfigureAwait(false);
                // Policies later in the list are never built once one fails, so list order decides
                // which failure reason the caller sees.
                if (!result.Succeeded)
                    return result;
            }
            return TypedAuthorizationResult.Success;
        }

        /// <inheritdoc/>
        public async Task<TypedAuthorizationResult> AuthorizeAsync<TResource>(TResource resource, IEnumerable<Type> policies, CancellationToken cancellationToken = default)
        {
            foreach (Type policyType in policies ?? Enumerable.Empty<Type>())
            {
                // Each type must implement the generic policy interface for the same TResource, or
                // the cast throws.
                ITypedAuthorizationPolicy<TResource> policy = (ITypedAuthorizationPolicy<TResource>)ActivatorUtilities.CreateInstance(this._services, policyType);
                TypedAuthorizationResult result = await policy.EvaluateAsync(resource, cancellationToken).ConfigureAwait(false);
                if (!result.Succeeded)
                    return result;
            }
            return TypedAuthorizationResult.Success;
        }
    }
}
