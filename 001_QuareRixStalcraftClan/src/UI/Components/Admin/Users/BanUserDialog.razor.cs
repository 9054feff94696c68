/*
 * Dialog component that shows a user name and reports the choice back through the cascaded
 * MudBlazor dialog instance: confirming closes it with a true Ok result, cancelling cancels it.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Users
{
    public partial class BanUserDialog : ComponentBase
    {
        [CascadingParameter]
        private MudDialogInstance Instance { get; set; }

        [Parameter, EditorRequired]
        public string LoginName { get; set; }

        [Parameter]
        public string DisplayName { get; set; }

        /// <summary>
        /// Keys come from nameof, so they match the parameter property names that MudBlazor binds
        /// by name when the dialog opens.
        /// </summary>
        public static DialogParameters BuildParameters(string loginName, string displayName)
            => new DialogParameters()
            {
                [nameof(LoginName)] = loginName,
                [nameof(DisplayName)] = displayName
            };

        /// <summary>
        /// Callers can tell a confirmation from a dismissal by checking whether the result is
        /// cancelled.
        /// </summary>
        private void Confirm() => Instance.Close(DialogResult.Ok(true));
        private void Cancel() => Instance.Cancel();

        /// <summary>
        /// A display name "Alex" with login "alex01" gives "Alex (alex01)". A null or whitespace
        /// display name gives the login name alone.
        /// </summary>
        private string GetUserName()
        {
            if (string.IsNullOrWhiteSpace(DisplayName))
                return LoginName;
            return $"{DisplayName} ({LoginName})";
        }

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
