/*
 * Splits text containing §-style formatting codes into lines and renders each line as a
 * StalcraftFormattedTextSection, with a br element between lines. OnParametersSet computes the
 * line array. Each line's leading code is cut off and passed to its section as the format tag, and
 * the rest of the line becomes the section's text. Processing can be skipped during server
 * rendering, and while the array is still unset nothing is rendered.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Common.StalcraftFormatting
{
    public class StalcraftFormattedText : ComponentBase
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
        /// Anchored at the start: one or more § characters followed by a single letter or digit,
        /// case-insensitive, so "§§a" and "§A" each match as one whole tag.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex _formattingTagAtStartRegex = new System.Text.RegularExpressions.Regex(@"^§+[0-9A-Z]",
            System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.CultureInvariant);

        [Parameter]
        [EditorRequired]
        public string Text { get; init; }
        [Parameter]
        public bool ProcessLineBreaks { get; init; } = true;
        [Parameter]
        public bool UsePdaColors { get; init; }
        [Parameter]
        public bool ProcessServerSide { get; init; } = true;

        private string[] _subSections;

        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            // Leaves _subSections unset, so BuildRenderTree outputs nothing on the server when
            // ProcessServerSide is false.
            if (!ProcessServerSide && RenderLocation.IsServer)
                return;
            
            if (String.IsNullOrWhiteSpace(Text))
            {
                _subSections = Array.Empty<string>();
                return;
            }
            if (ProcessLineBreaks)
            {
                // Only leading and trailing newlines are dropped; inner blank lines stay as empty
                // sections, e.g. "a\n\nb" yields three sections and two line breaks.
                string text = Text.Trim('\n');
                _subSections = text.Split('\n');
            }
            else
                _subSections = new string[] { Text.Trim('\n') };
        }

        private System.Text.RegularExpressions.Match GetStartFormattingTag(string text) => _formattingTagAtStartRegex.Match(text);

        private RenderFragment RenderSections(string[] sections)
        {
            int lastIndex = sections.Length - 1;

            return (__builder) =>
            {
                for (int i = 0; i <= lastIndex; i++)
                {
                    int index = i;
                    __builder.AddContent(1, RenderSection(sections[index]));
                    // A br goes only between sections, so n sections produce n - 1 breaks.
                    if (index != lastIndex)
                    {
                        // end of section, if not last
                        __builder.AddMarkupContent(2, @"<br>");
                    }
                }
            };
        }

        private RenderFragment RenderSection(string text)
        {
            // find start tag
            string tag = null;
            var startTagMatch = GetStartFormattingTag(text);
            // Example: "§a§lHi" gives tag "§a" and text "§lHi", and the section itself handles the
            // remaining §l. Without a leading code the tag stays null and the section gets the
            // plain class.
            if (startTagMatch.Success)
            {
                tag = startTagMatch.Value;
                text = text[tag.Length..];
            }
            // render section with start tag found, and the full inner string
            return (__builder) =>
            {
                __builder.OpenComponent<StalcraftFormattedTextSection>(3);
                __builder.AddComponentParameter(4, "FormatTag", tag);
                __builder.AddComponentParameter(5, "Text", text);
                __builder.AddComponentParameter(6, "ProcessServerSide", ProcessServerSide);
                __builder.AddComponentParameter(7, "UsePdaColors", UsePdaColors);
                __builder.CloseComponent();
            };
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // A null array (processing skipped) and an empty array both render nothing.
            if (_subSections?.Any() == true)
                __builder.AddContent(0, RenderSections(_subSections));
        }
    }
}
