/*
 * Lets an admin enter a fake request (IP address, User-Agent, path and query) and see which
 * request-matching rules would match it. Clicking Run or pressing Enter validates the inputs and
 * builds a MockRequest. StartAsync then wraps that request in an HttpRequestContext and tests each
 * rule's Matches against it. Matching rule IDs collect in a shared list, and every change to that
 * list, whether a run, a clear or a single removal, is reported to the parent through
 * MatchesUpdated. IsRunning blocks overlapping runs and, together with Disabled, locks the
 * controls.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.Net.Http.Headers;
using MudBlazor;
using System.Net;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.RequestMatching;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Security.RequestMatching
{
    public partial class MockRequestRun : ComponentBase
    {
        /// <summary>
        /// UI-triggered runs read their rules from here; StartAsync itself can be called with any
        /// settings.
        /// </summary>
        [Parameter, EditorRequired]
        public RequestMatchingSettingsInfo Settings { get; init; }
        [Parameter]
        public bool Disabled { get; init; }
        [Parameter]
        public EventCallback<IEnumerable<Guid>> MatchesUpdated { get; init; }

        [Inject]
        public ILogger<MockRequestRun> Log { get; set; }
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        private string _ipAddress = "203.0.113.123";
        private string _userAgent;
        private string _path = "/";
        private string _query;
        /// <summary>
        /// Holds the TemporaryID of each matched rule and is emptied at the start of every run, so
        /// results from different runs never mix.
        /// </summary>
        private List<Guid> _matchedRules = new List<Guid>();

        private MudTextField<string> _pathField;
        private MudTextField<string> _queryField;
        private MudTextField<string> _ipField;

        public bool IsRunning { get; private set; }
        public IEnumerable<Guid> MatchedRules => _matchedRules;
        private bool DisableControls => Disabled || IsRunning;


        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Validating once after the first render shows messages for the initial values
                // without waiting for input; the field references are only assigned once rendering
                // has happened.
                await _pathField.Validate(); await _queryField.Validate(); await _ipField.Validate();
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        public async Task StartAsync(RequestMatchingSettingsInfo settings, MockRequest request)
        {
            // A call made while a run is in progress is dropped, not queued.
            if (IsRunning)
                return;

            IsRunning = true;
            await UnsetAllMatchesAsync();
            Log.LogDebug("Starting Mock run against {Count} rules with request IP = {Address}, Path = {Path}, User-Agent = {UserAgent}",
                settings.Rules.Count(), request.Address, request.Path, request.UserAgent);
            // Only the User-Agent header, path, query and remote IP are set, so rules see a
            // request carrying just these values.
            HttpRequestContext context = new HttpRequestContext()
            {
                Request = new()
                {
                    Headers = new Dictionary<string, Microsoft.Extensions.Primitives.StringValues>()
                    {
                        [HeaderNames.UserAgent] = request.UserAgent
                    },
                    Path = request.Path,
                    QueryString = request.Query
                },
                Connection = new() { RemoteIpAddress = request.Address }
            };
            foreach (RequestMatchRuleInfo rule in settings.Rules)
            {
                // The cast calls Matches through the interface. For example, with three rules
                // where the first and third match, the list ends with those two IDs and the log
                // reports 2.
                if (((IRequestMatchable)rule).Matches(context))
                {
                    Log.LogTrace("Rule {ID} matched", rule.TemporaryID);
                    _matchedRules.Add(rule.TemporaryID);
                }
            }
            IsRunning = false;

            Log.LogDebug("Mock run finished. {Count} rules matched", _matchedRules.Count);
            // MatchedRules exposes the list itself rather than a snapshot.
            await MatchesUpdated.InvokeAsync(MatchedRules);
        }

        public Task UnsetMatchAsync(Guid ruleID)
        {
            // Removing an ID that isn't present changes nothing, but the parent is still notified.
            _matchedRules.Remove(ruleID);
            return MatchesUpdated.InvokeAsync(MatchedRules);
        }

        public Task UnsetAllMatchesAsync()
        {
            _matchedRules.Clear();
            return MatchesUpdated.InvokeAsync(MatchedRules);
        }

        private Task OnRunClickedAsync()
        {
            if (DisableControls)
                return Task.CompletedTask;
            // The run is refused silently when any validator returns a message; that message is
            // shown by the bound field.
            if (!IsValid())
                return Task.CompletedTask;
            MockRequest request = new MockRequest(_ipAddress, _userAgent, _path, _query);
            return StartAsync(Settings, request);
        }

        private Task OnClearClickedAsync()
        {
            if (DisableControls)
                return Task.CompletedTask;
            return UnsetAllMatchesAsync();
        }

        private Task OnEnterPressedAsync(KeyboardEventArgs e)
        {
            // Any other key is ignored.
            if (!e.IsEnter())
                return Task.CompletedTask;
            return OnRunClickedAsync();
        }

        /// <summary>
        /// Each validator returns null for valid input, and all three must pass.
        /// </summary>
        private bool IsValid() => IpAddressValidation(_ipAddress) is null && PathValidation(_path) is null && QueryValidation(_query) is null;

        #region Validation
        private string IpAddressValidation(string value)
        {
            if (String.IsNullOrEmpty(_ipAddress))
                return "IPv4 or IPv6 address required";
            if (!IPAddress.TryParse(value, out _))
                return "Not a valid IPv4/IPv6 address.";
            return null;
        }

        private string PathValidation(string value)
        {
            if (String.IsNullOrEmpty(_path))
                return "A valid path required";
            // For example, "/admin" passes and "admin" fails.
            if (!_path.StartsWith('/'))
                return "Path must start with '/'.";
            return null;
        }

        private string QueryValidation(string value)
        {
            // The query is optional: a null or empty value passes, and a non-empty one must start
            // with '?', so "?a=1" passes while "a=1" fails.
            if (String.IsNullOrEmpty(_query))
                return null;
            if (!_query.StartsWith('?'))
                return "Query string must start with '?'.";
            return null;
        }
        #endregion
    }
}
