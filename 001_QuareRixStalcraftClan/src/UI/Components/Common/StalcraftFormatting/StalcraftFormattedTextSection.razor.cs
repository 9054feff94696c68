/*
 * Renders one run of formatted text as a span whose CSS class comes from FormatTag. Inside that
 * span it nests another instance of itself for everything after the next formatting code in Text.
 * Each code therefore opens a deeper span inside the previous one rather than closing it, so n
 * further codes produce n nested levels.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Common.StalcraftFormatting
{
    public class StalcraftFormattedTextSection : ComponentBase
    {
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Unanchored form of the line-start pattern: finds the first §-code anywhere in the text.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex _formattingTagRegex = new System.Text.RegularExpressions.Regex(@"§+[0-9A-Z]",
            System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.CultureInvariant);

        private string _currentText;
        private string _subsectionTag, _subsectionText;

        [Parameter]
        [EditorRequired]
        public string Text { get; init; }
        [Parameter]
        public string FormatTag { get; init; }
        [Parameter]
        public bool UsePdaColors { get; init; }
        [Parameter]
        public bool ProcessServerSide { get; init; } = true;


        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            _currentText = Text;
            // Reset before the early returns so a child from earlier parameters is not rendered;
            // when processing is skipped on the server, the whole Text, codes included, shows as
            // plain content.
            _subsectionText = null;
            
            if (!ProcessServerSide && RenderLocation.IsServer)
                return;

            if (String.IsNullOrWhiteSpace(Text))
            {
                _subsectionText = null;
                return;
            }

            // check for opening tag
            var subsectionMatch = GetFirstFormattingTag(_currentText);
            if (subsectionMatch.Success)
            {
                _subsectionTag = subsectionMatch.Value;
                int subSectionStart = subsectionMatch.Index + subsectionMatch.Length;
                this._subsectionText = _currentText[subSectionStart..];
                // Example: "Hello §cRed" keeps "Hello " here and hands "Red" to a child with tag
                // "§c"; a code at the very end leaves an empty remainder, and no child is
                // rendered.
                this._currentText = _currentText[..subsectionMatch.Index];
            }
        }

        private string GetFormatClass()
        {
            if (String.IsNullOrEmpty(FormatTag))
                return UsePdaColors ? "stalcraft-format pda" : "stalcraft-format";

            // All leading § characters are dropped and the code is upper-cased, so "§§a" yields
            // the suffix "A"; PDA mode adds the pda class in both branches.
            string subTag = FormatTag.TrimStart('§');
            string clazz = "stalcraft-format stalcraft-format-" + subTag.ToUpperInvariant();
            if (UsePdaColors)
                clazz += " pda";
            
            return clazz;
        }

        private System.Text.RegularExpressions.Match GetFirstFormattingTag(string text) => _formattingTagRegex.Match(text);

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "span");
            __builder.AddAttribute(1, "class", GetFormatClass());

            if (!String.IsNullOrEmpty(_currentText))
                __builder.AddContent(2, _currentText);

            // The child gets the tag just found and inherits both flags, so PDA coloring and the
            // server-side setting apply at every nesting level.
            if (!String.IsNullOrEmpty(_subsectionText))
            {
                __builder.OpenComponent<StalcraftFormattedTextSection>(3);
                __builder.AddComponentParameter(4, "FormatTag", _subsectionTag);
                __builder.AddComponentParameter(5, "Text", this._subsectionText);
                __builder.AddComponentParameter(6, "ProcessServerSide", this.ProcessServerSide);
                __builder.AddComponentParameter(7, "UsePdaColors", this.UsePdaColors);
                __builder.CloseComponent();
            }

            __builder.CloseElement();
        }
    }
}
