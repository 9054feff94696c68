/*
 * Renders the not-found page. On initialization it marks the response as not found through
 * IResponseOverride. It then builds a page meta component with a not-found title and SeoIndex set
 * to false, followed by a centred stack holding a heading and an image.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages
{
    public class PageNotFound : ComponentBase
    {
		[Inject]
		private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; } = null!;
		[Inject]
		private IResponseOverride ResponseOverride { get; set; } = null!;
		[Inject]
		private ICdnUrlResolver CdnUrlResolver { get; set; } = null!;
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; } = null!;

		protected override void OnInitialized()
		{
			// This runs in OnInitialized, before the first render, so the not-found flag is set
			// before any markup is produced.
			ResponseOverride.SetNotFound();
			base.OnInitialized();
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The sequence numbers are fixed constants per call site because Blazor's diffing
			// matches frames by them. New elements need new numbers, and existing numbers must not
			// be computed at runtime.
			builder.OpenComponent<PageMeta>(0);
			builder.AddComponentParameter(1, "Title", AppTitleBuilder.StalcraftClanTitle("Page not found", 0, true));
			builder.AddComponentParameter(2, "SeoIndex", false);
			builder.CloseComponent();
			builder.AddMarkupContent(3, "\n\n");
			builder.OpenComponent<MudStack>(4);
			builder.AddComponentParameter(5, "Class", "mt-8");
			builder.AddComponentParameter(6, "Justify", (Justify?)Justify.Center);
			builder.AddComponentParameter(7, "AlignItems", (AlignItems?)AlignItems.Center);
			builder.AddComponentParameter(8, "Spacing", 2);
			// Child content is a RenderFragment lambda, and its sequence numbers continue from 10
			// inside it.
			builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
			{
				content.AddMarkupContent(10, "<h1>Woops, nothing found here!</h1>\n    ");
				// The image is a CdnMudImage with a site-relative source path and the Fluid flag
				// set.
				content.OpenComponent<CdnMudImage>(11);
				content.AddComponentParameter(12, "Alt", "Page not found");
				content.AddComponentParameter(13, "Fluid", true);
				content.AddComponentParameter(14, "Src", "/img/stalcraft-tv.webp");
				content.AddComponentParameter(15, "Class", "mt-8");
				content.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}
}
