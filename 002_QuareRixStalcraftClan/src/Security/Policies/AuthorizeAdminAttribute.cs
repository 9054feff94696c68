using System;

namespace QuareRix.StalcraftClan.Security.Policies
{
    /// <summary>Pre-configured authorize policy attribute for <see cref="AuthorizeAdminPolicy"/>.</summary>
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Method,
        Inherited = true,
        AllowMultiple = true)]
    public sealed class AuthorizeAdminAttribute : AuthorizeAttribute<AuthorizeAdminPolicy>, ITypedAuthorizationPolicyAttribute
    {
        /// <summary>Creates new instance of <see cref="AuthorizeAdminAttribute"/>.</summary>
        public AuthorizeAdminAttribute() : base() { }
    }
}
