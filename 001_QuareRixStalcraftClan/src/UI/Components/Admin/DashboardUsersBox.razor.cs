/*
 * Blazor component code-behind that takes a user-accounts summary and a loading flag as
 * parameters, and derives Steam and banned user shares from the summary's counts.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin
{
    public partial class DashboardUsersBox : ComponentBase
    {
        [Parameter]
        public bool Loading { get; set; }

        [Parameter, EditorRequired]
        public UserAccountsSummary Summary { get; init; }

        /// <summary>
        /// Yields a fraction, not a value scaled by 100: 25 Steam users of 200 gives 0.125. The
        /// cast to double avoids integer division, so a zero total yields NaN or infinity rather
        /// than an exception.
        /// </summary>
        private double SteamPercentage => (double)Summary.SteamUsersCount / Summary.TotalUsersCount;
        private double BannedPercentage => (double)Summary.BannedUsersCount / Summary.TotalUsersCount;

        [Inject]
        private IUserContext UserContext { get; set; }

        [Inject]
        private IRenderLocation RenderLocation { get; set; }

        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }

        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }
    }
}
