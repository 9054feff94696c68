using System;
using QuareRix.StalcraftClan.Security;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Provides extension methods for <see cref="IServiceProvider"/>.
    /// </summary>
    public static class ServiceProviderExtensions
    {
        /// <summary>
        /// Creates service scope for a service provider, and sets it up to utilize <see cref="StalcraftClan"/> permissions as system.
        /// </summary>
        /// <param name="services">Service provider to create the scope from</param>
        /// <returns>The created scope</returns>
        public static IServiceScope CreateSystemUserScope(this IServiceProvider services)
        {
            // The caller owns the returned scope and must dispose it.
            IServiceScope scope = services.CreateScope();
            // Each scope has its own IUserContext, so the system login applies only to services
            // resolved from this scope.
            scope.ServiceProvider.GetRequiredService<IUserContext>().LoginUser(SystemUserAccount.Instance);
            return scope;
        }
    }
}
