/*
 * Decides whether the current user may edit a clan, checking in order. Administrators pass even
 * when the clan is banned. A global or editing ban then denies everyone else. Finally, either the
 * clan-admin rank or the edit-information rank set for that clan grants access, and anyone holding
 * neither is refused with a message.
 */
using System;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.Clans.Policies
{
    public sealed class CanEditClanPolicy : ITypedAuthorizationPolicy<IClanSettings>
    {
        private readonly IUserContext _userContext;

        public CanEditClanPolicy(IUserContext userContext)
        {
            _userContext = userContext;
        }

        /// <inheritdoc />
        public Task<TypedAuthorizationResult> EvaluateAsync(IClanSettings resource, System.Threading.CancellationToken cancellationToken = default)
        {
            // Placed before the ban check so administrators can still edit a banned clan.
            if (_userContext.IsAdmin())
                return TypedAuthorizationResult.Success.AsTask();

            // clan is banned
            if (resource.HasBan(ClanBanType.Global) || resource.HasBan(ClanBanType.AnyEditing))
                return TypedAuthorizationResult.Fail().AsTask();

            // A missing current user yields null here, which fails the comparison with true
            // instead of throwing.
            if (_userContext.CurrentUser?.HasMinimumRankInClan(resource.ID, resource.RankPermissions.ClanAdmin) == true)
                return TypedAuthorizationResult.Success.AsTask();

            // The two minimum ranks are configured separately for each clan, and meeting either
            // one is enough.
            if (_userContext.CurrentUser?.HasMinimumRankInClan(resource.ID, resource.RankPermissions.EditClanInformation) == true)
                return TypedAuthorizationResult.Success.AsTask();

            // Unlike the ban denial above, which carries no message, this failure explains itself.
            return TypedAuthorizationResult.Fail("You have no permission to edit this clan.").AsTask();
        }
    }
}
