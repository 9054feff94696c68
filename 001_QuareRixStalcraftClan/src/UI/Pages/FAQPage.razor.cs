/*
 * Backs the FAQ page at the /faq route, giving the component injected services, an
 * expand-by-default parameter and two static tables: the breadcrumb trail and the
 * question-and-answer pairs. Both tables are static readonly, so every render and every user of
 * the page shares one instance.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using MudBlazor;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.StalcraftClan.Utilities.Sitemap;

namespace QuareRix.StalcraftClan.UI.Pages
{
    [Sitemap(LastModified = "2023-12-20", Priority = 0.3f)]
    [Route("/faq")]
    public partial class FAQPage : ComponentBase
    {
        /// <summary>
        /// The Blazor renderer fills these injected properties after construction, so they are
        /// still null inside the constructor.
        /// </summary>
        [Inject]
        private IDialogService Dialogs { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        
        [Inject]
        private StalcraftClan.Security.ITypedAuthorizationService AuthService { get; set; }
        
        /// <summary>
        /// A parent that passes no value gets true.
        /// </summary>
        [Parameter]
        public bool ExpandInitially { get; set; } = true;

        /// <summary>
        /// The true argument on the FAQ crumb marks the current page's entry as disabled, while
        /// Home stays a link.
        /// </summary>
        private static readonly List<BreadcrumbItem> _breadcrumbs = new List<BreadcrumbItem>()
        {
            new BreadcrumbItem("Home", "/", icon: AppIcons.Home),
            new BreadcrumbItem("FAQ", "/faq", true, AppIcons.FAQQuestionMark)
        };
        /// <summary>
        /// The answers contain raw HTML such as &lt;br&gt; and &lt;b&gt;, so they must be rendered
        /// as markup rather than escaped text. The strings are built once, when the type
        /// initializes, from AppInfo values.
        /// </summary>
        private static readonly IEnumerable<UI.Components.Meta.FAQPageStructuredData.FaqPageItemModel> _faqData = new[]
        {
            new UI.Components.Meta.FAQPageStructuredData.FaqPageItemModel(
                question: "What is " + AppInfo.Name + "?",
                answer: $"{AppInfo.Domain} is a website with various resources and tools for MMOFPS game Stalcraft. On {AppInfo.Name} you can find a clan on your server region and your faction, find and compare Stalcraft players, check their faction and clan histories, track emissions and much much more!" +
                    $"<br>This is a small hobby project. It's developed by {AppInfo.AuthorName} and is not affiliated with EXBO in any way."),
            new UI.Components.Meta.FAQPageStructuredData.FaqPageItemModel(
                question: "What is Open World PvP Score?",
                answer: $"Open World PvP Score is {AppInfo.Name}'s attempt to estimate how well a player does in open world PvP." +
                    $"<br>This stat takes kills, assists, and certain deaths to calculate a score. It does <b>NOT</b> count death from anomalies.")
        };
    }
}
