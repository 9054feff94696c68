/*
 * Shows a multiline text input beside a live StalcraftFormattedText preview of the same text, plus
 * a checkbox for PDA colors. Text edits flow through OnTextChangedAsync, which stores them locally
 * for the preview and forwards them to the parent through TextChanged. OnParametersSet turns
 * Height into pixel sizes and a unique class name. An inline style block keyed by that class sizes
 * and colors the preview field.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Common.StalcraftFormatting
{
    public class StalcraftFormattingPlayground : ComponentBase
    {
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        [Parameter]
        public string Text { get; set; }
        [Parameter]
        public EventCallback<string> TextChanged { get; set; }
        /// <summary>
        /// Row count of the input field, passed straight to MudTextField.
        /// </summary>
        [Parameter]
        public int Lines { get; init; } = 12;
        /// <summary>
        /// Height in pixels of each grid cell; the preview field's frame and inner slot heights are
        /// derived from it.
        /// </summary>
        [Parameter]
        public int Height { get; init; } = 250 + 60;

        /// <summary>
        /// Set by the checkbox and read by both the style block and the preview, so one toggle
        /// changes the background and the text colors together.
        /// </summary>
        private bool _pdaColors = true;
        private int _height, _previewFrameHeight, _previewInnerHeight;
        private string _previewClassName;

        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            // Recomputes only when Height differs from the cached value, which keeps the class
            // name stable across re-renders; with the default 310, the frame is 274 px and the
            // inner slot 225 px.
            if (this.Height != _height)
            {
                _height = this.Height;
                _previewFrameHeight = _height - 36;
                _previewInnerHeight = _height - 85;
                // A fresh GUID-based class scopes the generated CSS to this instance's preview, so
                // several playgrounds on one page don't restyle each other.
                _previewClassName = $"preview-field-{Guid.NewGuid()}";
            }
        }

        /// <summary>
        /// Caps each column at the full component height.
        /// </summary>
        private string GetGridStyle() => $"max-height: {_height}px;";

        private Task OnTextChangedAsync(string text)
        {
            // Stored locally first, so the preview updates even when the parent does not bind Text
            // back.
            this.Text = text;
            return TextChanged.InvokeAsync(text);
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MudGrid>(0);
            __builder.AddComponentParameter(1, "Class", "stalcraft-format-playground");
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) =>
            {
                // Rules target MudBlazor's input, slot and label elements inside the preview
                // field; !important overrides the library's own heights, and the slot scrolls when
                // the formatted text is taller than the frame.
                __builder2.OpenElement(3, "style");
                __builder2.AddMarkupContent(4, "\n        .");
                __builder2.AddContent(5, _previewClassName);
                __builder2.AddMarkupContent(6, " .mud-input {\n            height: ");
                __builder2.AddContent(7, _previewFrameHeight);
                __builder2.AddMarkupContent(8, "px !important;\n            align-items: start;\n");
                if (_pdaColors)
                {
                    // In PDA mode the preview field and its label take the PDA background color
                    // variable, so the PDA text colors show against it.
                    __builder2.AddContent(9, "background-color: var(--stalcraft-pda-background-color);");
                }
                __builder2.AddMarkupContent(10, "        }\n        .");
                __builder2.AddContent(11, _previewClassName);
                __builder2.AddMarkupContent(12, " .mud-input-slot {\n            height: ");
                __builder2.AddContent(13, _previewInnerHeight);
                __builder2.AddMarkupContent(14, "px !important;\n            overflow: scroll;\n        }\n        .");
                __builder2.AddContent(15, _previewClassName);
                __builder2.AddMarkupContent(16, " .mud-input-label {\n");
                if (_pdaColors)
                {
                    __builder2.AddMarkupContent(17, "\n                    background-color: var(--stalcraft-pda-background-color);\n                ");
                }
                __builder2.AddMarkupContent(18, "        }\n    ");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(19, "\n    ");
                __builder2.OpenComponent<MudItem>(20);
                // Full width on small screens and half width from the md breakpoint up, which puts
                // input and preview side by side.
                __builder2.AddComponentParameter(21, "xs", 12);
                __builder2.AddComponentParameter(22, "md", 6);
                __builder2.AddComponentParameter(23, "Style", GetGridStyle());
                __builder2.AddAttribute(24, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudTextField<string>>(25);
                    __builder3.AddComponentParameter(26, "Value", Text);
                    __builder3.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<string>(this, OnTextChangedAsync));
                    __builder3.AddComponentParameter(28, "Label", "Input");
                    __builder3.AddComponentParameter(29, "Placeholder", "Type here...");
                    __builder3.AddComponentParameter(30, "Clearable", false);
                    __builder3.AddComponentParameter(31, "Lines", Lines);
                    // Value changes are reported once typing pauses for 100 ms, which limits how
                    // often the preview re-parses the text.
                    __builder3.AddComponentParameter(32, "DebounceInterval", 100d);
                    __builder3.AddComponentParameter(33, "Variant", Variant.Outlined);
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(34, "\n    ");
                __builder2.OpenComponent<MudItem>(35);
                __builder2.AddComponentParameter(36, "xs", 12);
                __builder2.AddComponentParameter(37, "md", 6);
                __builder2.AddComponentParameter(38, "Style", GetGridStyle());
                __builder2.AddAttribute(39, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudField>(40);
                    __builder3.AddComponentParameter(41, "Label", "Preview");
                    __builder3.AddComponentParameter(42, "Class", _previewClassName);
                    __builder3.AddComponentParameter(43, "Variant", Variant.Outlined);
                    __builder3.AddAttribute(44, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<StalcraftFormattedText>(45);
                        // Server-side processing is off, so during server rendering the preview
                        // shows nothing until the component runs on the client.
                        __builder4.AddComponentParameter(46, "ProcessServerSide", false);
                        __builder4.AddComponentParameter(47, "ProcessLineBreaks", true);
                        __builder4.AddComponentParameter(48, "Text", Text);
                        __builder4.AddComponentParameter(49, "UsePdaColors", _pdaColors);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(50, "\n    ");
                __builder2.OpenComponent<MudItem>(51);
                __builder2.AddComponentParameter(52, "xs", 12);
                __builder2.AddComponentParameter(53, "Class", "w-100 d-flex justify-center text-align-center align-center pt-0");
                __builder2.AddAttribute(54, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudCheckBox<bool>>(55);
                    __builder3.AddComponentParameter(56, "Label", "In-game PDA colors");
                    __builder3.AddComponentParameter(57, "Dense", true);
                    __builder3.AddComponentParameter(58, "Color", Color.Primary);
                    __builder3.AddComponentParameter(59, "Value", _pdaColors);
                    // Assigns the new value to _pdaColors; the callback is bound to this
                    // component, so the change re-renders both the style block and the preview.
                    __builder3.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<bool>(this, EventCallback.Factory.CreateInferred(this, __value => _pdaColors = __value, _pdaColors)));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }
}
