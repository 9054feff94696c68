/*
 * Builds the Dead Time timer page's render tree in code instead of Razor markup. It emits page
 * metadata carrying breadcrumb and FAQ structured data, then a grid with a heading, one timer card
 * per region, a card of per-region schedule tables, a button that opens the notification setup
 * page, and a description card. Small static helpers each wrap their output in a region, so their
 * inner sequence numbers can restart at 0 while callers pass distinct outer numbers. The FAQ list
 * is built on first use and cached in a static field shared by every instance of the page. Once
 * parameters are set, the page clears its loading state, and the subscribe button's Disabled value
 * reads that state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Collections.Generic;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Components.Common.StalcraftItems;
using QuareRix.StalcraftClan.UI.Components.DeadTime;
using QuareRix.StalcraftClan.UI.Components.Meta;
using QuareRix.StalcraftClan.UI.Components.Rendering;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.StalcraftClan.Utilities.Sitemap;

namespace QuareRix.StalcraftClan.UI.Pages.DeadTime
{
    [Route("/dead-time/schedule")]
    [Sitemap(LastModified = "2023-05-22", Priority = 0.7F)]
    public class DeadTimeSchedulePage : PageBase
    {
        /// <summary>
        /// Inner SVG elements with no outer svg tag, in the same string form as the Icons.Material
        /// constants, because the breadcrumb's icon argument takes that form.
        /// </summary>
        private const string _deadTimeIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><polygon opacity=\".3\" points=\"16,16.5 12,12.5 8,16.5 8,20 16,20\"/><polygon opacity=\".3\" points=\"16,16.5 12,12.5 8,16.5 8,20 16,20\"/><path d=\"M6,22h12v-6l-4-4l3.99-4.01L18,2H6l0.01,5.99L10,12l-4,3.99V22z M8,7.5V4h8v3.5l-4,4L8,7.5z M8,16.5l4-4l4,4V20H8V16.5z\"/></g></g>";
        private const string _subscribeIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M10.01 21.01c0 1.1.89 1.99 1.99 1.99s1.99-.89 1.99-1.99h-3.98zm8.87-4.19V11c0-3.25-2.25-5.97-5.29-6.69v-.72C13.59 2.71 12.88 2 12 2s-1.59.71-1.59 1.59v.72C7.37 5.03 5.12 7.75 5.12 11v5.82L3 18.94V20h18v-1.06l-2.12-2.12zM16 13.01h-3v3h-2v-3H8V11h3V8h2v3h3v2.01z\"/>";
        /// <summary>
        /// Raw markup that RenderDescription inserts through AddMarkupContent, so it reaches the
        /// page as HTML rather than escaped text.
        /// </summary>
        private const string _tutorialVideo = "<iframe width=\"560\" height=\"600\" src=\"https://www.youtube-nocookie.com/embed/5N0qNWkOdEY?modestbranding=1&playsinline=1&ref=0&controls=2\" title=\"STALCRAFT - Operation “Dead Time” Tutorial\" frameborder=\"0\" allow=\"accelerometer; autoplay; clipboard-write; encrypted-media; gyroscope; picture-in-picture; web-share\" allowfullscreen></iframe>";

        /// <summary>
        /// Static, so one list is shared by all page instances. The last item points at this page's
        /// own route and is disabled, because it marks the current location.
        /// </summary>
        private static readonly List<BreadcrumbItem> _breadcrumbs = new List<BreadcrumbItem>()
        {
            new BreadcrumbItem("Home", "/",
                    icon: Icons.Material.Filled.Home),
            new BreadcrumbItem("Dead Time Timer", "/dead-time/schedule", disabled: true,
                    icon: _deadTimeIcon)
        };

        #region Meta Structured Data 
        /// <summary>
        /// Null until the first BuildFaqData call, which fills it and keeps the array for the
        /// lifetime of the process.
        /// </summary>
        private static IEnumerable<FAQPageStructuredData.FaqPageItemModel> _faqData = null;

        private static IEnumerable<FAQPageStructuredData.FaqPageItemModel> BuildFaqData()
        {
            // The ??= builds the array only while the field is null, so later calls return the
            // same instance. These answers repeat the text of the description card, so keep both
            // in sync. Here the first answer joins its two paragraphs with a <br> inside the
            // string, while RenderDescription renders them as two separate MudText blocks.
            _faqData ??= new FAQPageStructuredData.FaqPageItemModel[]
            {
                new FAQPageStructuredData.FaqPageItemModel("What is Dead Time?",
                    "Dead Time is a special Session Battle mode in Stalcraft, where two teams of five players infiltrate a hidden laboratory, " +
                    "and capture energy cells and fight mutants and each other in a PvPvE battle.<br>" +
                    "Dead Time is similar to point capture mode in other games, but it also adds PvE threats like mutants into the mix. " +
                    "Players participating in the match don't use their own equipment, but instead pick one of the available classes, " +
                    "such as heavy gunner or healer - this way anyone can join and have equal playing field as their opponents."),
                new FAQPageStructuredData.FaqPageItemModel("What are rewards in Dead Time?",
                    "Dead Time offers a number of rewards, such as Spare Parts, Upgrade Tools, STRIKEs, Catalysts and more.")
            };
            return _faqData;
        }
        #endregion

        #region Layout
        /// <summary>
        /// Sequence numbers must stay fixed for each call site so that diffing can match frames
        /// between renders. Each child-content lambda gets its own builder, which is why numbering
        /// inside every lambda starts again at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageMeta>(0);
            builder.AddComponentParameter(1, "Title", AppTitleBuilder.StalcraftClanTitle("Dead Time Timer", 0, true));
            builder.AddComponentParameter(2, "Description", "Check Stalcraft's 'Dead Time' event timer and full schedule, adjusted to your local timezone!");
            // PageMeta's child content carries only structured data, here the breadcrumbs and the
            // cached FAQ list.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(meta =>
            {
                meta.OpenComponent<BreadcrumbsStructuredData>(0);
                meta.AddComponentParameter(1, "Items", _breadcrumbs);
                meta.CloseComponent();
                meta.OpenComponent<FAQPageStructuredData>(2);
                meta.AddComponentParameter(3, "Items", BuildFaqData());
                meta.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(4);
            builder.AddComponentParameter(5, "Spacing", 4);
            builder.AddComponentParameter(6, "Justify", Justify.Center);
            builder.AddComponentParameter(7, "Class", "flex-grow-1");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(0);
                grid.AddComponentParameter(1, "xs", 12);
                grid.AddComponentParameter(2, "Class", "d-flex flex-row justify-center");
                grid.AddAttribute(3, "ChildContent", (RenderFragment)(header =>
                    RenderText(header, 0, Typo.h1, null, text => text.AddContent(0, "Dead Time Timer"))));
                grid.CloseComponent();

                // The call order sets the card order on the page. Each card takes its own outer
                // sequence, 4 through 7, and RenderTimerCard wraps it in a region, so all four
                // share the same inner numbers without clashing.
                RenderTimerCard(grid, 4, StalcraftRegion.RU);
                RenderTimerCard(grid, 5, StalcraftRegion.EU);
                RenderTimerCard(grid, 6, StalcraftRegion.NA);
                RenderTimerCard(grid, 7, StalcraftRegion.SEA);

                // RenderSchedule is a static method group that converts to a RenderFragment, so
                // the card calls it when the card's content renders.
                RenderCard(grid, 8, RenderSchedule);

                // Numbers 9 to 12 sit between the schedule card (8) and the description card (13).
                // Content added here needs unused numbers that keep the ascending order.
                grid.OpenComponent<MudItem>(9);
                grid.AddComponentParameter(10, "xs", 12);
                grid.AddComponentParameter(11, "Class", "d-flex flex-row flex-wrap-reverse justify-center gap-1");
                // This is an instance method, unlike the other fragments, because it reads Loading
                // and binds its click callback to this component.
                grid.AddAttribute(12, "ChildContent", (RenderFragment)RenderSubscribeButton);
                grid.CloseComponent();

                RenderCard(grid, 13, RenderDescription);
            }));
            builder.CloseComponent();
        }

        private static void RenderSchedule(RenderTreeBuilder builder)
        {
            RenderText(builder, 0, Typo.h2, "mb-1 text-align-center", title =>
            {
                title.AddContent(0, "Full ");
                title.AddMarkupContent(1, "<b><i>Dead Time</i></b> Schedule");
            });

            // The timezone note appears only inside ClientOnly. Inside ServerOnly, RenderText gets
            // null content and therefore emits an empty MudText that has only margin and padding
            // classes.
            builder.OpenComponent<ClientOnly>(1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(client =>
                RenderText(client, 0, Typo.body2, "mb-5 text-align-center", text => text.AddContent(0, "All times are adjusted to your timezone"))));
            builder.CloseComponent();

            builder.OpenComponent<ServerOnly>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(server =>
                RenderText(server, 0, Typo.body2, "mb-5 pb-5", null)));
            builder.CloseComponent();

            // Each table item is xs 6 and md 3, which gives two tables per row on small screens
            // and all four in one row from md up.
            builder.OpenComponent<MudGrid>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(grid =>
            {
                RenderScheduleTable(grid, 0, StalcraftRegion.RU);
                RenderScheduleTable(grid, 1, StalcraftRegion.EU);
                RenderScheduleTable(grid, 2, StalcraftRegion.NA);
                RenderScheduleTable(grid, 3, StalcraftRegion.SEA);
            }));
            builder.CloseComponent();
        }

        private void RenderSubscribeButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            // Bound to Loading, so the button stays inactive until OnParametersSet clears the
            // loading state and the component re-renders.
            builder.AddComponentParameter(1, "Disabled", Loading);
            builder.AddComponentParameter(2, "EndIcon", _subscribeIcon);
            builder.AddComponentParameter(3, "Variant", Variant.Outlined);
            builder.AddComponentParameter(4, "Color", Color.Primary);
            // Passing this as the receiver makes the component re-render after the handler runs,
            // as with any EventCallback created for a component.
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSubscribeClicked));
            builder.AddComponentParameter(6, "Class", "button-under-emissions");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Get Discord Notifications")));
            builder.CloseComponent();
        }

        private static void RenderDescription(RenderTreeBuilder builder)
        {
            RenderText(builder, 0, Typo.h3, "mb-2", text => text.AddContent(0, "What is Dead Time?"));
            RenderText(builder, 1, Typo.body1, "mb-1", text => text.AddContent(0,
                "Dead Time is a special Session Battle mode in Stalcraft, where two teams of five players infiltrate a hidden laboratory, " +
                "and capture energy cells and fight mutants and each other in a PvPvE battle."));
            RenderText(builder, 2, Typo.body1, "mb-1", text => text.AddContent(0,
                "Dead Time is similar to point capture mode in other games, but it also adds PvE threats like mutants into the mix. " +
                "Players participating in the match don't use their own equipment, but instead pick one of the available classes, " +
                "such as heavy gunner or healer - this way anyone can join and have equal playing field as their opponents."));
            RenderText(builder, 3, Typo.body1, "mb-2", text =>
            {
                text.AddContent(0, "Dead Time offers a number of rewards, such as ");
                // Only this link passes autoFixName. RenderItemLink adds the AutoFixName parameter
                // only when the flag is true, so the other links keep the component's default.
                RenderItemLink(text, 1, "y3nmw", "Spare Parts", autoFixName: true);
                text.AddContent(2, ", ");
                RenderItemLink(text, 3, "4q7pl", "Upgrade Tools");
                text.AddContent(4, ", ");
                RenderItemLink(text, 5, "6w59j", "STRIKEs");
                text.AddContent(6, ", Catalysts and more.");
            });

            builder.OpenComponent<MudStack>(4);
            builder.AddComponentParameter(5, "AlignItems", AlignItems.Center);
            builder.AddComponentParameter(6, "Justify", Justify.Center);
            builder.AddComponentParameter(7, "Row", true);
            builder.AddComponentParameter(8, "Class", "video-container");
            // AddMarkupContent inserts the iframe string unescaped. The MudStack row centres it
            // inside the video-container class.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(video => video.AddMarkupContent(0, _tutorialVideo)));
            builder.CloseComponent();
        }

        /// <summary>
        /// xs 12 with md 6 gives one timer card per row on small screens and two per row from md
        /// up, so the four regions fill two rows.
        /// </summary>
        private static void RenderTimerCard(RenderTreeBuilder builder, int sequence, StalcraftRegion region)
        {
            // The region scopes the numbers 0 to 3 below to this call. Callers can then use the
            // helper several times with different outer sequences.
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", 6);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<NextDeadTimeTimerCard>(0);
                item.AddComponentParameter(1, "Region", region);
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Works like RenderTimerCard, but it renders a DeadTimeScheduleTable at a narrower width
        /// inside the schedule card's nested grid.
        /// </summary>
        private static void RenderScheduleTable(RenderTreeBuilder builder, int sequence, StalcraftRegion region)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 6);
            builder.AddComponentParameter(2, "md", 3);
            builder.AddComponentParameter(3, "xl", 3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<DeadTimeScheduleTable>(0);
                item.AddComponentParameter(1, "Region", region);
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps any fragment in a full-width grid item holding a flat card (elevation 0) and card
        /// content. The schedule and description sections both use it.
        /// </summary>
        private static void RenderCard(RenderTreeBuilder builder, int sequence, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudCard>(0);
                item.AddComponentParameter(1, "Elevation", 0);
                item.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardContent>(0);
                    card.AddAttribute(1, "ChildContent", content);
                    card.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// A null cssClass leaves out the Class parameter, and null content leaves out
        /// ChildContent, which yields an empty text element. Skipped sequence numbers are allowed,
        /// because each remaining frame keeps its fixed number.
        /// </summary>
        private static void RenderText(RenderTreeBuilder builder, int sequence, Typo typo, string cssClass, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", typo);
            if (cssClass != null)
                builder.AddComponentParameter(2, "Class", cssClass);
            if (content != null)
                builder.AddAttribute(3, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The item ID goes to StalcraftItemLink unchanged, and the display text becomes the link's
        /// child content.
        /// </summary>
        private static void RenderItemLink(RenderTreeBuilder builder, int sequence, string itemID, string text, bool autoFixName = false)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<StalcraftItemLink>(0);
            builder.AddComponentParameter(1, "ItemID", itemID);
            if (autoFixName)
                builder.AddComponentParameter(2, "AutoFixName", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(link => link.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }
        #endregion

        /// <summary>
        /// The subscribe button's click handler moves the browser to the webhook notification setup
        /// route through the base class's Navigation.
        /// </summary>
        private void OnSubscribeClicked() =>
            Navigation.NavigateTo("/dead-time/notifications/discord-webhook");

        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }

        [Inject]
        private IResponseOverride ResponseOverride { get; set; }

        [Inject]
        private Utilities.ICdnUrlResolver CdnUrlResolver { get; set; }
        
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Base processing runs first. Then the loading state is turned off through the base
        /// class's ToggleLoading, which is what the subscribe button's Disabled parameter reads.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            ToggleLoading(false);
        }
    }
}
