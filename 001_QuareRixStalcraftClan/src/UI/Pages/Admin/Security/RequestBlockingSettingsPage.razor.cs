/*
 * Shows an admin page for editing request blocking rules and saving them. Each time parameters are
 * set, it loads the rules from the provider, keeps that copy as the original and edits a clone.
 * Rule boxes, the add and remove buttons and the mock request runner all work on the clone. The
 * save button and the navigation lock compare the clone with the original to find unsaved changes.
 * Saving sends the clone to the provider and resets both copies from the result, so the page
 * returns to a no-changes state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.RequestMatching;
using QuareRix.StalcraftClan.UI.Components;
using QuareRix.StalcraftClan.UI.Components.Admin.Security.RequestMatching;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Security
{
    [Route("/admin/security/request-blocking")]
    [Layout(typeof(AdminLayout))]
    public class RequestBlockingSettingsPage : PageBase
    {
        [Inject]
        private IDialogService Dialogs { get; set; }
        [Inject]
        private ISnackbar Notifications { get; set; }

        [Inject]
        private IRequestBlockRuleProvider Provider { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// The original holds what the provider last returned and the edit copy holds the user's
        /// changes. Both stay null until the first load completes, and IsLoading reports true until
        /// then.
        /// </summary>
        private RequestMatchingSettingsInfo _originalSettings = null, _editSettings = null;
        /// <summary>
        /// Set by the component reference capture in BuildPageContent, so it is null before the
        /// first render of the mock run component.
        /// </summary>
        private MockRequestRun _mockRun;
        /// <summary>
        /// TemporaryIDs of the rules that matched the last mock request, used only to highlight
        /// rule boxes.
        /// </summary>
        private IEnumerable<Guid> _matchedRules = Enumerable.Empty<Guid>();

        private bool IsLoading => Loading || _originalSettings is null || _editSettings is null;
        /// <summary>
        /// A null mock run counts as running, so rule boxes stay disabled until the mock run
        /// component has been rendered and captured and is idle.
        /// </summary>
        private bool DisableControls => IsLoading || (_mockRun?.IsRunning ?? true);

        /// <summary>
        /// The page stack and the floating save button are siblings at the top level. The save
        /// button sits in its own fragment so it renders apart from the scrolling content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 1);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildPageContent);
            builder.CloseComponent();

            builder.OpenComponent<FabContainer>(3);
            builder.AddComponentParameter(4, "Position", FabContainer.FabPosition.BottomRight);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)BuildSaveButton);
            builder.CloseComponent();
        }

        private void BuildPageContent(RenderTreeBuilder builder)
        {
            AddText(builder, 0, Typo.h1, "Request Blocking", "mb-2");
            AddText(builder, 1, Typo.body1, "Request Blocking rules prevent accessing the website in its entirety, certain parts, by certain callers, or any mixture of these.");
            AddText(builder, 2, Typo.body1, "When any rule is matched during the request, the server will immediately drop the connection. The caller will not receive any response.");
            AddText(builder, 3, Typo.body2, "Each rule represents logical AND set of requirements. For example, if both IP Address and User Agent are specified, the rule will only be matched if the request came from that address AND used that user agent. Separate rules collectively represent logical OR set - if any of the rule matches, the request will be blocked.");

            builder.OpenComponent<HidingProgressLinear>(4);
            builder.AddComponentParameter(5, "Hide", !IsLoading);
            builder.AddComponentParameter(6, "Indeterminate", true);
            builder.CloseComponent();

            // The rule list, the buttons and the mock runner are built only after settings load.
            // This early return also keeps HasPendingChanges below from reading a null edit copy.
            if (_editSettings?.Rules == null)
                return;

            // Every box uses the same sequence numbers 10 to 15. SetKey with TemporaryID lets the
            // diff match boxes to rules by identity, so removing a middle rule does not shift
            // state onto its neighbours.
            foreach (RequestMatchRuleInfo rule in _editSettings.Rules)
            {
                builder.OpenComponent<RequestMatchRuleBox>(10);
                builder.AddComponentParameter(11, "Rule", rule);
                builder.AddComponentParameter(12, "Changed", EventCallback.Factory.Create<RequestMatchRuleInfo>(this, OnRuleUpdatedAsync));
                builder.AddComponentParameter(13, "Disabled", DisableControls);
                builder.AddComponentParameter(14, "RemovePressed", EventCallback.Factory.Create<RequestMatchRuleInfo>(this, OnRemoveRuleClickedAsync));
                // A Contains call over an IEnumerable runs once per rule on each render. This is
                // linear in the match count.
                builder.AddComponentParameter(15, "HighlightMatch", _matchedRules.Contains(rule.TemporaryID));
                builder.SetKey(rule.TemporaryID);
                builder.CloseComponent();
            }

            builder.OpenComponent<MudButton>(20);
            builder.AddComponentParameter(21, "Color", Color.Surface);
            builder.AddComponentParameter(22, "Variant", Variant.Filled);
            builder.AddComponentParameter(23, "Disabled", IsLoading);
            builder.AddComponentParameter(24, "StartIcon", Icons.Material.Filled.Add);
            builder.AddComponentParameter(25, "FullWidth", false);
            builder.AddComponentParameter(26, "Class", "w-100");
            builder.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAddRuleClicked));
            builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(content => content.AddContent(0, "New Rule")));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(30);
            builder.AddComponentParameter(31, "DividerType", DividerType.Middle);
            builder.AddComponentParameter(32, "Class", "w-100 my-3");
            builder.CloseComponent();

            builder.OpenComponent<MockRequestRun>(40);
            builder.AddComponentParameter(41, "Disabled", IsLoading);
            builder.AddComponentParameter(42, "MatchesUpdated", EventCallback.Factory.Create<IEnumerable<Guid>>(this, OnMockRunMatchesUpdated));
            builder.AddComponentParameter(43, "Settings", _editSettings);
            builder.AddComponentReferenceCapture(44, value => _mockRun = (MockRequestRun)value);
            builder.CloseComponent();

            // The lock exists only while edits differ from the original. After a save or a reload
            // makes them equal again, navigation is free without prompting.
            if (HasPendingChanges())
            {
                builder.OpenComponent<NavigationLock>(50);
                builder.AddComponentParameter(51, "ConfirmExternalNavigation", true);
                builder.AddComponentParameter(52, "OnBeforeInternalNavigation", EventCallback.Factory.Create<LocationChangingContext>(this, OnBeforeInternalNavigation));
                builder.CloseComponent();
            }
        }

        private void BuildSaveButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudFab>(0);
            builder.AddComponentParameter(1, "Color", Color.Success);
            builder.AddComponentParameter(2, "Size", Size.Medium);
            builder.AddComponentParameter(3, "StartIcon", Icons.Material.Filled.Save);
            builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSaveClicked));
            builder.AddComponentParameter(5, "Class", "d-flex");
            // CanSave checks IsLoading first, so its short-circuit keeps HasPendingChanges from
            // touching null settings before the first load.
            builder.AddComponentParameter(6, "Disabled", !CanSave());
            builder.CloseComponent();
        }

        /// <summary>
        /// Wrapping each text in its own region gives the inner sequence numbers 0 to 3 a separate
        /// scope. Several AddText calls can then reuse them without clashing with the caller's
        /// numbering.
        /// </summary>
        private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string text, string cssClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", typo);
            if (cssClass != null)
                builder.AddComponentParameter(2, "Class", cssClass);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Loading is switched on before the fetch and switched off in finally, so a failed fetch
        /// does not leave the page stuck loading. The base call also runs in that case.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            ToggleLoading(true);
            try
            {
                RequestMatchingSettingsInfo settings = await Provider.GetBlockingRulesAsync();
                PopulateSettingsAsync(settings);
            }
            finally
            {
                await base.OnParametersSetAsync();
                ToggleLoading(false);
            }
        }

        /// <summary>
        /// The clone is what the user edits, while the untouched instance is kept as the reference
        /// for HasPendingChanges. For example, after a load both are equal, and adding one rule to
        /// the clone makes them differ.
        /// </summary>
        private void PopulateSettingsAsync(RequestMatchingSettingsInfo settings)
        {
            _editSettings = (RequestMatchingSettingsInfo)settings.Clone();
            _originalSettings = settings;
        }

        /// <summary>
        /// Clears any stale highlight for a changed rule in the mock runner, because an earlier
        /// match no longer reflects the rule's current content.
        /// </summary>
        private Task OnRuleUpdatedAsync(RequestMatchRuleInfo rule)
        {
            return _mockRun?.UnsetMatchAsync(rule.TemporaryID);
        }

        private void OnAddRuleClicked()
        {
            // New rules start enabled with default fields, so CanSave stays false until the rule's
            // own IsValid is true.
            RequestMatchRuleInfo newRule = new RequestMatchRuleInfo() { IsEnabled = true };
            _editSettings.Rules.Add(newRule);
            OnRuleUpdatedAsync(newRule);
        }

        private Task OnRemoveRuleClickedAsync(RequestMatchRuleInfo rule)
        {
            // The rule is found by TemporaryID rather than by reference, and it is removed from
            // the edit copy only. The original is unchanged until a save.
            int ruleIndex = _editSettings.Rules.FindIndex(r => r.TemporaryID == rule.TemporaryID);
            _editSettings.Rules.RemoveAt(ruleIndex);
            return _mockRun?.UnsetMatchAsync(rule.TemporaryID);
        }

        private void OnMockRunMatchesUpdated(IEnumerable<Guid> matchedRules)
        {
            _matchedRules = matchedRules;
            // The mock runner raises this callback itself, so the re-render is queued through
            // InvokeAsync on the renderer's dispatcher and not awaited.
            _ = InvokeAsync(() => StateHasChanged());
        }

        private async Task OnSaveClicked()
        {
            ToggleLoading(true);
            try
            {
                // The provider's returned settings, not the edit copy, become the new baseline.
                // Any changes the provider makes on save are then reflected and compared against.
                RequestMatchingSettingsInfo newSettings = await Provider.SaveBlockingRulesAsync(_editSettings);
                PopulateSettingsAsync(newSettings);
                Notifications.Add("Request blocking rules saved", Severity.Success, options =>
                {
                    options.CloseAfterNavigation = true;
                    options.ShowCloseIcon = true;
                    // Duplicates are allowed, and the key is passed as the last argument, so
                    // repeated saves each show a notice that closes after 5000 milliseconds.
                    options.DuplicatesBehavior = SnackbarDuplicatesBehavior.Allow;
                    options.RequireInteraction = false;
                    options.VisibleStateDuration = 5000;
                    options.SnackbarVariant = Variant.Filled;
                }, "request-blocking-settings-saved");
            }
            finally
            {
                ToggleLoading(false);
            }
        }

        private bool CanSave()
        {
            // Saving needs three things: loading has finished, at least one difference exists and
            // every rule in the edit copy reports IsValid. An empty rule list counts as all valid.
            return !IsLoading && HasPendingChanges() && _editSettings.Rules.TrueForAll(r => r.IsValid);
        }

        private bool HasPendingChanges()
        {
            // Any Equals result other than true counts as unsaved, and this drives both the save
            // button and the navigation lock.
            return !_editSettings.Equals(_originalSettings);
        }

        /// <summary>
        /// Navigation continues only when the unsaved-changes dialog returns true. Any other answer
        /// cancels the location change.
        /// </summary>
        private async Task OnBeforeInternalNavigation(LocationChangingContext context)
        {
            if (!await Dialogs.OpenUnsavedChangesDialogAsync())
                context.PreventNavigation();
        }
    }
}
