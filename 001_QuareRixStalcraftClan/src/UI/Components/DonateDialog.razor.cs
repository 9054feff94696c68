/*
 * Renders a MudBlazor dialog whose body is the DonateText component with its character link
 * switched on, and whose action bar holds a single primary Close button. The render tree is built
 * by hand in BuildRenderTree, and the button's click callback calls Close, which closes the dialog
 * through the cascaded dialog instance. The component therefore needs to be opened as a MudBlazor
 * dialog that supplies that instance.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Options;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components
{
    public class DonateDialog : ComponentBase
    {
        [CascadingParameter] private MudDialogInstance Instance { get; set; } = default!;

        [Inject] private IUserContext UserContext { get; set; } = default!;
        [Inject] private IRenderLocation RenderLocation { get; set; } = default!;
        [Inject] private ICdnUrlResolver CdnUrlResolver { get; set; } = default!;
        [Inject] private ITypedAuthorizationService AuthService { get; set; } = default!;

        /// <summary>
        /// The sequence numbers are fixed constants so the renderer can match frames between
        /// renders, and each nested fragment keeps its own distinct numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            // The cast to RenderFragment gives the lambda a delegate type, because AddAttribute
            // takes its value as an object.
            builder.AddAttribute(1, nameof(MudDialog.DialogContent), (RenderFragment)(content =>
            {
                content.OpenComponent<DonateText>(2);
                content.AddAttribute(3, "IncludeCharacterLink", true);
                content.CloseComponent();
            }));
            builder.AddAttribute(4, nameof(MudDialog.DialogActions), (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButton>(5);
                actions.AddAttribute(6, nameof(MudButton.Color), Color.Primary);
                actions.AddAttribute(7, nameof(MudButton.OnClick), EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                actions.AddAttribute(8, nameof(MudButton.ChildContent), (RenderFragment)(child => child.AddContent(9, "Close")));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }
        
        private void Close()
        {
            Instance.Close();
        }
    }
}
