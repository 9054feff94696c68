/*
 * Declares four injected services as private properties on the partial _Imports component. Blazor
 * fills them when the component is created, and no code here reads them.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans;

public partial class _Imports : ComponentBase
{
    [Inject] private QuareRix.StalcraftClan.Security.IUserContext UserContext { get; set; }
    [Inject] private IRenderLocation RenderLocation { get; set; }
    [Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
    [Inject] private QuareRix.StalcraftClan.Security.ITypedAuthorizationService AuthService { get; set; }
}
