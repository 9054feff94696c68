/*
 * Renders a full-size image inside a MudDialog, with the image as content and an actions row
 * holding the title text and a Close button. Callers build its parameters with BuildParameters and
 * open it through the dialog service, which cascades the MudDialogInstance used for closing. Src
 * is displayed exactly as given, so any CDN resolution must happen before it is passed in.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Guides
{
    public class GuideImageViewDialog : ComponentBase
    {
        /// <summary>
        /// Cascaded by MudBlazor's dialog provider when the component is shown through the dialog
        /// service; OnCloseClicked depends on it.
        /// </summary>
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; } = default!;
        [Inject]
        private IUserContext UserContext { get; set; } = default!;
        [Inject]
        private IRenderLocation RenderLocation { get; set; } = default!;
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; } = default!;
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; } = default!;

        [Parameter, EditorRequired]
        public string Src { get; set; } = default!;
        [Parameter]
        public string? Alt { get; set; }
        [Parameter]
        public string? Title { get; set; }

        /// <summary>
        /// Keys use nameof, so renaming a parameter property keeps the dictionary in step. Title
        /// and Alt may be null and render as empty text and a missing alt.
        /// </summary>
        public static DialogParameters BuildParameters(string src, string? title = null, string? alt = null)
        {
            return new DialogParameters()
            {
                [nameof(Src)] = src,
                [nameof(Title)] = title,
                [nameof(Alt)] = alt
            };
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            // Fully qualified because this class's MudDialog property shadows the MudDialog type
            // name inside nameof.
            builder.AddAttribute(1, nameof(MudBlazor.MudDialog.Class), "image-dialog");
            builder.AddAttribute(2, nameof(MudBlazor.MudDialog.DialogContent), (RenderFragment)(content =>
            {
                content.OpenComponent<MudImage>(3);
                // Used verbatim, with no CDN resolution at this point.
                content.AddAttribute(4, nameof(MudImage.Src), Src);
                content.AddAttribute(5, nameof(MudImage.Alt), Alt);
                content.AddAttribute(6, nameof(MudImage.Fluid), true);
                content.AddAttribute(7, nameof(MudImage.ObjectFit), ObjectFit.Contain);
                content.CloseComponent();
            }));
            builder.AddAttribute(8, nameof(MudBlazor.MudDialog.DialogActions), (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudText>(9);
                actions.AddAttribute(10, nameof(MudText.Typo), Typo.body1);
                // The title is shown in the actions row beside the button, which is where it
                // remains visible when the dialog header is hidden.
                actions.AddAttribute(11, nameof(MudText.ChildContent), (RenderFragment)(text => text.AddContent(12, Title)));
                actions.CloseComponent();
                actions.AddMarkupContent(13, "\n");
                actions.OpenComponent<MudButton>(14);
                actions.AddAttribute(15, nameof(MudButton.Variant), Variant.Text);
                actions.AddAttribute(16, nameof(MudButton.Color), Color.Default);
                actions.AddAttribute(17, nameof(MudButton.EndIcon), Icons.Material.Filled.Close);
                actions.AddAttribute(18, nameof(MudButton.OnClick), EventCallback.Factory.Create<MouseEventArgs>(this, OnCloseClicked));
                actions.AddAttribute(19, nameof(MudButton.ChildContent), (RenderFragment)(button => button.AddContent(20, "Close")));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Closes the dialog without returning a result value to whoever opened it.
        /// </summary>
        private void OnCloseClicked()
        {
            MudDialog.Close();
        }
    }
}
