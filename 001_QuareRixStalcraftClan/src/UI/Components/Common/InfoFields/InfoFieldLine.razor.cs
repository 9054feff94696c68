/*
 * Renders one label-and-value line whose label is optional and drawn in bold by default.
 * OnParametersSet caches the label and whether it is non-empty. BuildRenderTree then chooses a
 * layout. When UseStack is on and a label exists, the label and the value sit in separate MudText
 * cells of a horizontal MudStack. Otherwise both share a single MudText. RenderLabel supplies the
 * label fragment to both layouts and returns null when there is no label.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Common.InfoFields
{
    public class InfoFieldLine : ComponentBase
    {
        /// <summary>
        /// _label holds the last Label value seen, and _hasLabel records whether that value is
        /// non-empty; only OnParametersSet updates them, and the render methods read them.
        /// </summary>
        private string _label;
        private bool _hasLabel;

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The stacked layout needs a label. With UseStack true but no label, control falls
            // through to the single MudText path, so a value with no label never gets an empty
            // stack cell.
            if (UseStack && _hasLabel)
            {
                builder.OpenComponent<MudStack>(0);
                builder.AddComponentParameter(1, "Row", true);
                // StackSpacing, which defaults to 1, sets the gap between the label cell and the
                // value cell.
                builder.AddComponentParameter(2, "Spacing", StackSpacing);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(stackContent =>
                {
                    if (_hasLabel)
                    {
                        stackContent.OpenComponent<MudText>(4);
                        stackContent.AddComponentParameter(5, "Typo", Typo);
                        stackContent.AddAttribute(6, "ChildContent", (RenderFragment)(labelContent =>
                        {
                            labelContent.AddContent(7, RenderLabel());
                        }));
                        stackContent.CloseComponent();
                    }

                    stackContent.OpenComponent<MudText>(8);
                    stackContent.AddComponentParameter(9, "Typo", Typo);
                    stackContent.AddAttribute(10, "ChildContent", (RenderFragment)(valueContent =>
                    {
                        valueContent.AddContent(11, ChildContent);
                    }));
                    stackContent.CloseComponent();
                }));
                builder.CloseComponent();
                return;
            }

            // In the inline layout the label and value share one MudText with the same Typo. The
            // whitespace markup separates them, and the value is wrapped in a text element.
            builder.OpenComponent<MudText>(12);
            builder.AddComponentParameter(13, "Typo", Typo);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(textContent =>
            {
                // When there is no label, RenderLabel returns null, so only the whitespace and the
                // value are emitted.
                textContent.AddContent(15, RenderLabel());
                textContent.AddMarkupContent(16, "\n        ");
                textContent.OpenElement(17, "text");
                textContent.AddContent(18, ChildContent);
                textContent.CloseElement();
            }));
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            // The comparison skips recomputing _hasLabel when Label is unchanged. Because _label
            // starts as null, a null first Label leaves _hasLabel false. An empty string is stored
            // in _label but still gives false.
            if (_label != Label)
            {
                _label = Label;
                _hasLabel = !String.IsNullOrEmpty(_label);
            }

            base.OnParametersSet();
        }

        [Parameter]
        public string Label { get; set; }
        [Parameter]
        public RenderFragment ChildContent { get; set; }
        [Parameter]
        public Typo Typo { get; set; } = Typo.body1;
        /// <summary>
        /// Read by RenderLabel to choose between a b element and a span.
        /// </summary>
        [Parameter]
        public bool BoldLabel { get; set; } = true;
        [Parameter]
        public int StackSpacing { get; set; } = 1;
        [Parameter]
        public bool UseStack { get; set; } = true;

        /// <summary>
        /// Builds the label fragment: null when _hasLabel is false, otherwise Label inside a b
        /// element when BoldLabel is true, or inside a span when it is false. Both layouts call
        /// this method, so the label looks the same in either.
        /// </summary>
        private RenderFragment RenderLabel()
        {
            if (!_hasLabel)
                return null;

            if (!BoldLabel)
                return (__builder2) =>
                {
                    __builder2.OpenElement(19, "span");
                    __builder2.AddContent(20, Label);
                    __builder2.CloseElement();
                };

            return (__builder2) =>
            {
                __builder2.OpenElement(21, "b");
                __builder2.AddContent(22, Label);
                __builder2.CloseElement();
            };
        }
    }
}
