/*
 * Exposes the policy type an attribute refers to.
 */
namespace QuareRix.StalcraftClan.Security;

public interface ITypedAuthorizationPolicyAttribute
{
    Type PolicyType { get; }
}
