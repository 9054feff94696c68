/*
 * Renders an admin page that loads the clan view rate-limit settings, lets the user edit a
 * cooldown and an IP prefix length, and saves them back. On each parameter set it fetches settings
 * from the provider. It keeps the fetched object as the baseline and a clone as the editable copy,
 * and the form fields write only into the copy. Comparing the copy with the baseline decides
 * whether the save button is enabled and whether a navigation lock is rendered. Saving sends the
 * copy to the provider and replaces both objects with the returned result, which clears the
 * pending changes.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Clans
{
    [Layout(typeof(AdminLayout))]
    [Route("/admin/clans/settings/views")]
    public class ClanViewsSettingsPage : PageBase
    {
        [Inject]
        private IDialogService Dialogs { get; set; }

        [Inject]
        private ISnackbar Notifications { get; set; }

        [Inject]
        private IClansSettingsProvider Provider { get; set; }

        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }

        [Inject]
        private Utilities.ICdnUrlResolver CdnUrlResolver { get; set; }

        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// The baseline as last loaded or saved, compared against _editSettings to detect unsaved
        /// edits. Both fields start as fresh instances so the render code and HasPendingChanges
        /// have objects to work with before the first load finishes.
        /// </summary>
        private ClanViewsSettingsInfo _originalSettings = new ClanViewsSettingsInfo();
        private ClanViewsSettingsInfo _editSettings = new ClanViewsSettingsInfo();

        /// <summary>
        /// True while the base class loading flag is set or either settings object is null. It
        /// disables the fields and the save button and shows the progress bar.
        /// </summary>
        private bool IsLoading => Loading || _originalSettings == null || _editSettings == null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 1);
            // Sequence numbers are fixed literals so the renderer can diff frames across renders,
            // and they stay unique within this method.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudText>(3);
                stack.AddComponentParameter(4, "Typo", Typo.h1);
                stack.AddComponentParameter(5, "Class", "mb-2");
                stack.AddAttribute(6, "ChildContent", (RenderFragment)(title => title.AddContent(7, "Clans Settings: Views")));
                stack.CloseComponent();

                stack.OpenComponent<HidingProgressLinear>(8);
                stack.AddComponentParameter(9, "Hide", !IsLoading);
                stack.AddComponentParameter(10, "Indeterminate", true);
                stack.CloseComponent();

                stack.OpenComponent<MudCard>(11);
                stack.AddComponentParameter(12, "Elevation", 1);
                stack.AddComponentParameter(13, "Class", "pa-4");
                stack.AddAttribute(14, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardHeader>(15);
                    card.AddAttribute(16, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudText>(17);
                        header.AddComponentParameter(18, "Typo", Typo.h5);
                        header.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddContent(20, "Rate Limits")));
                        header.CloseComponent();
                    }));
                    card.CloseComponent();

                    card.OpenComponent<MudCardContent>(21);
                    card.AddAttribute(22, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<MudStack>(23);
                        content.AddAttribute(24, "ChildContent", (RenderFragment)(fields =>
                        {
                            fields.OpenComponent<TimeSpanPicker>(25);
                            fields.AddComponentParameter(26, "Value", (TimeSpan?)_editSettings.Cooldown);
                            // The picker works with TimeSpan?, and the value is unwrapped before
                            // it is stored in the edit copy, so the baseline stays untouched until
                            // a save.
                            fields.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<TimeSpan?>(this, e => _editSettings.Cooldown = e.Value));
                            fields.AddComponentParameter(28, "Disabled", IsLoading);
                            fields.AddComponentParameter(29, "Margin", Margin.Dense);
                            fields.AddComponentParameter(30, "Variant", Variant.Filled);
                            fields.AddComponentParameter(31, "Label", "Cooldown");
                            fields.AddComponentParameter(32, "Immediate", true);
                            fields.CloseComponent();

                            fields.OpenComponent<MudNumericField<int>>(33);
                            // The range of 0 to 128 covers both IPv4 prefixes (up to 32) and IPv6
                            // prefixes (up to 128).
                            fields.AddComponentParameter(34, "Max", 128);
                            fields.AddComponentParameter(35, "Min", 0);
                            fields.AddComponentParameter(36, "Label", "IP Prefix Length");
                            fields.AddComponentParameter(37, "Disabled", IsLoading);
                            fields.AddComponentParameter(38, "Margin", Margin.Dense);
                            fields.AddComponentParameter(39, "Variant", Variant.Filled);
                            fields.AddComponentParameter(40, "Value", _editSettings.PrefixLength);
                            fields.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _editSettings.PrefixLength = value));
                            fields.CloseComponent();
                        }));
                        content.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            builder.CloseComponent();

            // Save FAB
            builder.OpenComponent<FabContainer>(42);
            builder.AddComponentParameter(43, "Position", FabContainer.FabPosition.BottomRight);
            builder.AddAttribute(44, "ChildContent", (RenderFragment)(fab =>
            {
                fab.OpenComponent<MudFab>(45);
                fab.AddComponentParameter(46, "Color", Color.Success);
                fab.AddComponentParameter(47, "Size", Size.Medium);
                fab.AddComponentParameter(48, "StartIcon", Icons.Material.Filled.Save);
                fab.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSaveClicked));
                fab.AddComponentParameter(50, "Class", "d-flex");
                // The button is enabled only when nothing is loading and the edit copy differs
                // from the baseline.
                fab.AddComponentParameter(51, "Disabled", !CanSave());
                fab.CloseComponent();
            }));
            builder.CloseComponent();

            // The lock is in the tree only while edits are pending, so navigation is unrestricted
            // once the settings are saved or unchanged. ConfirmExternalNavigation makes the
            // browser prompt before the user leaves the app.
            if (HasPendingChanges())
            {
                builder.OpenComponent<NavigationLock>(52);
                builder.AddComponentParameter(53, "ConfirmExternalNavigation", true);
                builder.AddComponentParameter(54, "OnBeforeInternalNavigation", EventCallback.Factory.Create<LocationChangingContext>(this, OnBeforeInternalNavigation));
                builder.CloseComponent();
            }
        }

        private async Task OnSaveClicked()
        {
            // Loading is set first so the fields and the save button are disabled during the
            // request, and finally clears it even when saving throws.
            ToggleLoading(true);
            try
            {
                // The settings the provider returns, not the local edit copy, become the new
                // baseline, so HasPendingChanges turns false on the next render.
                ClanViewsSettingsInfo newSettings = await Provider.SaveViewsSettingsAsync(_editSettings);
                PopulateSettingsAsync(newSettings);
                // Duplicates are allowed so every save shows its own snackbar. Each one closes
                // after 5000 ms or on navigation.
                Notifications.Add("Clan Views rules saved", Severity.Success, options =>
                {
                    options.CloseAfterNavigation = true;
                    options.ShowCloseIcon = true;
                    options.DuplicatesBehavior = SnackbarDuplicatesBehavior.Allow;
                    options.RequireInteraction = false;
                    options.VisibleStateDuration = 5000;
                    options.SnackbarVariant = Variant.Filled;
                }, "clan-views-settings-saved");
            }
            finally
            {
                ToggleLoading(false);
            }
        }

        /// <summary>
        /// This runs on every parameter set, so it reloads the settings and throws away any unsaved
        /// edits.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            base.ToggleLoading(true);
            try
            {
                ClanViewsSettingsInfo settings = await this.Provider.GetViewsSettingsAsync();
                PopulateSettingsAsync(settings);
            }
            finally
            {
                // The base handler runs in finally, so it still runs when loading fails. The
                // exception then propagates after loading is cleared.
                await base.OnParametersSetAsync();
                base.ToggleLoading(false);
            }
        }

        private void PopulateSettingsAsync(ClanViewsSettingsInfo settings)
        {
            // The edit copy is a clone so field edits do not change the baseline. Without it, both
            // fields would hold the same instance and no change would ever show as pending.
            _editSettings = (ClanViewsSettingsInfo)settings.Clone();
            _originalSettings = settings;
        }

        private async Task OnBeforeInternalNavigation(LocationChangingContext context)
        {
            // Shows the unsaved-changes dialog. Navigation is cancelled only when the user does
            // not confirm.
            bool isConfirmed = await Dialogs.OpenUnsavedChangesDialogAsync();
            if (!isConfirmed)
            {
                context.PreventNavigation();
            }
        }

        private bool CanSave()
        {
            return !IsLoading && HasPendingChanges();
        }

        private bool HasPendingChanges()
        {
            // Changes are pending when the edit copy is not Equal to the baseline. For example,
            // changing PrefixLength from 64 to 48 makes this true until the settings are saved or
            // reloaded.
            return !_editSettings.Equals(_originalSettings);
        }
    }
}
