/*
 * Component class that only declares four private injected services (region preferences, response
 * override, CDN URL resolver and typed authorization) and renders nothing of its own.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages
{
	public class _Imports : ComponentBase
	{
		[Inject]
		private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; } = null!;
		[Inject]
		private IResponseOverride ResponseOverride { get; set; } = null!;
		[Inject]
		private ICdnUrlResolver CdnUrlResolver { get; set; } = null!;
		[Inject]
		private ITypedAuthorizationService AuthService { get; set; } = null!;
    }
}
