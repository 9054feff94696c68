using Microsoft.AspNetCore.Components.Rendering;
using QuareRix.StalcraftClan.UI.Components;

namespace QuareRix.StalcraftClan.UI.Layouts
{
	public partial class DefaultLayout
	{
		/// <summary>
		/// Content of BaseLayout's bottom-left FAB outlet: the server clock for small screens, where
		/// the app bar hides its own clock.
		/// </summary>
		private void BuildBottomLeftFabs(RenderTreeBuilder builder)
		{
			builder.OpenComponent<FloatingStalcraftServerTime>(3);
			builder.CloseComponent();
		}
	}
}
