/*
 * Loads and shows a character profile from the region and name in the route. OnParametersSetAsync
 * wraps each load in the loading indicator. LoadCharacterAsync first clears all state, then
 * fetches the character and recording a view. If the character is found, the breadcrumbs are
 * rebuilt and the page re-renders at once, before stats and achievements load one after the other.
 * Failures while loading stat definitions or achievements are logged and leave those sections
 * partial or empty. An unknown or invalid character sets the not-found flag instead of throwing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Characters;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Characters
{
    /// <summary>
    /// Public profile of one character, at the route <see cref="LinkBuilder.GetCharacterLink(ICharacterReference, bool)"/>
    /// builds: clan, status, displayed achievements, faction and clan history, and the character's stats grouped by
    /// their definitions' categories. Admins get a link to the character's settings page.
    /// </summary>
    public partial class CharacterProfilePage : PageBase
    {
        [Parameter]
        public string RequestedRegion { get; init; }
        [Parameter]
        public string RequestedCharacterName { get; init; }

        [Inject]
        private ICharacterProvider Provider { get; set; }
        [Inject]
        private ICharacterStatDefinitionProvider StatDefinitionProvider { get; set; }
        [Inject]
        private ICharacterAchievementProvider AchievementProvider { get; set; }
        [Inject]
        private ILogger<CharacterProfilePage> Log { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Stays null until the provider returns a character. _notFound is derived from it after
        /// every load.
        /// </summary>
        private CharacterProfileInfo _character;
        private IEnumerable<ICharacterAchievement> _achievements = Enumerable.Empty<ICharacterAchievement>();
        private IEnumerable<IGrouping<string, CharacterStatMapping>> _stats = Enumerable.Empty<IGrouping<string, CharacterStatMapping>>();
        private bool _notFound;
        private bool _clanHistoryOpen;
        private List<BreadcrumbItem> _breadcrumbs;

        /// <summary>
        /// Dereferences _character. It is only read after a character has loaded, for example
        /// inside BuildBreadcrumbs' null-guarded branch.
        /// </summary>
        private string CharacterLink => LinkBuilder.GetCharacterLink(_character.Region, _character.Name);
        private string Title => _character is not null ? $"{_character.Name} ({_character.Region.ToStringFast()})" : "Character";
        private string Description => _character is not null
            ? $"Profile of {_character.Name}, {_character.Faction.GetDisplayName()} on {_character.Region.GetDisplayName()} server: clan, stats, achievements and history."
            : null;

        protected override async Task OnParametersSetAsync()
        {
            // The finally block turns the loading indicator off and runs the base handler even
            // when the load throws.
            try
            {
                ToggleLoading(true);
                await LoadCharacterAsync();
            }
            finally
            {
                await base.OnParametersSetAsync();
                ToggleLoading(false);
            }
        }

        private async Task LoadCharacterAsync()
        {
            // Everything is reset on every parameter change. Otherwise, moving from one profile to
            // another would briefly show the previous character's data.
            _character = null;
            _achievements = Enumerable.Empty<ICharacterAchievement>();
            _stats = Enumerable.Empty<IGrouping<string, CharacterStatMapping>>();
            _clanHistoryOpen = false;
            _notFound = false;
            BuildBreadcrumbs();
            try
            {
                // The provider is called only when the region parses, is supported, and the name
                // passes validation for that region. Any other combination leaves _character null
                // and ends up as not found.
                if (StalcraftRegionExtensions.TryParse(RequestedRegion, true, out StalcraftRegion region) && region.IsSupported()
                    && CharacterNameValidator.IsNameValid(RequestedCharacterName, region))
                {
                    _character = await Provider.GetAsync(region, RequestedCharacterName, addView: true);
                }
            }
            catch (NotFoundException) { }
            catch (ValidationException) { }

            _notFound = _character is null;
            if (_notFound)
                return;
            // The breadcrumbs are rebuilt now that Title and CharacterLink have a character.
            // StateHasChanged renders the profile header before the slower stat and achievement
            // loads.
            BuildBreadcrumbs();
            StateHasChanged();

            _stats = await MapStatsAsync(_character);
            _achievements = await LoadAchievementsAsync(_character);
        }

        /// <summary>
        /// Names, categories and order come from the stat definitions; a stat without a definition is listed
        /// under "Other" by its ID.
        /// </summary>
        private async Task<IEnumerable<IGrouping<string, CharacterStatMapping>>> MapStatsAsync(CharacterProfileInfo character)
        {
            // The dictionary uses ordinal keys and TryAdd, so when two definitions share an ID,
            // the first one returned wins.
            Dictionary<string, CharacterStatDefinition> definitions = new Dictionary<string, CharacterStatDefinition>(StringComparer.Ordinal);
            try
            {
                foreach (CharacterStatDefinition definition in await StatDefinitionProvider.GetAllStatDefinitionsAsync())
                    definitions.TryAdd(definition.ID, definition);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Failed loading character stat definitions");
            }

            return (character.Stats ?? Enumerable.Empty<StalcraftClan.StalcraftAPI.StalcraftApiCharacterStat>())
                .Select(stat => definitions.TryGetValue(stat.ID, out CharacterStatDefinition definition)
                    ? new CharacterStatMapping(stat.ID, definition.Category ?? "Other", definition.GetName() ?? stat.ID, stat.Value, definition.Order)
                    { CompareWinningCondition = definition.CompareWinningCondition }
                    : new CharacterStatMapping(stat.ID, "Other", stat.ID, stat.Value))
                .OrderBy(stat => stat.Order)
                .GroupBy(stat => stat.Category)
                .ToArray();
        }

        /// <summary>
        /// Achievements are fetched one at a time in the order of DisplayedAchievementIDs, and null
        /// results are skipped. An exception stops the loop, but the achievements gathered before
        /// it are kept.
        /// </summary>
        private async Task<IEnumerable<ICharacterAchievement>> LoadAchievementsAsync(CharacterProfileInfo character)
        {
            List<ICharacterAchievement> achievements = new List<ICharacterAchievement>();
            try
            {
                foreach (string id in character.DisplayedAchievementIDs ?? Enumerable.Empty<string>())
                {
                    ICharacterAchievement achievement = await AchievementProvider.GetAchievementAsync(id, character.Region);
                    if (achievement is not null)
                        achievements.Add(achievement);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Failed loading character achievements");
            }
            return achievements;
        }

        /// <summary>
        /// The first two crumbs are always present. The third crumb, for the character, is added
        /// only after a character has loaded, and it is disabled because it points at the current
        /// page.
        /// </summary>
        private void BuildBreadcrumbs()
        {
            _breadcrumbs = new List<BreadcrumbItem>()
            {
                new BreadcrumbItem("Home", "/", icon: Icons.Material.Filled.Home),
                new BreadcrumbItem("Characters", "/characters", icon: Icons.Material.Filled.Groups)
            };
            if (_character is not null)
                _breadcrumbs.Add(new BreadcrumbItem($"Character: {Title}", CharacterLink, disabled: true, icon: Icons.Material.Filled.Person));
        }

        /// <summary>
        /// The page markup may depend on the current user, so a login or logout triggers a
        /// re-render on the renderer's context.
        /// </summary>
        protected override void OnUserLoggedIn(IUser user)
            => InvokeAsync(StateHasChanged);

        protected override void OnUserLoggedOut()
            => InvokeAsync(StateHasChanged);
    }
}
