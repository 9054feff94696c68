using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;

namespace QuareRix.StalcraftClan.UI.Layouts
{
	/// <summary>
	/// This is the outermost layout. It supplies page meta and the theme, dialog, snackbar and
	/// popover providers to every layout nested in it.
	/// </summary>
	public class EmptyLayout : LayoutComponentBase
	{
		[Inject]
		private UI.Utilities.ICdnUrlResolver CdnUrlResolver { get; set; }
		[Inject]
		private QuareRix.StalcraftClan.Security.ITypedAuthorizationService AuthService { get; set; }

		private MudBlazor.MudTheme _theme;

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<PageMeta>(0);
			builder.CloseComponent();

			builder.OpenComponent<MudThemeProvider>(1);
			builder.AddComponentParameter(2, "Theme", _theme);
			// Dark mode is forced on, so PaletteDark is the palette that takes effect.
			builder.AddComponentParameter(3, "IsDarkMode", true);
			builder.CloseComponent();

			builder.OpenComponent<MudDialogProvider>(4);
			builder.CloseComponent();

			builder.OpenComponent<MudSnackbarProvider>(5);
			builder.CloseComponent();

			builder.OpenComponent<MudPopoverProvider>(6);
			builder.CloseComponent();

			builder.AddContent(7, Body);
		}

		/// <summary>
		/// The theme is built before the first render, so MudThemeProvider never receives a null
		/// theme.
		/// </summary>
		protected override Task OnInitializedAsync()
		{
			InitDefaultTheme();

			return base.OnInitializedAsync();
		}

		private void InitDefaultTheme()
		{
			// This is a local function, so PaletteLight and PaletteDark each get their own instance
			// instead of sharing one object.
			T BuildDefaultPalette<T>() where T : Palette, new() => new T()
			{
				Secondary = Colors.DeepOrange.Accent2,
				SecondaryDarken = Colors.DeepOrange.Accent4,
				SecondaryLighten = Colors.DeepOrange.Lighten2
			};

			_theme = new MudBlazor.MudTheme()
			{
				LayoutProperties = new LayoutProperties()
				{
					DrawerWidthRight = "320px"
				},
				PaletteLight = BuildDefaultPalette<PaletteLight>(),
				PaletteDark = BuildDefaultPalette<PaletteDark>(),
				Typography = new Typography()
				{
					H1 = new H1 { FontSize = "28px", FontWeight = 700 },
					H2 = new H2 { FontSize = "1.8rem", FontWeight = 700 },
					H3 = new H3 { FontSize = "24px", FontWeight = 500, },
					H4 = new H4 { FontSize = "19.2px", FontWeight = 600, }
				}
			};
		}
	}
}
