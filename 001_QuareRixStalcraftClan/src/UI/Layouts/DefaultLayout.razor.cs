/*
 * Sits inside BaseLayout and fills two of its sections: the bottom-left floating buttons, built by
 * BuildBottomLeftFabs, and the scripts outlet, which gets the cookie consent popup and the
 * analytics script. The page body is then rendered directly. The section content appears in
 * BaseLayout's outlets, not at this position.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Sections;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Layouts
{
	[Layout(typeof(BaseLayout))]
	public partial class DefaultLayout : LayoutComponentBase
	{
		[Inject]
		private IRenderLocation RenderLocation { get; set; }
		[Inject]
		private IDialogService Dialogs { get; set; }
		[Inject]
		private ICdnUrlResolver CdnUrlResolver { get; set; }
		[Inject]
		private ITypedAuthorizationService AuthService { get; set; }

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The SectionId values must be BaseLayout's own SectionIDs instances, since outlets
			// match them by reference.
			builder.OpenComponent<SectionContent>(0);
			builder.AddComponentParameter(1, "SectionId", BaseLayout.SectionIDs.FABs.BottomLeft);
			builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildBottomLeftFabs);
			builder.CloseComponent();

			builder.OpenComponent<SectionContent>(13);
			builder.AddComponentParameter(14, "SectionId", BaseLayout.SectionIDs.Scripts);
			builder.AddAttribute(15, "ChildContent", (RenderFragment)(scripts =>
			{
				scripts.OpenComponent<CookieConsentPopup>(16);
				scripts.CloseComponent();
				scripts.OpenComponent<GoogleAnalyticsScript>(18);
				scripts.CloseComponent();
			}));
			builder.CloseComponent();

			builder.AddContent(20, Body);
		}
	}
}
