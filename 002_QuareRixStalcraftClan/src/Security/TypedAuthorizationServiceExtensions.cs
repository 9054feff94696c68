using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace QuareRix.StalcraftClan.Security
{
    /// <inheritdoc cref="ITypedAuthorizationService"/>
    public static class TypedAuthorizationServiceExtensions
    {
        /// <inheritdoc cref="ITypedAuthorizationService.AuthorizeAsync(System.Collections.Generic.IEnumerable{System.Type}, System.Threading.CancellationToken)"/>
        public static Task<TypedAuthorizationResult> AuthorizeAsync<TPolicy>(this ITypedAuthorizationService service, CancellationToken cancellationToken = default) where TPolicy : ITypedAuthorizationPolicy =>
            service.AuthorizeAsync(new Type[] { typeof(TPolicy) }, cancellationToken);
        /// <inheritdoc cref="ITypedAuthorizationService.AuthorizeAsync{TResource}(TResource, System.Collections.Generic.IEnumerable{System.Type}, System.Threading.CancellationToken)"/>
        public static Task<TypedAuthorizationResult> AuthorizeAsync<TPolicy, TResource>(this ITypedAuthorizationService service, TResource resource, CancellationToken cancellationToken = default) where TPolicy : ITypedAuthorizationPolicy<TResource> =>
            service.AuthorizeAsync<TResource>(resource, new Type[] { typeof(TPolicy) }, cancellationToken);
    }
}
