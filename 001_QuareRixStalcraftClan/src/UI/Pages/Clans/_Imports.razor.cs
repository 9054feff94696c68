/*
 * Declares a Blazor component in the Clans pages namespace whose only members are four services
 * the framework fills in through dependency injection: region preferences, response override, CDN
 * URL resolution and typed authorization.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Security;
using MudBlazor;
using System.Web;
using QuareRix.StalcraftClan.Utilities;

using RegionPreferencesProvider = QuareRix.StalcraftClan.Utilities.ClientPreferences.IClientPreferencesProvider<QuareRix.StalcraftClan.Utilities.ClientPreferences.RegionPreferences>;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Clans;

public class _Imports : ComponentBase
{
    /// <summary>
    /// The alias declared above makes this type the client preferences provider specialized for
    /// RegionPreferences.
    /// </summary>
    [Inject] private RegionPreferencesProvider RegionPreferencesProvider { get; set; }
    [Inject] private IResponseOverride ResponseOverride { get; set; }
    [Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
    [Inject] private ITypedAuthorizationService AuthService { get; set; }
}
