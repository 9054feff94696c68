/*
 * Builds the site's shell around every page: a MudLayout holding the app bar, the navigation menu,
 * a menu section outlet, the page body above a footer, and a bottom-left floating-button
 * container, followed by a scripts outlet outside the layout. The app bar and menu share one open
 * flag through two-way callbacks. Nested layouts and pages fill the outlets by rendering
 * SectionContent with the matching SectionIDs object, as DefaultLayout does.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Sections;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components;
using QuareRix.StalcraftClan.UI.Components.Menu;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Layouts
{
	[Layout(typeof(EmptyLayout))]
	public class BaseLayout : LayoutComponentBase
	{
		/// <summary>
		/// Outlets match section keys by object identity, so a SectionContent must pass these exact
		/// instances; any other new object would match nothing.
		/// </summary>
		public static class SectionIDs
		{
			public static readonly object Menus = new object();
			public static readonly object Scripts = new object();

			public static class FABs
			{
				public static readonly object BottomLeft = new object();
			}
		}

		[Inject]
		private IDialogService Dialogs { get; set; }
		[Inject]
		private ICdnUrlResolver CdnUrlResolver { get; set; }
		[Inject]
		private ITypedAuthorizationService AuthService { get; set; }

		/// <summary>
		/// Both the app bar and the menu write this flag. Each callback is created with this
		/// component as receiver, so a change re-renders the layout and both children get the new
		/// value.
		/// </summary>
		private bool _menuOpen = false;

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Sequence numbers are hard-coded and must stay unique and fixed per call site so the
			// renderer can diff the tree.
			builder.OpenComponent<MudLayout>(0);
			builder.AddAttribute(1, "ChildContent", (RenderFragment)(layout =>
			{
				layout.OpenComponent<MainAppBar>(2);
				layout.AddComponentParameter(3, "MenuOpen", _menuOpen);
				layout.AddComponentParameter(4, "MenuOpenChanged", EventCallback.Factory.Create<bool>(this, value => _menuOpen = value));
				layout.CloseComponent();

				layout.OpenComponent<MainAppMenu>(5);
				layout.AddComponentParameter(6, "Open", _menuOpen);
				layout.AddComponentParameter(7, "OpenChanged", EventCallback.Factory.Create<bool>(this, value => _menuOpen = value));
				layout.CloseComponent();

				layout.OpenComponent<SectionOutlet>(8);
				layout.AddComponentParameter(9, "SectionId", SectionIDs.Menus);
				layout.CloseComponent();

				layout.OpenComponent<MudMainContent>(10);
				layout.AddAttribute(11, "ChildContent", (RenderFragment)(content =>
				{
					content.OpenComponent<MudContainer>(12);
					content.AddComponentParameter(13, "Class", "mt-4 page");
					content.AddAttribute(14, "ChildContent", (RenderFragment)(page => page.AddContent(15, Body)));
					content.CloseComponent();

					content.OpenComponent<MudContainer>(16);
					content.AddAttribute(17, "ChildContent", (RenderFragment)(footer =>
					{
						footer.OpenComponent<Footer>(18);
						footer.CloseComponent();
					}));
					content.CloseComponent();
				}));
				layout.CloseComponent();

				layout.OpenComponent<FabContainer>(19);
				layout.AddComponentParameter(20, "Position", FabContainer.FabPosition.BottomLeft);
				layout.AddAttribute(21, "ChildContent", (RenderFragment)(fabs =>
				{
					fabs.OpenComponent<SectionOutlet>(22);
					fabs.AddComponentParameter(23, "SectionId", SectionIDs.FABs.BottomLeft);
					fabs.CloseComponent();
				}));
				layout.CloseComponent();
			}));
			builder.CloseComponent();

			// Rendered after and outside MudLayout; DefaultLayout fills it with its cookie consent
			// popup and analytics script.
			builder.OpenComponent<SectionOutlet>(24);
			builder.AddComponentParameter(25, "SectionId", SectionIDs.Scripts);
			builder.CloseComponent();
		}
	}
}
