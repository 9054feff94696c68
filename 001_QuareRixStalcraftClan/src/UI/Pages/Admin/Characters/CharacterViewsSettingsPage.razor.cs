/*
 * Lets an admin edit the character views settings. Loading fetches the stored settings from the
 * provider and keeps them next to a cloned working copy, and saving is allowed only when the two
 * copies differ. Saving sends the working copy to the provider, rebuilds both copies from the
 * returned result and shows a success notification. Before internal navigation a dialog asks
 * whether to leave, and navigation is cancelled if the answer is no.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Characters
{
    [Layout(typeof(Layouts.AdminLayout))]
    [Route("/admin/characters/settings/views")]
    public partial class CharacterViewsSettingsPage : PageBase
    {
        [Inject]
        private IDialogService Dialogs { get; set; }
        [Inject]
        private ISnackbar Notifications { get; set; }
        [Inject]
        private ICharactersSettingsProvider Provider { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Also reports loading while either copy is null, so the page and CanSave treat a missing
        /// copy like a load in progress.
        /// </summary>
        private bool IsLoading => Loading || this._originalSettings == null || this._editSettings == null;
        /// <summary>
        /// Both copies start non-null, so HasPendingChanges can call Equals before the first load
        /// finishes.
        /// </summary>
        private CharacterViewsSettingsInfo _originalSettings = new CharacterViewsSettingsInfo();
        private CharacterViewsSettingsInfo _editSettings = new CharacterViewsSettingsInfo();

        protected override async Task OnParametersSetAsync()
        {
            this.ToggleLoading(true);
            try
            {
                CharacterViewsSettingsInfo settings = await Provider.GetViewsSettingsAsync();
                this.PopulateSettingsAsync(settings);
            }
            finally
            {
                // Runs in finally, so the base logic still runs and the loading flag is still
                // cleared if fetching the settings throws.
                await base.OnParametersSetAsync();
                this.ToggleLoading(false);
            }
        }

        private void PopulateSettingsAsync(CharacterViewsSettingsInfo settings)
        {
            // The working copy is a clone. Editing the same instance as the original would make
            // Equals always true and leave saving disabled.
            this._editSettings = (CharacterViewsSettingsInfo)settings.Clone();
            this._originalSettings = settings;
        }

        private async Task OnSaveClicked()
        {
            this.ToggleLoading(true);
            try
            {
                CharacterViewsSettingsInfo newSettings = await Provider.SaveViewsSettingsAsync(this._editSettings);
                // Rebuilding from the returned settings makes the saved result the new baseline,
                // so HasPendingChanges is false after a successful save.
                this.PopulateSettingsAsync(newSettings);

                this.Notifications.Add("Character Views rules saved", Severity.Success, 
                    options =>
                    {
                        options.CloseAfterNavigation = true;
                        options.ShowCloseIcon = true;
                        options.DuplicatesBehavior = SnackbarDuplicatesBehavior.Allow;
                        options.RequireInteraction = false;
                        // 5000 milliseconds keeps the notification visible for 5 seconds.
                        options.VisibleStateDuration = 5000;
                        options.SnackbarVariant = Variant.Filled;
                    },
                    key: "character-views-settings-saved");
            }
            finally
            {
                this.ToggleLoading(false);
            }
        }

        private bool CanSave() => !this.IsLoading && this.HasPendingChanges();
        private bool HasPendingChanges() => !this._editSettings.Equals(this._originalSettings);
        private async Task OnBeforeInternalNavigation(LocationChangingContext context)
        {
            // The dialog opens on every internal navigation, whether or not there are pending
            // changes.
            bool shouldLeave = await Dialogs.OpenUnsavedChangesDialogAsync();
            if (!shouldLeave)
                context.PreventNavigation();
        }
    }
}
