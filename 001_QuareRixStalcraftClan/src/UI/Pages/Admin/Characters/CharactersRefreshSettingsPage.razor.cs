/*
 * Shows and edits the admin settings that control how the server refreshes stored characters in
 * batches, and predicts how long a full pass over all characters would take with those settings.
 * On load, the page fetches the saved settings and keeps an untouched copy next to an editable
 * clone. It then fetches the character summary, which seeds the character count used by the
 * predictions. Field callbacks write straight into the editable clone. Each render compares the
 * clone with the saved copy to decide whether the save button is active and whether leaving the
 * page needs confirmation. Saving replaces both copies with what the provider returns.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Characters
{
    [Route("/admin/characters/settings/refresh")]
    [Layout(typeof(AdminLayout))]
    public class CharactersRefreshSettingsPage : PageBase
    {
        [Inject]
        private IDialogService Dialogs { get; set; }
        [Inject]
        private ISnackbar Notifications { get; set; }

        [Inject]
        private ICharacterProvider CharactersProvider { get; set; }
        [Inject]
        private ICharactersSettingsProvider SettingsProvider { get; set; }

        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Last settings loaded from or returned by the provider; it is the baseline for change
        /// detection. It starts as an empty instance so the first render, before loading finishes,
        /// has an object to read.
        /// </summary>
        private CharactersRefreshSettingsInfo _originalSettings = new CharactersRefreshSettingsInfo();
        /// <summary>
        /// Working copy bound to the form fields. Once loading finishes it is a clone of
        /// _originalSettings, so edits here leave the baseline unchanged.
        /// </summary>
        private CharactersRefreshSettingsInfo _editSettings = new CharactersRefreshSettingsInfo();
        /// <summary>
        /// Stays null until the first summary load. While it is null, the predictions card is not
        /// rendered.
        /// </summary>
        private CharactersSummary _summary = null;
        /// <summary>
        /// Character count that feeds the predictions. It is seeded from the summary but the user
        /// can overwrite it in the predictions card to try other numbers.
        /// </summary>
        private int _characterCount = 0;
        /// <summary>
        /// When true, the predictions show the unrounded FullRefreshTime instead of the
        /// limit-adjusted figure. It is toggled by the link in the warning text.
        /// </summary>
        private bool _showRawTime;

        /// <summary>
        /// Characters divided by throughput in characters per second. Example: 1000 characters,
        /// batch 50 and rate 60 s give 50/60 ≈ 0.833 per second, so 1000 / 0.833 = 1200 s, which is
        /// 20 minutes.
        /// </summary>
        private TimeSpan FullRefreshTime => TimeSpan.FromSeconds(_characterCount / (_editSettings.BatchSize / _editSettings.RefreshRate.TotalSeconds));
        /// <summary>
        /// True when every character fits in a single iteration, so the wait between iterations
        /// dominates. Example: 30 characters, batch 50 and rate 60 s give 36 s, which is less than
        /// 60 s.
        /// </summary>
        private bool IsLimitedByRefreshRate => FullRefreshTime < _editSettings.RefreshRate;
        /// <summary>
        /// True when a full pass would finish before the cooldown expires, so characters would be
        /// skipped until the cooldown passes and the cycle cannot be shorter than the cooldown.
        /// </summary>
        private bool IsLimitedByRefreshCooldown => FullRefreshTime < _editSettings.MinTimeSinceLastRefresh;
        // start disabled, don't enable unless data is loaded from server
        private bool IsLoading => Loading || _originalSettings == null || _editSettings == null;
        /// <summary>
        /// Everything except the enable switch is locked while refreshing is off. The switch uses
        /// only IsLoading so refreshing can be turned back on.
        /// </summary>
        private bool DisableFields => IsLoading || !_editSettings.IsEnabled;

        #region rendering
        /// <summary>
        /// Places the page body and the floating save button in separate containers, and adds a
        /// navigation lock only while there are unsaved edits.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 1);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildContent);
            builder.CloseComponent();

            builder.OpenComponent<FabContainer>(3);
            builder.AddComponentParameter(4, "Position", FabContainer.FabPosition.BottomRight);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(fab =>
            {
                fab.OpenComponent<MudFab>(0);
                fab.AddComponentParameter(1, "Color", Color.Success);
                fab.AddComponentParameter(2, "Size", Size.Medium);
                fab.AddComponentParameter(3, "StartIcon", Icons.Material.Filled.Save);
                fab.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSaveClicked));
                fab.AddComponentParameter(5, "Class", "d-flex");
                // CanSave is evaluated on every render, so the button turns on and off as field
                // edits change the pending-changes state.
                fab.AddComponentParameter(6, "Disabled", !CanSave());
                fab.CloseComponent();
            }));
            builder.CloseComponent();

            // The lock is only in the tree while edits differ from the baseline. After a save
            // repopulates both copies, it disappears on the next render and navigation is no
            // longer intercepted.
            if (HasPendingChanges())
            {
                builder.OpenComponent<NavigationLock>(6);
                // External navigation (closing the tab, typing a URL) uses the browser's own
                // confirmation prompt. Internal navigation goes through the custom dialog handler.
                builder.AddComponentParameter(7, "ConfirmExternalNavigation", true);
                builder.AddComponentParameter(8, "OnBeforeInternalNavigation", EventCallback.Factory.Create<LocationChangingContext>(this, OnBeforeInternalNavigation));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Builds the heading, the description, and a progress bar shown only while IsLoading is
        /// true. It also builds the settings card and, once a summary exists, the predictions card.
        /// </summary>
        private void BuildContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h1);
            builder.AddComponentParameter(2, "Class", "mb-2");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Characters Settings: Refresh")));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(4);
            builder.AddComponentParameter(5, "Typo", Typo.body1);
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Periodically the server will contact DB and Stalcraft API and update stored information about characters, as well as track their histories. This happens in batches due to Stalcraft API's rate limits.")));
            builder.CloseComponent();

            builder.OpenComponent<HidingProgressLinear>(7);
            builder.AddComponentParameter(8, "Hide", !IsLoading);
            builder.AddComponentParameter(9, "Indeterminate", true);
            builder.CloseComponent();

            builder.OpenComponent<MudCard>(10);
            builder.AddComponentParameter(11, "Elevation", 1);
            builder.AddComponentParameter(12, "Class", "pa-4");
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(card => BuildCard(card, "General Settings", BuildGeneralSettings)));
            builder.CloseComponent();

            if (_summary != null)
            {
                builder.OpenComponent<MudCard>(14);
                builder.AddComponentParameter(15, "Elevation", 1);
                builder.AddComponentParameter(16, "Class", "pa-4");
                builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(card => BuildCard(card, "Calculated Predictions", BuildPredictions)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Shared card layout: a header holding the given title, then a content section that
        /// renders the supplied fragment. Sequence numbers here are local to each builder, so every
        /// card can reuse them.
        /// </summary>
        private static void BuildCard(RenderTreeBuilder builder, string title, RenderFragment content)
        {
            builder.OpenComponent<MudCardHeader>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudText>(0);
                header.AddComponentParameter(1, "Typo", Typo.h5);
                header.AddComponentParameter(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, title)));
                header.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudCardContent>(2);
            builder.AddComponentParameter(3, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each field's ValueChanged callback writes directly into _editSettings. The callbacks are
        /// created with this page as receiver, so the page re-renders afterwards and the
        /// predictions and save state reflect the new value.
        /// </summary>
        private void BuildGeneralSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<MudSwitch<bool>>(0);
                fields.AddComponentParameter(1, "Color", Color.Success);
                fields.AddComponentParameter(2, "Disabled", IsLoading);
                fields.AddComponentParameter(3, "Label", "Enable Refreshing");
                fields.AddComponentParameter(4, "Value", _editSettings.IsEnabled);
                fields.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _editSettings.IsEnabled = value));
                fields.CloseComponent();

                fields.OpenComponent<MudCheckBox<bool>>(6);
                fields.AddComponentParameter(7, "Color", Color.Primary);
                fields.AddComponentParameter(8, "Disabled", DisableFields);
                fields.AddComponentParameter(9, "Label", "Refresh Deleted Characters");
                fields.AddComponentParameter(10, "Dense", false);
                fields.AddComponentParameter(11, "Value", _editSettings.IncludeDeleted);
                // The flag is written before OnIncludeDeletedChanged runs, because that method
                // reads the new flag to work out which count the old flag used.
                fields.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<bool>(this, value =>
                {
                    _editSettings.IncludeDeleted = value;
                    OnIncludeDeletedChanged();
                }));
                fields.CloseComponent();

                fields.OpenComponent<TimeSpanPicker>(13);
                fields.AddComponentParameter(14, "Value", (TimeSpan?)_editSettings.RefreshRate);
                // The picker is typed as nullable, but the setting is a non-null TimeSpan, so the
                // value is unwrapped on assignment.
                fields.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<TimeSpan?>(this, v => _editSettings.RefreshRate = v.Value));
                fields.AddComponentParameter(16, "Immediate", true);
                fields.AddComponentParameter(17, "FullWidth", true);
                fields.AddComponentParameter(18, "Disabled", DisableFields);
                fields.AddComponentParameter(19, "Margin", Margin.Dense);
                fields.AddComponentParameter(20, "Label", "Refresh Rate");
                fields.AddComponentParameter(21, "Variant", Variant.Filled);
                fields.AddComponentParameter(22, "HelperText", "Determines the delay between each refresh iteration.");
                fields.CloseComponent();

                fields.OpenComponent<TimeSpanPicker>(23);
                fields.AddComponentParameter(24, "Value", (TimeSpan?)_editSettings.MinTimeSinceLastRefresh);
                fields.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<TimeSpan?>(this, v => _editSettings.MinTimeSinceLastRefresh = v.Value));
                fields.AddComponentParameter(26, "Immediate", true);
                fields.AddComponentParameter(27, "FullWidth", true);
                fields.AddComponentParameter(28, "Disabled", DisableFields);
                fields.AddComponentParameter(29, "Margin", Margin.Dense);
                fields.AddComponentParameter(30, "Label", "Refresh Cooldown");
                fields.AddComponentParameter(31, "Variant", Variant.Filled);
                fields.AddComponentParameter(32, "HelperText", "Characters that were refreshed more recently than this value will be skipped by the refresh.");
                fields.CloseComponent();

                fields.OpenComponent<MudNumericField<int>>(33);
                // Min 0 keeps negative batch sizes out of the field. A batch of 0 is still
                // accepted, and BuildRefreshAllTime then shows "disabled".
                fields.AddComponentParameter(34, "Min", 0);
                fields.AddComponentParameter(35, "Immediate", true);
                fields.AddComponentParameter(36, "FullWidth", true);
                fields.AddComponentParameter(37, "Disabled", DisableFields);
                fields.AddComponentParameter(38, "Margin", Margin.Dense);
                fields.AddComponentParameter(39, "Label", "Batch Size");
                fields.AddComponentParameter(40, "Variant", Variant.Filled);
                fields.AddComponentParameter(41, "HelperText", "Determines how many characters will be refreshed at once each iteration.");
                fields.AddComponentParameter(42, "Value", _editSettings.BatchSize);
                fields.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _editSettings.BatchSize = value));
                fields.CloseComponent();

                fields.OpenComponent<MudNumericField<int>>(44);
                fields.AddComponentParameter(45, "Min", 0);
                fields.AddComponentParameter(46, "Immediate", true);
                fields.AddComponentParameter(47, "FullWidth", true);
                fields.AddComponentParameter(48, "Disabled", DisableFields);
                fields.AddComponentParameter(49, "Margin", Margin.Dense);
                fields.AddComponentParameter(50, "Label", "Min Available Rate-Limit Tokens");
                fields.AddComponentParameter(51, "Variant", Variant.Filled);
                fields.AddComponentParameter(52, "HelperText", "Refresh iteration will be skipped if the amount of remaining tokens for Stalcraft API rate-limit is less than this value.");
                fields.AddComponentParameter(53, "Value", _editSettings.MinAvailableTokens);
                fields.AddComponentParameter(54, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _editSettings.MinAvailableTokens = value));
                fields.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the editable character count with a reload adornment, then two label/value rows
        /// for the current rate and the full-cycle time.
        /// </summary>
        private void BuildPredictions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 1);
            builder.AddComponentParameter(2, "Justify", (Justify?)Justify.FlexStart);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudNumericField<int>>(0);
                content.AddComponentParameter(1, "Immediate", true);
                content.AddComponentParameter(2, "Adornment", Adornment.End);
                content.AddComponentParameter(3, "AdornmentColor", Color.Error);
                content.AddComponentParameter(4, "AdornmentIcon", Icons.Material.Filled.Refresh);
                content.AddComponentParameter(5, "Clearable", false);
                content.AddComponentParameter(6, "Variant", Variant.Text);
                content.AddComponentParameter(7, "Label", "Characters");
                content.AddComponentParameter(8, "Margin", Margin.None);
                content.AddComponentParameter(9, "Min", 0);
                // Clicking the adornment refetches the summary, which also replaces any hand-typed
                // count with the stored count for the current IncludeDeleted setting.
                content.AddComponentParameter(10, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadSummaryAsync));
                content.AddComponentParameter(11, "FullWidth", false);
                content.AddComponentParameter(12, "Class", "flex-shrink-1");
                content.AddComponentParameter(13, "Disabled", IsLoading);
                content.AddComponentParameter(14, "Value", _characterCount);
                // Editing the count changes only the local prediction input. Nothing here is saved
                // with the settings.
                content.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _characterCount = value));
                content.CloseComponent();

                content.OpenComponent<MudStack>(16);
                content.AddComponentParameter(17, "Row", true);
                content.AddComponentParameter(18, "Spacing", 2);
                content.AddComponentParameter(19, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<MudText>(0);
                    row.AddComponentParameter(1, "Typo", Typo.body1);
                    row.AddComponentParameter(2, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, "<b>Current rate</b>:")));
                    row.CloseComponent();

                    row.OpenComponent<MudStack>(3);
                    row.AddComponentParameter(4, "Row", false);
                    row.AddComponentParameter(5, "Spacing", 0);
                    row.AddComponentParameter(6, "ChildContent", (RenderFragment)BuildCurrentRate);
                    row.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<MudStack>(20);
                content.AddComponentParameter(21, "Row", true);
                content.AddComponentParameter(22, "Spacing", 2);
                content.AddComponentParameter(23, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<MudText>(0);
                    row.AddComponentParameter(1, "Typo", Typo.body1);
                    row.AddComponentParameter(2, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, "<b>Refresh all time</b>: ")));
                    row.CloseComponent();

                    row.OpenComponent<MudStack>(3);
                    row.AddComponentParameter(4, "Row", false);
                    row.AddComponentParameter(5, "Spacing", 0);
                    row.AddComponentParameter(6, "ChildContent", (RenderFragment)BuildRefreshAllTime);
                    row.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows throughput as batch size divided by the refresh interval in minutes and in hours,
        /// with up to two decimals. Example: batch 50 and rate 60 s give 50/min and 3000/hr. When
        /// refreshing is disabled, fixed zeros are shown.
        /// </summary>
        private void BuildCurrentRate(RenderTreeBuilder builder)
        {
            if (_editSettings.IsEnabled)
            {
                builder.OpenComponent<MudText>(0);
                builder.AddComponentParameter(1, "Typo", Typo.body1);
                builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(0, (_editSettings.BatchSize / _editSettings.RefreshRate.TotalMinutes).ToString("0.##"));
                    text.AddContent(1, "/min");
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudText>(3);
                builder.AddComponentParameter(4, "Typo", Typo.body1);
                builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(0, (_editSettings.BatchSize / _editSettings.RefreshRate.TotalHours).ToString("0.##"));
                    text.AddContent(1, "/hr");
                }));
                builder.CloseComponent();
            }
            else
            {
                // The disabled branch uses sequence numbers distinct from the enabled branch, so
                // the diff treats the two branches as different content.
                builder.OpenComponent<MudText>(6);
                builder.AddComponentParameter(7, "Typo", Typo.body1);
                builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(text => text.AddContent(0, "0/min")));
                builder.CloseComponent();

                builder.OpenComponent<MudText>(9);
                builder.AddComponentParameter(10, "Typo", Typo.body1);
                builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(text => text.AddContent(0, "0/hr")));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Shows the cycle time chosen by GetDisplayRefreshTime. When a limit applies, it adds a
        /// warning that says which limit and a link that switches between the adjusted and raw
        /// figures.
        /// </summary>
        private void BuildRefreshAllTime(RenderTreeBuilder builder)
        {
            // The cycle time is only meaningful while refreshing is enabled with a positive batch
            // size and refresh rate. Otherwise the text "disabled" is shown instead.
            if (_editSettings.IsEnabled && _editSettings.BatchSize > 0 && _editSettings.RefreshRate > TimeSpan.Zero)
            {
                builder.OpenComponent<MudText>(0);
                builder.AddComponentParameter(1, "Typo", Typo.body1);
                builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(text =>
                {
                    text.OpenComponent<InlineTimePeriod>(0);
                    text.AddComponentParameter(1, "DisablePadding", true);
                    text.AddComponentParameter(2, "DisableHighlight", true);
                    text.AddComponentParameter(3, "DisableUnderline", true);
                    text.AddComponentParameter(4, "EnableTooltip", false);
                    text.AddComponentParameter(5, "Period", GetDisplayRefreshTime());
                    text.AddComponentParameter(6, "Format", TimePeriodFormat.HighPrecision);
                    text.CloseComponent();

                    if (IsLimitedByRefreshCooldown || IsLimitedByRefreshRate)
                    {
                        text.OpenComponent<MudText>(7);
                        text.AddComponentParameter(8, "Typo", Typo.body2);
                        text.AddComponentParameter(9, "Color", Color.Warning);
                        text.AddComponentParameter(10, "ChildContent", (RenderFragment)(warning =>
                        {
                            warning.AddContent(0, "Limited by refresh ");
                            // When both limits apply, the cooldown is reported, matching the
                            // precedence in GetDisplayRefreshTime.
                            warning.AddContent(1, IsLimitedByRefreshCooldown ? "cooldown" : "rate");
                            warning.AddContent(2, ". ");
                            warning.OpenComponent<MudLink>(3);
                            warning.AddComponentParameter(4, "Typo", Typo.inherit);
                            // Flipping _showRawTime changes what GetDisplayRefreshTime returns on
                            // the next render. The link text reads "Hide" or "Show" to match.
                            warning.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => _showRawTime = !_showRawTime));
                            warning.AddComponentParameter(6, "ChildContent", (RenderFragment)(link =>
                            {
                                link.AddContent(0, _showRawTime ? "Hide" : "Show");
                                link.AddContent(1, " raw time");
                            }));
                            warning.CloseComponent();
                        }));
                        text.CloseComponent();
                    }
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MudText>(3);
                builder.AddComponentParameter(4, "Typo", Typo.body1);
                builder.AddComponentParameter(5, "Color", Color.Error);
                builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, "disabled")));
                builder.CloseComponent();
            }
        }
        #endregion

        #region initialization
        /// <summary>
        /// Settings are loaded and cloned before the summary, because LoadSummaryAsync reads
        /// _editSettings.IncludeDeleted to pick the character count.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            ToggleLoading(true);
            try
            {
                CharactersRefreshSettingsInfo settings = await SettingsProvider.GetRefreshSettingsAsync();
                PopulateSettingsAsync(settings);

                await LoadSummaryAsync();
            }
            finally
            {
                // The base handler and the loading reset sit in finally, so the page leaves the
                // loading state even if a provider call throws.
                await base.OnParametersSetAsync();
                ToggleLoading(false);
            }
        }

        /// <summary>
        /// The edit copy is a clone so form edits do not change the baseline. Without the clone,
        /// both fields would point to one object and HasPendingChanges could not see edits.
        /// </summary>
        private void PopulateSettingsAsync(CharactersRefreshSettingsInfo settings)
        {
            _editSettings = (CharactersRefreshSettingsInfo)settings.Clone();
            _originalSettings = settings;
        }

        /// <summary>
        /// Replaces the summary and resets the character count to the total count when deleted
        /// characters are included, otherwise to the active count. Any value the user typed is
        /// overwritten.
        /// </summary>
        private async Task LoadSummaryAsync()
        {
            _summary = await CharactersProvider.GetSummaryAsync();

            _characterCount = _editSettings.IncludeDeleted
                ? _summary.StoredTotalCharactersCount
                : _summary.StoredActiveCharactersCount;
        }

        /// <summary>
        /// Runs after IncludeDeleted has flipped. The first count picked is the one matching the
        /// previous flag value. Only if the field still holds that value is it switched to the
        /// count for the new flag, so a value typed by the user is kept.
        /// </summary>
        private void OnIncludeDeletedChanged()
        {
            // Example: total 1200, active 1000, and IncludeDeleted turns on. The count for the
            // previous flag is the active 1000. If the field shows 1000 it becomes 1200; if the
            // user typed 800 it stays 800.
            int numerator = !_editSettings.IncludeDeleted
                ? _summary.StoredTotalCharactersCount
                : _summary.StoredActiveCharactersCount;

            if (numerator == _characterCount)   // if value was not explicitly changed by user
                _characterCount = _editSettings.IncludeDeleted
                    ? _summary.StoredTotalCharactersCount
                    : _summary.StoredActiveCharactersCount;
        }
        #endregion

        #region handlers
        /// <summary>
        /// Saves the working copy and then repopulates both copies from the provider's return
        /// value. The baseline then matches what was stored, which clears pending changes and
        /// removes the navigation lock.
        /// </summary>
        private async Task OnSaveClicked()
        {
            ToggleLoading(true);
            try
            {
                CharactersRefreshSettingsInfo settings = await SettingsProvider.SaveRefreshSettingsAsync(_editSettings);
                PopulateSettingsAsync(settings);

                // The snackbar closes after navigation or after 5000 ms and allows duplicates; the
                // final argument is the key passed to the snackbar service.
                Notifications.Add("Character Refresh rules saved", Severity.Success,
                    (options) => { options.CloseAfterNavigation = true; options.ShowCloseIcon = true; options.DuplicatesBehavior = SnackbarDuplicatesBehavior.Allow; options.RequireInteraction = false; options.VisibleStateDuration = 5000; options.SnackbarVariant = Variant.Filled; },
                    "character-refresh-settings-saved");
            }
            finally
            {
                ToggleLoading(false);
            }
        }

        /// <summary>
        /// Saving needs both finished loading and a real difference from the baseline.
        /// </summary>
        private bool CanSave()
            => !IsLoading && HasPendingChanges();
        #endregion

        #region unsaved changes
        /// <summary>
        /// While refreshing is disabled, the other fields are ignored. A disabled edit counts as a
        /// change only when the saved settings were enabled. Otherwise the comparison uses the
        /// settings type's Equals.
        /// </summary>
        private bool HasPendingChanges()
        {
            if (!_editSettings.IsEnabled)
                return _originalSettings.IsEnabled;
            return !_editSettings.Equals(_originalSettings);
        }

        /// <summary>
        /// Asks the user through the unsaved-changes dialog and cancels the pending navigation
        /// unless the user confirms leaving.
        /// </summary>
        private async Task OnBeforeInternalNavigation(LocationChangingContext context)
        {
            bool leave = await Dialogs.OpenUnsavedChangesDialogAsync();
            if (!leave)
                context.PreventNavigation();
        }
        #endregion

        /// <summary>
        /// The order sets which limit wins. The raw figure overrides everything. Hitting the
        /// cooldown means the cycle lasts as long as the cooldown, rounded up to whole iterations.
        /// Otherwise hitting the rate limit means one iteration covers everyone. A cycle that no
        /// limit governs is also rounded up to whole iterations.
        /// </summary>
        private TimeSpan GetDisplayRefreshTime()
        {
            if (_showRawTime)
                return FullRefreshTime;
            // Example: 1000 characters, batch 50 and rate 60 s give a full pass of 1200 s. With a
            // cooldown of 1830 s, the cooldown applies and rounds up to 31 iterations of 60 s,
            // which is 1860 s.
            if (IsLimitedByRefreshCooldown)
                return RoundToRefreshRate(_editSettings.MinTimeSinceLastRefresh);
            if (IsLimitedByRefreshRate)
                return _editSettings.RefreshRate;
            return RoundToRefreshRate(FullRefreshTime);
        }

        /// <summary>
        /// Rounds a duration up to a whole number of refresh intervals, since a cycle can only end
        /// at the end of an iteration. Both values are first truncated to whole seconds.
        /// </summary>
        public TimeSpan RoundToRefreshRate(TimeSpan value)
        {
            int wholeSeconds = (int)value.TotalSeconds;
            int divideSeconds = (int)_editSettings.RefreshRate.TotalSeconds;
            // Example: value 1230 s and rate 60 s give 20 full intervals with 30 s left over. The
            // remainder raises the count to 21, so the result is 1260 s.
            int divideCount = wholeSeconds / divideSeconds;
            if (wholeSeconds % divideSeconds != 0)
                divideCount++;
            return TimeSpan.FromSeconds(divideCount * divideSeconds);
        }
    }
}
