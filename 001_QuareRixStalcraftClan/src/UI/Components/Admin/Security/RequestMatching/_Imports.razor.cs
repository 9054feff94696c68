/*
 * Component class with no rendering of its own that declares four private injected services: user
 * context, render location, CDN URL resolver and typed authorization service.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Security.RequestMatching
{
    public class _Imports : ComponentBase
    {
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }
    }
}
