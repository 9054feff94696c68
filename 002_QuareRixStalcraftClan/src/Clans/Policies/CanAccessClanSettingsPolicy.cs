/*
 * Authorizes access to a clan's settings. Administrators always pass. Anyone else must hold at
 * least the ClanAdmin rank set in that clan's own permissions, and everyone else, including a
 * request with no signed-in user, gets a failure with a message.
 */
using System;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.Clans.Policies
{
    public sealed class CanAccessClanSettingsPolicy : ITypedAuthorizationPolicy<IClanSettings>
    {
        private readonly IUserContext _userContext;

        public CanAccessClanSettingsPolicy(IUserContext userContext)
        {
            _userContext = userContext;
        }

        /// <inheritdoc />
        public Task<TypedAuthorizationResult> EvaluateAsync(IClanSettings resource, System.Threading.CancellationToken cancellationToken = default)
        {
            if (_userContext.IsAdmin())
                return TypedAuthorizationResult.Success.AsTask();
            // With no current user the null-conditional yields null, and comparing it to true
            // turns that into a denial rather than an exception.
            if (_userContext.CurrentUser?.HasMinimumRankInClan(resource.ID, resource.RankPermissions.ClanAdmin) == true)
                return TypedAuthorizationResult.Success.AsTask();

            return TypedAuthorizationResult.Fail("You have no permission to access settings of this clan.").AsTask();
        }
    }
}
