/*
 * Renders the page that shows the most recent emission for each server region, along with an
 * explanation section and FAQ structured data. When parameters are set, the page first tries to
 * restore its emission list from state saved under "_emissions". If nothing is saved, it loads the
 * list from the emission provider. Afterwards, PersistAsync writes the list back under the same
 * key. Live updates from the connection button replace the stored entry for the matching region,
 * and the region cards read that list through GetExistingEmission on each render. IsLoading
 * disables the buttons and marks the cards as loading until a list exists.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Net.Http.Headers;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Items;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Components.Common.StalcraftItems;
using QuareRix.StalcraftClan.UI.Components.Emissions;
using QuareRix.StalcraftClan.UI.Components.Emissions.AprilFools2023;
using QuareRix.StalcraftClan.UI.Components.Meta;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.StalcraftClan.Utilities.Sitemap;

namespace QuareRix.StalcraftClan.UI.Pages.Emissions
{
    [Sitemap(LastModified = "2023-10-25", Priority = 0.8f)]
    [Route("/emissions")]
    public class LastEmissionsPage : PageBase
    {
        private const string HomeIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z\"/>";
        private const string RadarIcon = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>radar</title><path d=\"M19.07,4.93L17.66,6.34C19.1,7.79 20,9.79 20,12A8,8 0 0,1 12,20A8,8 0 0,1 4,12C4,7.92 7.05,4.56 11,4.07V6.09C8.16,6.57 6,9.03 6,12A6,6 0 0,0 12,18A6,6 0 0,0 18,12C18,10.34 17.33,8.84 16.24,7.76L14.83,9.17C15.55,9.9 16,10.9 16,12A4,4 0 0,1 12,16A4,4 0 0,1 8,12C8,10.14 9.28,8.59 11,8.14V10.28C10.4,10.63 10,11.26 10,12A2,2 0 0,0 12,14A2,2 0 0,0 14,12C14,11.26 13.6,10.62 13,10.28V2H12A10,10 0 0,0 2,12A10,10 0 0,0 12,22A10,10 0 0,0 22,12C22,9.24 20.88,6.74 19.07,4.93Z\" /></svg>";
        private const string AddAlertIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M10.01 21.01c0 1.1.89 1.99 1.99 1.99s1.99-.89 1.99-1.99h-3.98zm8.87-4.19V11c0-3.25-2.25-5.97-5.29-6.69v-.72C13.59 2.71 12.88 2 12 2s-1.59.71-1.59 1.59v.72C7.37 5.03 5.12 7.75 5.12 11v5.82L3 18.94V20h18v-1.06l-2.12-2.12zM16 13.01h-3v3h-2v-3H8V11h3V8h2v3h3v2.01z\"/>";
        private const string ShelterMapUrl = "https://en.stalcraftmap.net/maps/general";

        /// <summary>
        /// Static and shared by every page instance. The third constructor argument disables the
        /// crumb for the current page, so only the "Home" crumb is navigable.
        /// </summary>
        private static readonly List<BreadcrumbItem> _breadcrumbs = new List<BreadcrumbItem>
        {
            new BreadcrumbItem("Home", "/", false, HomeIcon),
            new BreadcrumbItem("Emissions", "/emissions", true, RadarIcon),
        };
        /// <summary>
        /// Static cache that BuildFaqData fills on its first call. Every instance of the page
        /// reuses it afterwards, so the FAQ text is formatted once by whichever instance renders
        /// first.
        /// </summary>
        private static IEnumerable<FAQPageStructuredData.FaqPageItemModel> _faqData;

        /// <summary>
        /// Bound from the query string key "omegaEmissions" and passed unchanged to
        /// OmegaEmissionCard as its TimezoneInvariant parameter. When the key is absent, the value
        /// stays false.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "omegaEmissions")]
        public bool TimezoneInvariantOmegaEmissions { get; set; }
        [Inject]
        private ITimePeriodFormatter DurationFormatter { get; set; }
        [Inject]
        private IEmissionInfoProvider EmissionInfoProvider { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Holds the latest known emission per region. It is null until it is restored, loaded, or
        /// created empty. Only the first entry per region is read, so OnEmissionUpdated keeps one
        /// entry per region by swapping entries in place.
        /// </summary>
        private List<EmissionInfo> _emissions;
        private EmissionUpdatesConnectionButton _connectionButton;
        /// <summary>
        /// True while the base Loading flag is set or no list exists yet. This keeps the cards in
        /// their loading state and the buttons disabled during both restore and load.
        /// </summary>
        private bool IsLoading => Loading || _emissions == null;

        /// <summary>
        /// Sequence numbers passed to the builder must stay constant for each source position so
        /// the diff can match frames between renders. The helpers below wrap their output in
        /// OpenRegion, which lets each helper restart its own numbering at 0 without clashing with
        /// the caller's numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageMeta>(0);
            builder.AddComponentParameter(1, "Title", AppTitleBuilder.EmissionTrackerTitle("Recent Emissions", 0, true));
            builder.AddComponentParameter(2, "Description", "Check when last emission has occurred in Stalcraft. Real-time emissions tracker & emission statistics for all server regions in MMOFPS game Stalcraft.");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(meta =>
            {
                meta.OpenComponent<BreadcrumbsStructuredData>(0);
                meta.AddComponentParameter(1, "Items", (IEnumerable<BreadcrumbItem>)_breadcrumbs);
                meta.CloseComponent();
                meta.OpenComponent<FAQPageStructuredData>(2);
                // BuildFaqData is called on every render but builds its array only once; later
                // renders pass the same cached sequence.
                meta.AddComponentParameter(3, "Items", BuildFaqData());
                meta.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(4);
            builder.AddComponentParameter(5, "Spacing", 4);
            builder.AddComponentParameter(6, "Justify", Justify.Center);
            builder.AddComponentParameter(7, "Class", "flex-grow-1");
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(grid =>
            {
                RenderCenteredItem(grid, 0, header => RenderText(header, 0, Typo.h1, null, title => title.AddContent(0, "Recent Emissions")));
                RenderCenteredItem(grid, 1, pageSwitch =>
                {
                    pageSwitch.OpenComponent<EmissionPageSwitch>(0);
                    pageSwitch.CloseComponent();
                });

                // The omega card takes only the query flag and receives no emission from this
                // page's list.
                grid.OpenComponent<OmegaEmissionCard>(2);
                grid.AddComponentParameter(3, "TimezoneInvariant", TimezoneInvariantOmegaEmissions);
                grid.CloseComponent();

                // Each call gets its own outer sequence (4 to 7), and the region opened inside
                // gives the card's frames their own numbering. A fifth region would need a new
                // unique sequence here.
                RenderEmissionCard(grid, 4, StalcraftRegion.RU);
                RenderEmissionCard(grid, 5, StalcraftRegion.EU);
                RenderEmissionCard(grid, 6, StalcraftRegion.NA);
                RenderEmissionCard(grid, 7, StalcraftRegion.SEA);

                grid.OpenComponent<MudItem>(8);
                grid.AddComponentParameter(9, "xs", 12);
                grid.AddComponentParameter(10, "Class", "d-flex flex-row flex-wrap-reverse justify-center gap-1");
                // A method group converted to RenderFragment, so RenderButtons runs each time this
                // item renders and picks up the current IsLoading value.
                grid.AddComponentParameter(11, "ChildContent", (RenderFragment)RenderButtons);
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(12);
                grid.AddComponentParameter(13, "xs", 12);
                grid.AddComponentParameter(14, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudCard>(0);
                    item.AddComponentParameter(1, "Elevation", 0);
                    item.AddComponentParameter(2, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<MudCardContent>(0);
                        card.AddComponentParameter(1, "ChildContent", (RenderFragment)RenderExplanation);
                        card.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EmissionUpdatesConnectionButton>(0);
            builder.AddComponentParameter(1, "Disabled", IsLoading);
            // The callback is created with this page as receiver, so OnEmissionUpdated runs in the
            // page's context whenever the button reports a new emission.
            builder.AddComponentParameter(2, "EmissionUpdateReceived", EventCallback.Factory.Create<EmissionInfo>(this, OnEmissionUpdated));
            // Keeps a reference to the rendered button instance; the capture runs again if the
            // component instance is replaced.
            builder.AddComponentReferenceCapture(3, value => _connectionButton = (EmissionUpdatesConnectionButton)value);
            builder.CloseComponent();

            builder.OpenComponent<MudButton>(4);
            builder.AddComponentParameter(5, "Disabled", IsLoading);
            builder.AddComponentParameter(6, "EndIcon", AddAlertIcon);
            builder.AddComponentParameter(7, "Variant", Variant.Outlined);
            builder.AddComponentParameter(8, "Color", Color.Primary);
            // Clicking navigates away via OnSubscribeClicked rather than opening anything in
            // place.
            builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSubscribeClicked));
            builder.AddComponentParameter(10, "Class", "button-under-emissions");
            builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Get Discord Notifications")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the help text as a flat run of MudText blocks with sequences 0 to 17. Durations
        /// come from EmissionTimer through FormatDuration, so the text follows any change to those
        /// constants.
        /// </summary>
        private void RenderExplanation(RenderTreeBuilder builder)
        {
            RenderText(builder, 0, Typo.h3, "mb-1", text => text.AddContent(0, "What are Emissions?"));
            RenderText(builder, 1, Typo.body1, null, text => text.AddContent(0, "Every 2-4 hours, the Zone in Stalcraft gets angry and releases deadly waves of radiation. In Stalcraft it's easy to see, as the sky turns hellish red, everything starts shaking, and sounds of agony can be heard in distance."));
            RenderText(builder, 2, Typo.body1, null, text => text.AddContent(0, "When this happens, within 2 minutes you'll start receiving increasingly deadly damage. To avoid it, you need to hide in an underground shelter or Rostok Bar base."));
            RenderText(builder, 3, Typo.body1, null, text =>
            {
                text.AddContent(0, "You can check for nearby shelters on in-game map, or on ");
                RenderShelterMapLink(text, 1, "StalcraftMap.net");
                text.AddContent(2, ".");
            });

            RenderText(builder, 4, Typo.h4, "mt-3 mb-1", text =>
            {
                text.AddContent(0, "What does ");
                // RenderNowLabel always draws "NOW " in the warning color and uses the passed
                // color only for the parenthesised state, so this heading shows "NOW (warm-up)"
                // entirely in warning color.
                RenderNowLabel(text, 1, Color.Warning, "warm-up");
                text.AddContent(2, " mean?");
            });
            RenderText(builder, 5, Typo.body1, null, text =>
            {
                text.AddContent(0, "When an emission starts, it won't damage you instantly. You have a bit of time to get into a ");
                RenderShelterMapLink(text, 1, "shelter");
                text.AddContent(2, ".");
            });
            RenderText(builder, 6, Typo.body1, null, text =>
            {
                text.AddContent(0, "This grace period lasts about ");
                text.AddContent(1, FormatDuration(EmissionTimer.WarmupDuration));
                text.AddContent(2, " and is indicated by the ");
                RenderStateLabel(text, 3, Color.Warning, "warm-up");
                text.AddContent(4, " text.");
            });

            RenderText(builder, 7, Typo.h4, "mt-3 mb-1", text =>
            {
                text.AddContent(0, "What does ");
                RenderNowLabel(text, 1, Color.Error, "damaging");
                text.AddContent(2, " and ");
                RenderNowLabel(text, 3, Color.Error, "deadly");
                text.AddContent(4, " mean?");
            });
            RenderText(builder, 8, Typo.body1, null, text => text.AddContent(0, "An emission starts damaging you, and as time goes, the damage you receive becomes higher. Soon enough it becomes impossible to survive if you're not in a shelter."));
            RenderText(builder, 9, Typo.body1, null, text =>
            {
                text.AddContent(0, "This lasts for about ");
                // The shown span adds the damaging and deadly phases together, since both are
                // described under one heading.
                text.AddContent(1, FormatDuration(EmissionTimer.DamagingDuration + EmissionTimer.DeadlyDuration));
                text.AddContent(2, " after the warm-up and is indicated by the ");
                RenderStateLabel(text, 3, Color.Error, "damaging");
                text.AddContent(4, " and ");
                RenderStateLabel(text, 5, Color.Error, "deadly");
                text.AddContent(6, " text.");
            });

            RenderText(builder, 10, Typo.h4, "mt-3 mb-1", text =>
            {
                text.AddContent(0, "What does ");
                RenderNowLabel(text, 1, Color.Success, "safe");
                text.AddContent(2, " mean?");
            });
            RenderText(builder, 11, Typo.body1, null, text => text.AddContent(0, "As emission is close to an end, the damage it deals drops significantly."));
            RenderText(builder, 12, Typo.body1, null, text =>
            {
                text.AddContent(0, "Roughly ");
                text.AddContent(1, FormatDuration(EmissionTimer.SafeDuration));
                text.AddContent(2, " before end the damage drops significantly and it ");
                // Uses markup content so the italic and bold tags render as HTML instead of as
                // escaped text.
                text.AddMarkupContent(3, "<i><b>should</b></i> be safe to leave the shelter. This is indicated by the ");
                RenderStateLabel(text, 4, Color.Success, "safe");
                text.AddContent(5, " text.");
            });

            RenderText(builder, 13, Typo.h4, "mt-3 mb-1", text => text.AddContent(0, "How long do emissions last?"));
            RenderText(builder, 14, Typo.body1, null, text =>
            {
                text.AddContent(0, "An emission lasts about ");
                text.AddContent(1, FormatDuration(EmissionTimer.TotalDuration));
                text.AddContent(2, ". This includes the ");
                RenderHighlight(text, 3, Color.Warning, label => label.AddContent(0, "warm-up"));
                text.AddContent(4, ", normal ");
                RenderHighlight(text, 5, Color.Error, label => label.AddContent(0, "damaging"));
                text.AddContent(6, ", ");
                RenderHighlight(text, 7, Color.Error, label => label.AddContent(0, "deadly"));
                text.AddContent(8, " damage, and ");
                RenderHighlight(text, 9, Color.Success, label => label.AddContent(0, "safe"));
                text.AddContent(10, " period.");
            });

            RenderText(builder, 15, Typo.h4, "mt-3 mb-1", text => text.AddContent(0, "Someone said Artifacts?!"));
            RenderText(builder, 16, Typo.body1, null, text =>
            {
                text.AddContent(0, "You want your own ");
                text.OpenComponent<StalcraftItemLink>(1);
                // Item identifier passed through as-is to StalcraftItemLink, which resolves it;
                // the child content supplies the link's visible text.
                text.AddComponentParameter(2, "ItemID", "kqgy");
                text.AddComponentParameter(3, "ShowItemIcon", true);
                text.AddComponentParameter(4, "AutoFixName", true);
                text.AddComponentParameter(5, "ForceRankColor", (StalcraftItemRank?)StalcraftItemRank.Legend);
                text.AddComponentParameter(6, "ChildContent", (RenderFragment)(link => link.AddContent(0, "Bracelet")));
                text.CloseComponent();
                text.AddContent(7, ", huh? Well, watch out for emissions then!");
            });
            RenderText(builder, 17, Typo.body1, null, text =>
            {
                text.AddContent(0, "Artifacts can spawn in anomalies all the time, but for ");
                text.AddContent(1, FormatDuration(EmissionTimer.ArtifactSpawnBoostDuration));
                text.AddContent(2, " after emissions they have ");
                // Markup again, so the bold tag renders; the plain parts before it go through
                // AddContent and are escaped.
                text.AddMarkupContent(3, "<b>significantly</b> increased spawn rate. Perfect time for artifact hunters!");
            });
        }

        /// <summary>
        /// Places one region's card at full width on extra-small screens and half width from md up.
        /// On the 12-column grid, that puts two region cards per row on wider screens. The card
        /// gets the stored emission for the region, or null when none is known, together with the
        /// shared loading flag.
        /// </summary>
        private void RenderEmissionCard(RenderTreeBuilder builder, int sequence, StalcraftRegion region)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", 6);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<LastEmissionCard>(0);
                item.AddComponentParameter(1, "Emission", GetExistingEmission(region));
                item.AddComponentParameter(2, "Loading", IsLoading);
                item.AddComponentParameter(3, "Region", region);
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Full-width grid item whose content is centred horizontally; the content fragment is
        /// passed through unchanged.
        /// </summary>
        private static void RenderCenteredItem(RenderTreeBuilder builder, int sequence, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "Class", "d-flex flex-row justify-center");
            builder.AddComponentParameter(3, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Opens a MudText with the given typography. The Class parameter is added only when
        /// cssClass is non-null, so passing null leaves MudText's default class untouched and
        /// simply skips sequence 2.
        /// </summary>
        private static void RenderText(RenderTreeBuilder builder, int sequence, Typo typo, string cssClass, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", typo);
            if (cssClass != null)
                builder.AddComponentParameter(2, "Class", cssClass);
            builder.AddComponentParameter(3, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders inline text (d-inline) that inherits the surrounding typography and applies only
        /// the color, so it can sit inside a paragraph without breaking the line.
        /// </summary>
        private static void RenderHighlight(RenderTreeBuilder builder, int sequence, Color color, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.inherit);
            builder.AddComponentParameter(2, "Color", color);
            builder.AddComponentParameter(3, "Class", "d-inline");
            builder.AddComponentParameter(4, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps the state in parentheses; for example, "safe" renders as "(safe)" in the given
        /// color.
        /// </summary>
        private static void RenderStateLabel(RenderTreeBuilder builder, int sequence, Color color, string state)
            => RenderHighlight(builder, sequence, color, label => label.AddContent(0, $"({state})"));

        /// <summary>
        /// Nests a state label inside an outer warning-colored highlight. For example,
        /// (Color.Error, "deadly") gives "NOW " in warning color followed by "(deadly)" in error
        /// color.
        /// </summary>
        private static void RenderNowLabel(RenderTreeBuilder builder, int sequence, Color color, string state)
            => RenderHighlight(builder, sequence, Color.Warning, label =>
            {
                label.AddContent(0, "NOW ");
                RenderStateLabel(label, 1, color, state);
            });

        /// <summary>
        /// Opens the shelter map in a new browser tab through Target "_blank"; only the visible
        /// text varies between calls.
        /// </summary>
        private static void RenderShelterMapLink(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudLink>(0);
            builder.AddComponentParameter(1, "Href", ShelterMapUrl);
            builder.AddComponentParameter(2, "Target", "_blank");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(link => link.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The finally block runs whether restore or load succeeds or throws. It guarantees that a
        /// list exists and that the loading flag is cleared, so the cards never stay in a loading
        /// state after a failed fetch. An exception from the provider still leaves this method
        /// after the finally block runs.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                await base.OnParametersSetAsync();

                // Skips fetching when the list already exists. A later parameter change, such as a
                // new omegaEmissions query value, therefore keeps the current list and any live
                // updates instead of reloading.
                if (_emissions == null)
                {
                    // The key must match the one written in PersistAsync; a restored list is used
                    // as-is and no provider call is made.
                    if (TryGetItem("_emissions", out List<EmissionInfo> emissions))
                        _emissions = emissions;
                    else
                        await LoadEmissionsAsync();
                }
            }
            finally
            {
                await base.OnParametersSetAsync();
                EnsureEmissionsCollectionCreated();
                ToggleLoading(false);
            }
        }

        private async Task LoadEmissionsAsync()
        {
            // Sets the loading flag before the awaited call so that any render during the fetch
            // shows the loading state; OnParametersSetAsync clears it in its finally block.
            ToggleLoading(true);

            // No cancellation is requested, so the fetch runs to completion even if the page goes
            // away first.
            CancellationToken cancellationToken = CancellationToken.None;

            IEnumerable<EmissionInfo> emissions = await EmissionInfoProvider.GetLastEmissionsAsync(cancellationToken);
            // Copies the result into a new list that this page owns, because OnEmissionUpdated
            // later adds to and removes from it.
            _emissions = new List<EmissionInfo>(emissions);
        }

        /// <summary>
        /// Replaces the stored entry for the emission's region with the received one. For example,
        /// if the list holds EU entry A and B arrives for EU, B is added and A is removed, leaving
        /// only B for EU. Null updates are ignored.
        /// </summary>
        private void OnEmissionUpdated(EmissionInfo emission)
        {
            if (emission == null)
                return;
            // An update can arrive before any load has finished, so the list is created first to
            // avoid a null dereference on Add.
            EnsureEmissionsCollectionCreated();

            EmissionInfo existing = GetExistingEmission(emission.Region);
            // An update equal to the stored entry causes no change, which avoids adding a
            // duplicate and then removing the match.
            if (emission == existing)
                return;

            _emissions.Add(emission);
            // When the region had no entry yet, the update is only appended; this is how a region
            // first appears after an empty or failed load.
            if (existing != null)
                _emissions.Remove(existing);
        }

        private void OnSubscribeClicked()
            => NavigateTo("/emissions/notifications/discord-webhook");

        /// <summary>
        /// Lazily creates an empty list; the capacity of 5 only sizes the initial buffer and does
        /// not limit how many entries it can hold.
        /// </summary>
        private void EnsureEmissionsCollectionCreated()
        {
            if (_emissions == null)
                _emissions = new List<EmissionInfo>(5);
        }

        /// <summary>
        /// Returns the first entry whose Region matches, or null when the list is null or has no
        /// entry for that region.
        /// </summary>
        private EmissionInfo GetExistingEmission(StalcraftRegion region)
            => _emissions?.FirstOrDefault(e => e.Region == region);

        /// <summary>
        /// Every duration shown on the page and in the FAQ uses the high-precision format of the
        /// injected formatter.
        /// </summary>
        private string FormatDuration(TimeSpan duration)
            => DurationFormatter.Format(duration, TimePeriodFormat.HighPrecision);

        /// <summary>
        /// Builds the three FAQ entries once and caches them in the static field. The answers
        /// contain inline HTML (a line break and bold tags) as literal text inside the strings. The
        /// durations are formatted at build time, so later instances reuse the first formatting
        /// rather than calling FormatDuration again.
        /// </summary>
        private IEnumerable<FAQPageStructuredData.FaqPageItemModel> BuildFaqData()
        {
            if (_faqData == null)
                _faqData = new FAQPageStructuredData.FaqPageItemModel[]
                {
                    new FAQPageStructuredData.FaqPageItemModel(
                        "What are Emissions?",
                        $"Every 2-4 hours, the Zone in Stalcraft gets angry and releases deadly waves of radiation. In Stalcraft it's easy to see, as the sky turns hellish red, everything starts shaking, and sounds of " +
                        $"agony can be heard in distance.<br>When this happens, within a minute or so you'll start receiving increasingly deadly damage. To avoid it, you need to hide in an " +
                        $"underground shelter or Rostok Bar base."),
                    new FAQPageStructuredData.FaqPageItemModel(
                        "How long do emissions last?", 
                        $"An emission lasts about {FormatDuration(EmissionTimer.TotalDuration)}. This includes the {FormatDuration(EmissionTimer.WarmupDuration)} {"warm-up"}, " +
                        $"{FormatDuration(EmissionTimer.DamagingDuration)} normal {"damaging"}, {FormatDuration(EmissionTimer.DeadlyDuration)} {"deadly"} damage, and {FormatDuration(EmissionTimer.SafeDuration)} {"safe"} period."),
                    new FAQPageStructuredData.FaqPageItemModel(
                        "When do Artifacts spawn?", 
                        "Artifacts can spawn in anomalies all the time, but for " + FormatDuration(EmissionTimer.ArtifactSpawnBoostDuration) + " after emissions they have <b>significantly</b> increased spawn rate."),
                };
            return _faqData;
        }

        /// <summary>
        /// Stores the current list, which may be null if loading never ran, under the key that
        /// OnParametersSetAsync reads back with TryGetItem. No asynchronous work happens, so a
        /// completed task is returned.
        /// </summary>
        protected override Task PersistAsync()
        {
            PersistItem("_emissions", _emissions);
            return Task.CompletedTask;
        }
    }
}
