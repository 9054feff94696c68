using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.UI.Models;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Components.Tables.StalcraftClan;
using QuareRix.StalcraftClan.UI.Components.Tables;
using QuareRix.StalcraftClan.UI.Filtering;
using QuareRix.StalcraftClan.UI.Extensions;
using QuareRix.StalcraftClan.StalcraftApi;
using QuareRix.StalcraftClan.DataModels.StalcraftClan;
using QuareRix.StalcraftClan.ClansService.Integration;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.ClanManagement.Errors;
using MudBlazor;
using System.Web;
using QuareRix.StalcraftClan.ClansService;
using QuareRix.StalcraftClan.ClansService.Errors;
using QuareRix.StalcraftClan.DataModels;
using QuareRix.StalcraftClan.UI.Dialogs;
using QuareRix.StalcraftClan.Utilities;
using static QuareRix.StalcraftClan.UI.Pages.StatsPage;
using QuareRix.StalcraftClan.ClanManagement;
using QuareRix.StalcraftClan.ClanManagement.Extensions;
using QuareRix.StalcraftClan.Filtering;
using QuareRix.StalcraftClan.UI.Pages.Statistics.Components;
using QuareRix.StalcraftClan.DataModels.StalcraftWiki;

using RolesPreferencesProvider = QuareRix.StalcraftClan.Utilities.ClientPreferences.IClientPreferencesProvider<QuareRix.StalcraftClan.UI.Models.RolePreferences>;
using RegionPreferencesProvider = QuareRix.StalcraftClan.Utilities.ClientPreferences.IClientPreferencesProvider<QuareRix.StalcraftClan.Utilities.ClientPreferences.RegionPreferences>;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Clans;

/// <summary>
/// Base for the clan pages under this namespace. Every derived page gets these four services
/// through property injection, so a page can use them without declaring its own inject directives.
/// </summary>
public class _Imports : ComponentBase
{
    /// <summary>
    /// Resolved through the alias above, which binds the generic preferences provider to
    /// RegionPreferences. The role-preferences alias is a separate service type and is not injected
    /// here.
    /// </summary>
    [Inject] private RegionPreferencesProvider RegionPreferencesProvider { get; set; }
    [Inject] private IResponseOverride ResponseOverride { get; set; }
    [Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
    /// <summary>
    /// These members are private, so derived pages cannot reach them by name.
    /// </summary>
    [Inject] private ITypedAuthorizationService AuthService { get; set; }
}
