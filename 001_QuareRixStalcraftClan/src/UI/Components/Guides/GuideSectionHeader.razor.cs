/*
 * Renders a guide section title as an h3, or as an h4 when IsSubsection is set. ID becomes the
 * element id, so the heading can be the target of a URL fragment. When ID is not blank, a
 * FragmentLink to that id is placed before the text: "#" for sections and "||" for subsections.
 * Apart from the tag, the title class and the link text, both branches produce the same markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Guides
{
    public class GuideSectionHeader : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // IsSubsection chooses the heading level and the class name; everything else in the
            // two branches mirrors each other.
            if (!IsSubsection)
            {
                __builder.OpenElement(0, "h3");
                __builder.AddAttribute(1, "id", ID);
                __builder.AddAttribute(2, "class", "guide-section-title mr-2 ml-0 mt-6 mb-3");
                __builder.AddAttribute(3, "b-esq5mq9uq6");
                // HasPermalink uses IsNullOrWhiteSpace, so an ID of " " still sets id=" " on the
                // heading but renders no link.
                if (HasPermalink)
                {
                    // The link points at the heading's own id, letting readers copy a URL that
                    // scrolls back to this section.
                    __builder.OpenComponent<FragmentLink>(4);
                    __builder.AddComponentParameter(5, "FragmentID",
                        global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ID));
                    __builder.AddComponentParameter(6, "Class", "guide-permalink");
                    __builder.AddAttribute(7, "ChildContent", (RenderFragment)((__builder2) =>
                    {
                        __builder2.AddContent(8, "#");
                    }));
                    __builder.CloseComponent();
                }
                __builder.AddContent(9, Text);
                __builder.CloseElement();
            }
            else
            {
                // The subsection branch uses its own sequence numbers, 10–19, so the renderer
                // treats the two branches as different structures; reusing numbers across branches
                // would make diffing patch one heading into the other.
                __builder.OpenElement(10, "h4");
                __builder.AddAttribute(11, "id", ID);
                __builder.AddAttribute(12, "class", "guide-subsection-title mr-2 ml-0 mt-6 mb-3");
                __builder.AddAttribute(13, "b-esq5mq9uq6");
                if (HasPermalink)
                {
                    __builder.OpenComponent<FragmentLink>(14);
                    __builder.AddComponentParameter(15, "FragmentID",
                        global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ID));
                    __builder.AddComponentParameter(16, "Class", "guide-permalink");
                    __builder.AddAttribute(17, "ChildContent", (RenderFragment)((__builder2) =>
                    {
                        // Subsections use "||" instead of "#" as the link text, which keeps the
                        // two heading levels visually distinct.
                        __builder2.AddContent(18, "||");
                    }));
                    __builder.CloseComponent();
                }
                __builder.AddContent(19, Text);
                __builder.CloseElement();
            }
        }

        [Parameter, EditorRequired]
        public string Text { get; set; }
        [Parameter]
        public string ID { get; set; }
        [Parameter]
        public bool IsSubsection { get; set; }

        /// <summary>
        /// A permalink needs a non-blank ID, because FragmentLink targets that same id.
        /// </summary>
        private bool HasPermalink => !string.IsNullOrWhiteSpace(ID);

        [Inject]
        private NavigationManager Navigation { get; set; }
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
