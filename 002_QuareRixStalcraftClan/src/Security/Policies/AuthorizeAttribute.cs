/*
 * Generic attribute base that binds a policy type to a class or method, so whatever reads the
 * attribute can resolve that policy by its Type. AllowMultiple lets several policies be stacked on
 * one target.
 */
using System;
using QuareRix.StalcraftClan.Security.Policies;

namespace QuareRix.StalcraftClan.Security.Policies
{
    /// <summary>Base type for pre-configured authorize policy attribute.</summary>
    /// <typeparam name="TPolicy">Type of policy to use.</typeparam>
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Method,
        Inherited = true,
        AllowMultiple = true)]
    public class AuthorizeAttribute<TPolicy> : Attribute, ITypedAuthorizationPolicyAttribute
        where TPolicy : ITypedAuthorizationPolicy
    {
        /// <inheritdoc />
        public Type PolicyType { get; }

        /// <summary>Creates new instance of <see cref="AuthorizeAttribute{TPolicy}"/>.</summary>
        public AuthorizeAttribute()
        {
            this.PolicyType = typeof(TPolicy);
        }
    }
}
