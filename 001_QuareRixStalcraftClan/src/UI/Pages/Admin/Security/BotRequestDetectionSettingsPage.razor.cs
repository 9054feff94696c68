/*
 * Renders an admin page for editing bot-detection request-matching rules. It loads the rules from
 * the provider, keeps that result as a baseline, and edits a clone of it. Each rule gets an editor
 * box, and the user can add or remove rules. A mock-request runner reports which rule IDs matched,
 * and those rules are highlighted. Saving sends the edited copy to the provider, and the returned
 * settings replace both copies. While the two copies differ, a navigation lock asks the user to
 * confirm before leaving the page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.UI.Components.Admin.Security.RequestMatching;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.RequestMatching;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Rendering;
using QuareRix.StalcraftClan.UI.Components;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using Microsoft.AspNetCore.Components.Web;
using System;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Security
{
    [Layout(typeof(AdminLayout))]
    [Route("/admin/security/bot-detection")]
    public class BotRequestDetectionSettingsPage : PageBase
    {
        [Inject]
        private IDialogService Dialogs { get; set; }
        [Inject]
        private ISnackbar Notifications { get; set; }
        [Inject]
        private IBotRequestDetectionRuleProvider Provider { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Baseline from the provider. It is compared with _editSettings to decide whether there
        /// are pending changes.
        /// </summary>
        private RequestMatchingSettingsInfo _originalSettings;
        /// <summary>
        /// Working copy that all edits change. It starts as a clone of _originalSettings.
        /// </summary>
        private RequestMatchingSettingsInfo _editSettings;

        /// <summary>
        /// TemporaryIDs of the rules reported by the mock run. It starts empty, so no rule is
        /// highlighted before the first run.
        /// </summary>
        private IEnumerable<Guid> _matchedRules = Enumerable.Empty<Guid>();
        /// <summary>
        /// Set by the reference capture during rendering, so it is null until the runner has
        /// rendered.
        /// </summary>
        private MockRequestRun? _mockRun;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Spacing", 1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)this.BuildSettingsContent);
            builder.CloseComponent();

            builder.OpenComponent<FabContainer>(3);
            builder.AddAttribute(4, "Position", FabContainer.FabPosition.BottomRight);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)this.BuildSaveButton);
            builder.CloseComponent();
        }

        private void BuildSettingsContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Typo", Typo.h1);
            builder.AddAttribute(2, "Class", "mb-2");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Bot Detection")));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(4);
            builder.AddAttribute(5, "Typo", Typo.body1);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0,
                "Bot Detection rules allow access to website, but mark the caller as a bot. This prevents certain features from triggering, such as counting views.")));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(7);
            builder.AddAttribute(8, "Typo", Typo.body2);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(0,
                "Each rule represents logical AND set of requirements. For example, if both IP Address and User Agent are specified, the rule will only be matched if the request came from that address AND used that user agent. Separate rules collectively represent logical OR set - if any of the rule matches, the request will be flagged.")));
            builder.CloseComponent();

            builder.OpenComponent<HidingProgressLinear>(10);
            builder.AddAttribute(11, "Hide", !this.IsLoading);
            builder.AddAttribute(12, "Indeterminate", true);
            builder.CloseComponent();

            // Until settings load, this stops rendering here. That skips the rule list, the runner
            // and the HasPendingChanges call, which would dereference a null _editSettings.
            if (this._editSettings?.Rules == null)
                return;

            foreach (RequestMatchRuleInfo rule in this._editSettings.Rules)
            {
                builder.OpenComponent<RequestMatchRuleBox>(13);
                builder.AddAttribute(14, "Rule", rule);
                // Any edit clears that rule's match in the runner, so a stale highlight disappears
                // until the next run.
                builder.AddAttribute(15, "Changed", EventCallback.Factory.Create<RequestMatchRuleInfo>(this, this.OnRuleUpdatedAsync));
                builder.AddAttribute(16, "Disabled", this.DisableControls);
                builder.AddAttribute(17, "RemovePressed", EventCallback.Factory.Create<RequestMatchRuleInfo>(this, this.OnRemoveRuleClickedAsync));
                builder.AddAttribute(18, "HighlightMatch", this._matchedRules.Contains(rule.TemporaryID));
                // Keying by TemporaryID keeps each editor box bound to its rule. Without the key,
                // removing a middle rule could shift component state onto its neighbour.
                builder.SetKey(rule.TemporaryID);
                builder.CloseComponent();
            }

            builder.OpenComponent<MudButton>(19);
            builder.AddAttribute(20, "Color", Color.Surface);
            builder.AddAttribute(21, "Variant", Variant.Filled);
            builder.AddAttribute(22, "Disabled", this.IsLoading);
            builder.AddAttribute(23, "StartIcon", Icons.Material.Filled.Add);
            builder.AddAttribute(24, "FullWidth", false);
            builder.AddAttribute(25, "Class", "w-100");
            builder.AddAttribute(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, this.OnAddRuleClicked));
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(text => text.AddContent(0, "New Rule")));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(28);
            builder.AddAttribute(29, "DividerType", DividerType.Middle);
            builder.AddAttribute(30, "Class", "w-100 my-3");
            builder.CloseComponent();

            builder.OpenComponent<MockRequestRun>(31);
            builder.AddAttribute(32, "Disabled", this.IsLoading);
            builder.AddAttribute(33, "MatchesUpdated", EventCallback.Factory.Create<IEnumerable<Guid>>(this, this.OnMockRunMatchesUpdated));
            builder.AddAttribute(34, "Settings", this._editSettings);
            builder.AddComponentReferenceCapture(35, component => this._mockRun = (MockRequestRun)component);
            builder.CloseComponent();

            // The lock exists only while edits are unsaved. ConfirmExternalNavigation also asks
            // the browser to confirm before the user leaves the app.
            if (this.HasPendingChanges())
            {
                builder.OpenComponent<NavigationLock>(36);
                builder.AddAttribute(37, "ConfirmExternalNavigation", true);
                builder.AddAttribute(38, "OnBeforeInternalNavigation", EventCallback.Factory.Create<LocationChangingContext>(this, this.OnBeforeInternalNavigation));
                builder.CloseComponent();
            }
        }

        private void BuildSaveButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudFab>(0);
            builder.AddAttribute(1, "Color", Color.Success);
            builder.AddAttribute(2, "Size", Size.Medium);
            builder.AddAttribute(3, "StartIcon", Icons.Material.Filled.Save);
            builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, this.OnSaveClicked));
            builder.AddAttribute(5, "Class", "d-flex");
            builder.AddAttribute(6, "Disabled", !this.CanSave());
            builder.CloseComponent();
        }

        /// <summary>
        /// Each time parameters are set, this refetches the rules and replaces both copies, which
        /// discards any unsaved edits.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            this.ToggleLoading(true);
            try
            {
                var settings = await this.Provider.GetBotDetectionRulesAsync();
                this.PopulateSettingsAsync(settings);
            }
            finally
            {
                // This sits in finally, so base processing still runs and loading is cleared even
                // if the fetch throws.
                await base.OnParametersSetAsync();
                this.ToggleLoading(false);
            }
        }

        /// <summary>
        /// True while the base loading flag is set or either copy is still missing.
        /// </summary>
        private bool IsLoading => this.Loading || this._originalSettings is null || this._editSettings is null;

        /// <summary>
        /// A null runner counts as running, so the rule boxes stay disabled until the runner
        /// reference has been captured.
        /// </summary>
        private bool DisableControls => IsLoading || (this._mockRun?.IsRunning ?? true);

        /// <summary>
        /// The clone becomes the editable copy. The provider's instance stays untouched as the
        /// comparison baseline.
        /// </summary>
        private void PopulateSettingsAsync(RequestMatchingSettingsInfo settings)
        {
            this._editSettings = (RequestMatchingSettingsInfo)settings.Clone();
            this._originalSettings = settings;
        }

        /// <summary>
        /// The null-conditional call yields no task when the runner has not been captured yet.
        /// </summary>
        private Task OnRuleUpdatedAsync(RequestMatchRuleInfo rule)
            => this._mockRun?.UnsetMatchAsync(rule.TemporaryID);

        private void OnAddRuleClicked()
        {
            // New rules start enabled. CanSave stays false until the rule's IsValid is true.
            RequestMatchRuleInfo rule = new RequestMatchRuleInfo()
            {
                IsEnabled = true
            };
            this._editSettings.Rules.Add(rule);
            // The clear is started but not awaited, so the click handler returns immediately.
            _ = OnRuleUpdatedAsync(rule);
        }

        private Task OnRemoveRuleClickedAsync(RequestMatchRuleInfo rule)
        {
            // The rule is found by TemporaryID, not by reference. If no rule has that ID,
            // FindIndex returns -1 and RemoveAt throws ArgumentOutOfRangeException.
            int index = this._editSettings.Rules.FindIndex(r => r.TemporaryID == rule.TemporaryID);
            this._editSettings.Rules.RemoveAt(index);
            return this._mockRun?.UnsetMatchAsync(rule.TemporaryID);
        }

        private void OnMockRunMatchesUpdated(IEnumerable<Guid> matchedRules)
        {
            this._matchedRules = matchedRules;
            // The re-render goes through the component's dispatcher, so the highlight updates to
            // the new IDs.
            this.InvokeAsync(() => this.StateHasChanged());
        }

        private async Task OnSaveClicked()
        {
            this.ToggleLoading(true);
            try
            {
                // The returned settings replace both copies, so HasPendingChanges becomes false
                // after a successful save. If the save throws, the edits are kept and only loading
                // is cleared.
                RequestMatchingSettingsInfo user = await this.Provider.SaveBotDetectionRulesAsync(_editSettings);
                PopulateSettingsAsync(user);
                // The snackbar stays for 5000 ms, closes on navigation and allows duplicates, so
                // repeated saves each show a notice.
                this.Notifications.Add("Bot request detection rules saved", Severity.Success, options => { options.CloseAfterNavigation = true; options.ShowCloseIcon = true; options.DuplicatesBehavior = SnackbarDuplicatesBehavior.Allow; options.RequireInteraction = false; options.VisibleStateDuration = 5000; options.SnackbarVariant = Variant.Filled; }, "bot-request-detection-settings-saved");
            }
            finally
            {
                this.ToggleLoading(false);
            }        
        }

        /// <summary>
        /// IsLoading is checked first, so _editSettings is never dereferenced while it is null.
        /// </summary>
        private bool CanSave()
            => !this.IsLoading && this.HasPendingChanges() && this._editSettings.Rules.TrueForAll(r => r.IsValid);

        /// <summary>
        /// The result depends on how the settings type implements Equals. Callers only reach this
        /// line once _editSettings is set.
        /// </summary>
        private bool HasPendingChanges() => !this._editSettings.Equals(this._originalSettings);

        private async Task OnBeforeInternalNavigation(LocationChangingContext context)
        {
            // A false dialog result cancels the in-app navigation. A true result lets it continue.
            var dialogResult = await Dialogs.OpenUnsavedChangesDialogAsync();
            if (!dialogResult)
                context.PreventNavigation();
        }
    }
}
