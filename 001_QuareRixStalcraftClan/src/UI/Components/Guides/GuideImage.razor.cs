/*
 * Shows a guide image centred in a single-column GuideCenterContent with gap 1, with an optional
 * caption text beneath it. Image URLs go through the CDN resolver unless BypassCDN is set. When
 * OpenOnClick is true, a click opens GuideImageViewDialog with the full-size source, the caption
 * as title and the alt text. The dialog options are shared across every instance.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Guides
{
    public class GuideImage : ComponentBase
    {
        [Inject]
        private IDialogService DialogService { get; set; } = default!;
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; } = default!;
        [Inject]
        private IUserContext UserContext { get; set; } = default!;
        [Inject]
        private IRenderLocation RenderLocation { get; set; } = default!;
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; } = default!;

        [Parameter, EditorRequired]
        public string Src { get; set; } = default!;
        /// <summary>
        /// Used only for the click-to-open dialog; when null, the dialog falls back to Src.
        /// </summary>
        [Parameter]
        public string? FullSrc { get; set; }
        [Parameter]
        public string? Alt { get; set; }
        [Parameter]
        public bool OpenOnClick { get; set; } = true;
        [Parameter]
        public bool BypassCDN { get; set; }
        [Parameter]
        public string? Caption { get; set; }
        [Parameter, EditorRequired]
        public int Width { get; set; }

        /// <summary>
        /// The zoom-in cursor appears only when a click actually opens the dialog.
        /// </summary>
        private string CssClass => OpenOnClick ? "cursor-zoom-in rounded" : "rounded";
        /// <summary>
        /// Resolves through the CDN unless bypassed; with BypassCDN = true, "img/a.png" is returned
        /// unchanged.
        /// </summary>
        private string GetURL(string url)
            => BypassCDN ? url : CdnUrlResolver.ResolveURL(url);
        /// <summary>
        /// Alt text falls back to the caption. With both null, the image gets a null Alt.
        /// </summary>
        private string? GetAlt() => Alt ?? Caption;
        
        /// <summary>
        /// Created once per type. NoHeader hides the dialog's header, so the dialog shows its title
        /// in its own actions row instead.
        /// </summary>
        private static readonly DialogOptions _dialogOptions = new DialogOptions()
        {
            MaxWidth = MaxWidth.ExtraLarge,
            CloseButton = true,
            CloseOnEscapeKey = true,
            NoHeader = true,
            Position = DialogPosition.Center
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GuideCenterContent>(0);
            builder.AddAttribute(1, nameof(GuideCenterContent.SingleColumn), true);
            builder.AddAttribute(2, nameof(GuideCenterContent.Gap), 1);
            builder.AddAttribute(3, nameof(GuideCenterContent.ChildContent), (RenderFragment)(content =>
            {
                content.OpenComponent<MudImage>(4);
                content.AddAttribute(5, nameof(MudImage.Src), GetURL(Src));
                content.AddAttribute(6, nameof(MudImage.Alt), GetAlt());
                content.AddAttribute(7, nameof(MudImage.ObjectFit), ObjectFit.Contain);
                content.AddAttribute(8, nameof(MudImage.Fluid), true);
                content.AddAttribute(9, nameof(MudImage.Width), (int?)Width);
                // The handler is attached even when OpenOnClick is false; OnImageClick checks the
                // flag itself.
                content.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnImageClick));
                content.AddAttribute(11, nameof(MudImage.Class), CssClass);
                content.CloseComponent();

                if (!string.IsNullOrWhiteSpace(Caption))
                {
                    content.OpenComponent<MudText>(12);
                    content.AddAttribute(13, nameof(MudText.Typo), Typo.caption);
                    // pointer-events-none keeps the caption from capturing clicks and hover.
                    content.AddAttribute(14, nameof(MudText.Class), "align-self-center pointer-events-none");
                    content.AddAttribute(15, nameof(MudText.ChildContent), (RenderFragment)(text => text.AddContent(16, Caption)));
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Chooses FullSrc when present, applies the same CDN rule as the inline image, and opens
        /// the dialog with shared options.
        /// </summary>
        private void OnImageClick()
        {
            if (!OpenOnClick)
                return;

            // BypassCDN applies to the full-size source as well; for example, FullSrc null with
            // Src "x.png" resolves "x.png" through the CDN.
            string src = GetURL(FullSrc ?? Src);
            // The raw Alt is passed here without the Caption fallback that GetAlt uses, so the
            // dialog image gets a null alt when Alt is unset.
            DialogParameters dialogParameters = GuideImageViewDialog.BuildParameters(src, Caption, Alt);
            DialogService.Show<GuideImageViewDialog>(Caption, dialogParameters, _dialogOptions);
        }
    }
}
