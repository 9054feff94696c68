/*
 * Lets anyone view a clan unless it is globally banned. A globally banned clan stays visible only
 * to administrators and to users ranked at least Leader in it, a fixed rank rather than one of the
 * clan's configurable permissions.
 */
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.Clans.Policies
{
    public sealed class CanViewClanPolicy : ITypedAuthorizationPolicy<IClanSettings>
    {
        private readonly IUserContext _userContext;

        public CanViewClanPolicy(IUserContext userContext)
        {
            _userContext = userContext;
        }

        /// <inheritdoc />
        public Task<TypedAuthorizationResult> EvaluateAsync(IClanSettings resource, System.Threading.CancellationToken cancellationToken = default)
        {
            if (resource.IsGloballyBanned())
            {
                if (_userContext.IsAdmin())
                    return TypedAuthorizationResult.Success.AsTask();
                // Because the rank is fixed at Leader, a clan's own RankPermissions cannot widen
                // who sees it while it is banned.
                if (_userContext.CurrentUser?.HasMinimumRankInClan(resource.ID, StalcraftClanRank.Leader) == true)
                    return TypedAuthorizationResult.Success.AsTask();

                // This denial carries no message, unlike the rank failures in the settings and
                // edit policies.
                return TypedAuthorizationResult.Fail().AsTask();
            }
            else
                return TypedAuthorizationResult.Success.AsTask();
        }
    }
}
