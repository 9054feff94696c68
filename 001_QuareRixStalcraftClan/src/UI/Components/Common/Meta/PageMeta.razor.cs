using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace QuareRix.StalcraftClan.UI.Components.Common.Meta
{
    /// <summary>
    /// Sets the document title and the head tags of a page: description, robots, canonical link and
    /// any structured data passed as ChildContent. EmptyLayout renders one with no parameters as
    /// the site default; a page's own instance renders later and so wins.
    /// </summary>
    public class PageMeta : ComponentBase
    {
        /// <summary>Page title; null falls back to <see cref="AppTitleBuilder.Default"/>.</summary>
        [Parameter]
        public string Title { get; set; }
        [Parameter]
        public string Description { get; set; }
        /// <summary>False asks search engines not to index the page.</summary>
        [Parameter]
        public bool SeoIndex { get; set; } = true;
        /// <summary>Canonical address to use instead of the current one.</summary>
        [Parameter]
        public string OverrideCanonical { get; set; }
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            string title = Title ?? AppTitleBuilder.Default;

            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content => content.AddContent(2, title)));
            builder.CloseComponent();

            builder.OpenComponent<HeadContent>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(head =>
            {
                head.OpenElement(5, "meta");
                head.AddAttribute(6, "property", "og:title");
                head.AddAttribute(7, "content", title);
                head.CloseElement();

                if (!string.IsNullOrWhiteSpace(Description))
                {
                    head.OpenElement(8, "meta");
                    head.AddAttribute(9, "name", "description");
                    head.AddAttribute(10, "content", Description);
                    head.CloseElement();

                    head.OpenElement(11, "meta");
                    head.AddAttribute(12, "property", "og:description");
                    head.AddAttribute(13, "content", Description);
                    head.CloseElement();
                }

                if (!SeoIndex)
                {
                    head.OpenElement(14, "meta");
                    head.AddAttribute(15, "name", "robots");
                    head.AddAttribute(16, "content", "noindex");
                    head.CloseElement();
                }

                head.OpenComponent<CanonicalURL>(17);
                head.AddComponentParameter(18, "Override", OverrideCanonical);
                head.CloseComponent();

                head.AddContent(19, ChildContent);
            }));
            builder.CloseComponent();
        }
    }
}
