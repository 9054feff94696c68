/*
 * Builds an admin page that compares the character stat definitions stored by the provider with
 * those reported by the Stalcraft API, and lets an admin export the merged set as JSON. When
 * parameters are set, the page loads both lists. It splits the stored stats into unchanged ones
 * and ones whose API counterpart differs, and turns API stats with unknown IDs into new
 * definitions with computed order values. BuildRenderTree shows the three resulting lists as
 * expansion panels, while ToggleLoading drives a progress bar between the loading steps.
 * Generating merges those same instances by ID into indented JSON, which the Copy button then
 * writes to the clipboard.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.UI.Components.Admin.Characters;
using QuareRix.StalcraftClan.UI.Layouts;
using MudBlazor;
using Newtonsoft.Json.Linq;
using QuareRix.StalcraftClan.UI.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Characters
{
    /// <summary>
    /// Reached only through this admin route and rendered inside the admin layout.
    /// </summary>
    [Route("/admin/characters/stat-definitions")]
    [Layout(typeof(AdminLayout))]
    public class CharacterStatDefinitionsPage : PageBase
    {
        [Inject]
        private ISnackbar Notifications { get; set; }
        [Inject]
        private IClipboard Clipboard { get; set; }
        [Inject]
        private ICharacterStatDefinitionProvider Provider { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Stored definitions minus those that appear in the modified list, so that no ID sits in
        /// both panels.
        /// </summary>
        private IEnumerable<CharacterStatDefinition> _existingStatDefinitions;
        /// <summary>
        /// Stored definitions rebuilt from changed API data, keeping their stored order and winning
        /// condition.
        /// </summary>
        private IEnumerable<CharacterStatDefinition> _updatedStatDefinitions;
        /// <summary>
        /// API stats whose IDs are not stored yet; this is a List, so edits to its items also carry
        /// into the JSON.
        /// </summary>
        private IEnumerable<CharacterStatDefinition> _newStatDefinitions;
        /// <summary>
        /// Text shown inside the progress bar; a non-blank value is what makes the bar render at
        /// all.
        /// </summary>
        private string _loadingState;
        /// <summary>
        /// Null until Generate JSON is first clicked; the Copy button and the output field depend
        /// on it.
        /// </summary>
        private string _generatedJson;
        /// <summary>
        /// Stays true while the base flag is set, or while neither list has been assigned. For
        /// example, if the first provider call throws, both lists stay null and the content stays
        /// hidden after loading ends.
        /// </summary>
        public bool IsLoading => Loading || (_existingStatDefinitions == null && _newStatDefinitions == null);

        /// <summary>
        /// Sequence numbers are fixed constants per source position so the renderer can match
        /// frames between renders; inside the loops each block reuses the same numbers on every
        /// iteration.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The bar is drawn above the content and is the only output while loading, because of
            // the early return below.
            if (!string.IsNullOrWhiteSpace(this._loadingState))
            {
                builder.OpenComponent<MudProgressLinear>(0);
                builder.AddComponentParameter(1, "Indeterminate", true);
                builder.AddComponentParameter(2, "Size", Size.Large);
                builder.AddComponentParameter(3, "Striped", false);
                builder.AddComponentParameter(4, "Color", Color.Default);
                builder.AddComponentParameter(5, "Class", "mb-2 pb-2 w-100");
                builder.AddComponentParameter(6, "Style", "height: 25px;");
                builder.AddAttribute(7, "ChildContent", (RenderFragment)(progressBuilder =>
                {
                    progressBuilder.OpenComponent<MudText>(8);
                    progressBuilder.AddComponentParameter(9, "Typo", Typo.subtitle2);
                    progressBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(11, this._loadingState);
                    }));
                    progressBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // Keeps the panels and buttons out of the tree until loading has finished and at least
            // one list is set.
            if (this.IsLoading)
                return;

            builder.OpenComponent<MudExpansionPanels>(12);
            builder.AddComponentParameter(13, "Elevation", 0);
            builder.AddComponentParameter(14, "Gutters", false);
            builder.AddComponentParameter(15, "Square", true);
            builder.AddComponentParameter(16, "MultiExpansion", true);
            builder.AddComponentParameter(17, "Style", "background-color: transparent");
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(panelsBuilder =>
            {
                // The new and modified panels appear only when their lists have items; the
                // existing panel below is always rendered, even if empty.
                if (this._newStatDefinitions?.Any() == true)
                {
                    panelsBuilder.OpenComponent<MudExpansionPanel>(19);
                    panelsBuilder.AddComponentParameter(20, "Dense", true);
                    panelsBuilder.AddComponentParameter(21, "Text", "New Stat Definitions");
                    panelsBuilder.AddComponentParameter(22, "Expanded", true);
                    panelsBuilder.AddComponentParameter(23, "Gutters", false);
                    panelsBuilder.AddComponentParameter(24, "Style", "background-color: transparent");
                    panelsBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(panelBuilder =>
                    {
                        foreach (CharacterStatDefinition statDefinition in this._newStatDefinitions)
                        {
                            panelBuilder.OpenComponent<CharacterStatDefinitionBlock>(26);
                            panelBuilder.AddComponentParameter(27, "StatDefinition", statDefinition);
                            panelBuilder.AddComponentParameter(28, "IsNew", true);
                            panelBuilder.CloseComponent();
                        }
                    }));
                    panelsBuilder.CloseComponent();
                }

                if (this._updatedStatDefinitions?.Any() == true)
                {
                    panelsBuilder.OpenComponent<MudExpansionPanel>(29);
                    panelsBuilder.AddComponentParameter(30, "Dense", true);
                    panelsBuilder.AddComponentParameter(31, "Text", "Modified Stat Definitions");
                    panelsBuilder.AddComponentParameter(32, "Expanded", true);
                    panelsBuilder.AddComponentParameter(33, "Gutters", false);
                    panelsBuilder.AddComponentParameter(34, "Style", "background-color: transparent");
                    panelsBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(panelBuilder =>
                    {
                        foreach (CharacterStatDefinition statDefinition in this._updatedStatDefinitions)
                        {
                            panelBuilder.OpenComponent<CharacterStatDefinitionBlock>(36);
                            panelBuilder.AddComponentParameter(37, "StatDefinition", statDefinition);
                            panelBuilder.AddComponentParameter(38, "IsNew", true);
                            panelBuilder.CloseComponent();
                        }
                    }));
                    panelsBuilder.CloseComponent();
                }

                panelsBuilder.OpenComponent<MudExpansionPanel>(39);
                panelsBuilder.AddComponentParameter(40, "Dense", true);
                panelsBuilder.AddComponentParameter(41, "Text", "Existing Stat Definitions");
                panelsBuilder.AddComponentParameter(42, "Expanded", true);
                panelsBuilder.AddComponentParameter(43, "Gutters", false);
                panelsBuilder.AddComponentParameter(44, "Style", "background-color: transparent");
                panelsBuilder.AddAttribute(45, "ChildContent", (RenderFragment)(panelBuilder =>
                {
                    // Falls back to an empty sequence so the panel renders without items if this
                    // list was never assigned.
                    foreach (CharacterStatDefinition statDefinition in this._existingStatDefinitions ?? Enumerable.Empty<CharacterStatDefinition>())
                    {
                        panelBuilder.OpenComponent<CharacterStatDefinitionBlock>(46);
                        panelBuilder.AddComponentParameter(47, "StatDefinition", statDefinition);
                        panelBuilder.AddComponentParameter(48, "IsNew", false);
                        panelBuilder.CloseComponent();
                    }
                }));
                panelsBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(49);
            builder.AddComponentParameter(50, "Elevation", 1);
            builder.AddAttribute(51, "ChildContent", (RenderFragment)(paperBuilder =>
            {
                paperBuilder.OpenComponent<MudStack>(52);
                paperBuilder.AddComponentParameter(53, "Justify", (Justify?)Justify.SpaceEvenly);
                paperBuilder.AddComponentParameter(54, "Spacing", 3);
                paperBuilder.AddComponentParameter(55, "Row", true);
                paperBuilder.AddComponentParameter(56, "Class", "flex-grow-1");
                paperBuilder.AddAttribute(57, "ChildContent", (RenderFragment)(stackBuilder =>
                {
                    stackBuilder.OpenComponent<MudButton>(58);
                    stackBuilder.AddComponentParameter(59, "Disabled", this.IsLoading);
                    stackBuilder.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, this.OnGenerateJsonClicked));
                    stackBuilder.AddComponentParameter(61, "Color", Color.Primary);
                    stackBuilder.AddComponentParameter(62, "Variant", Variant.Filled);
                    stackBuilder.AddComponentParameter(63, "Class", "py-2 w-100");
                    stackBuilder.AddAttribute(64, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(65, "Generate JSON");
                    }));
                    stackBuilder.CloseComponent();

                    stackBuilder.OpenComponent<MudButton>(67);
                    // Copy stays disabled until a JSON string has been generated at least once.
                    stackBuilder.AddComponentParameter(68, "Disabled", this.IsLoading || this._generatedJson == null);
                    stackBuilder.AddComponentParameter(69, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, this.OnCopyJsonClicked));
                    stackBuilder.AddComponentParameter(70, "Color", Color.Secondary);
                    stackBuilder.AddComponentParameter(71, "Class", "py-2 w-100");
                    stackBuilder.AddAttribute(72, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(73, "Copy");
                    }));
                    stackBuilder.CloseComponent();
                }));
                paperBuilder.CloseComponent();

                // The read-only output appears only after generation; clicking Generate again
                // replaces it with the current state of the lists.
                if (this._generatedJson != null)
                {
                    paperBuilder.OpenComponent<MudTextField<string>>(74);
                    paperBuilder.AddComponentParameter(75, "Margin", Margin.Dense);
                    paperBuilder.AddComponentParameter(76, "Variant", Variant.Filled);
                    paperBuilder.AddComponentParameter(77, "ReadOnly", true);
                    paperBuilder.AddComponentParameter(78, "Value", this._generatedJson);
                    paperBuilder.AddComponentParameter(79, "Lines", 50);
                    paperBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs on every parameter set, so each visit reloads both sources and discards any unsaved
        /// edits in the lists.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                // Each ToggleLoading call re-renders, so the step text updates before the
                // following await.
                ToggleLoading(true, "Loading existing stat definitions...");
                IEnumerable<CharacterStatDefinition> existingStatDefinitions = await this.Provider.GetAllStatDefinitionsAsync();
                ToggleLoading(true, $"Loading stat definitions from Stalcraft API...");
                IEnumerable<StalcraftApiCharacterStatDefinition> apiStatDefinitions = await this.Provider.GetApiCharacterStatDefinitionsAsync();

                ToggleLoading(true, $"Finding updated stat definitions...");
                // Materialised once, so edits made in the panel are kept for the generated JSON.
                this._updatedStatDefinitions = GetUpdatedStatDefinitions(existingStatDefinitions, apiStatDefinitions).ToArray();
                // Removes the updated ones from the stored list by ID, so the existing panel and
                // the JSON union don't list them twice.
                this._existingStatDefinitions = existingStatDefinitions.ExceptBy(this._updatedStatDefinitions.Select(stat => stat.ID), stat => stat.ID).ToArray();

                ToggleLoading(true, $"Finding new stat definitions...");
                // Receives the full stored list rather than the trimmed one, so category orders
                // and known IDs take modified stats into account.
                this._newStatDefinitions = GetNewStatDefinitions(existingStatDefinitions, apiStatDefinitions);
            }
            finally
            {
                // Runs in the finally block, so it still happens, and the loading flag is still
                // cleared, when a provider call throws; the exception then propagates.
                await base.OnParametersSetAsync();
                ToggleLoading(false);
            }
        }   

        private void ToggleLoading(bool loading, string state = null)
        {
            base.ToggleLoading(loading);
            // The text is kept only while loading, so a call with false clears it and removes the
            // progress bar.
            this._loadingState = Loading ? state : null;
            // Forces a render between the awaited steps; without it the stage messages would not
            // show.
            this.StateHasChanged();
        }

        private void OnGenerateJsonClicked()
        {
            // UnionBy keeps the first item for each ID, so the sources rank as modified, then
            // existing, then new. Duplicate IDs within one source also collapse to their first
            // item. OrderBy is stable, so items with equal Order keep that union order.
            JArray json = JArray.FromObject((this._updatedStatDefinitions ?? [])
                .UnionBy(this._existingStatDefinitions, stat => stat.ID)
                .UnionBy((this._newStatDefinitions ?? []), stat => stat.ID)
                .OrderBy(s => s.Order));
            // Newtonsoft serializes the live instances, so the text reflects any changes made to
            // them before the click.
            this._generatedJson = json.ToString(Newtonsoft.Json.Formatting.Indented);
        }

        private async Task OnCopyJsonClicked()
        {
            // Copies the last generated text, which can be older than the current edits if
            // Generate was not clicked again.
            await Clipboard.WriteTextAsync(this._generatedJson);
            // The snackbar closes itself without user interaction or on navigation, and also
            // offers a close button.
            this.Notifications.Add("JSON copied to clipboard!", Severity.Success, options =>
            {
                options.CloseAfterNavigation = true;
                options.RequireInteraction = false;
                options.ShowCloseIcon = true;
            }, "");
        }

        /// <summary>
        /// Returns a deferred sequence; the caller materialises it so the rebuilt instances are
        /// created only once.
        /// </summary>
        private IEnumerable<CharacterStatDefinition> GetUpdatedStatDefinitions(IEnumerable<CharacterStatDefinition> existingStatDefinitions, IEnumerable<StalcraftApiCharacterStatDefinition> apiStatDefinitions)
        {
            // Maps each stored instance to the first API stat with the same ID, or to null if
            // there is none. Stored stats with no API match are dropped here and so stay in the
            // existing list. ToDictionary throws if two stored items compare equal as keys. The
            // API sequence is scanned once for each stored stat.
            return existingStatDefinitions
                .ToDictionary(stat => stat, stat => apiStatDefinitions.FirstOrDefault(apiStat => apiStat.ID == stat.ID))
                .Where(pair => pair.Value != null && pair.Key.HasChangesFrom(pair.Value))
                .Select(pair => this.BuildNewStatDefinition(pair.Value, pair.Key.Order, pair.Key.CompareWinningCondition));
        }

        /// <summary>
        /// The order map holds the highest stored Order per category. ExceptBy keeps only API stats
        /// whose IDs are not stored, and it also reduces duplicate API IDs to the first one. The
        /// result is materialised so that counting and looping do not enumerate it twice.
        /// </summary>
        private IEnumerable<CharacterStatDefinition> GetNewStatDefinitions(IEnumerable<CharacterStatDefinition> existingStatDefinitions, IEnumerable<StalcraftApiCharacterStatDefinition> apiStatDefinitions)
        {
            // build orders for categories
            IDictionary<string, int> categoryOrders = existingStatDefinitions
                .GroupBy(stat => stat.Category)
                .ToDictionary(
                    category => category.Key,
                    category => category.MaxBy(stat => stat.Order).Order);
            // find new stats
            apiStatDefinitions = apiStatDefinitions
                .ExceptBy(existingStatDefinitions.Select(stat => stat.ID), apiStat => apiStat.ID)
                .ToArray();
            // build stat definition instances
            List<CharacterStatDefinition> newStatDefinitions = new List<CharacterStatDefinition>(apiStatDefinitions.Count());
            // Stats are numbered in the order the API returned them, each continuing from the
            // latest number recorded for its category.
            foreach (StalcraftApiCharacterStatDefinition apiStat in apiStatDefinitions)
            {
                int order;
                // An unknown category starts from a hundred-block based on how many categories are
                // currently known. For example, with categories A (max 105) and B (max 210) known,
                // a first stat in category C gets 300, which is then raised to 301.
                if (!categoryOrders.TryGetValue(apiStat.Category, out order))
                    order = (categoryOrders.Count() + 1) * 100;
                // The NONE category is neither incremented nor recorded, so every new NONE stat
                // gets the same order: the stored maximum if NONE exists, otherwise the current
                // hundred-block.
                if (apiStat.Category != "NONE")
                {
                    // Recording the incremented value makes the next stat in the same category
                    // follow on. In the example, a second C stat gets 302, and C now counts toward
                    // the base for later unknown categories, making the next one start at 400.
                    order++;
                    categoryOrders[apiStat.Category] = order;
                }
                // Built with the default Lesser winning condition, since a new stat has no stored
                // condition to keep.
                newStatDefinitions.Add(this.BuildNewStatDefinition(apiStat, order));
            }
            return newStatDefinitions;
        }

        /// <summary>
        /// New stats default to the Lesser winning condition. Updated stats pass in their stored
        /// condition instead.
        /// </summary>
        private CharacterStatDefinition BuildNewStatDefinition(StalcraftApiCharacterStatDefinition apiStat, int order, CharacterStatCompareWinningCondition winningCondition = CharacterStatCompareWinningCondition.Lesser)
            => new CharacterStatDefinition(apiStat.ID, apiStat.ApiType, apiStat.Category, apiStat.Name.Lines)
            {
                Order = order,
                CompareWinningCondition = winningCondition
            };
    }
}
