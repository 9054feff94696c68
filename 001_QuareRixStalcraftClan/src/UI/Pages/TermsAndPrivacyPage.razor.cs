/*
 * Renders a static Terms of Service and Privacy Policy page as a Blazor component, building its
 * whole render tree in code rather than markup. BuildRenderTree first emits page metadata (a title
 * plus breadcrumb structured data) and then a container holding visible breadcrumbs and two
 * expansion panels. Each panel's body comes from one of the two content builders, which assemble
 * text, headings, lists and links through a small set of static helpers. Every helper takes a base
 * sequence number and uses fixed offsets above it, so callers space their calls by ten to keep
 * sequence numbers from colliding. Only the cookie consent provider among the injected services is
 * read, for the "change cookie settings" link.
 */
using MudBlazor;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QuareRix.StalcraftClan.Utilities.Sitemap;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.UI.Components.Meta;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Components.Common;

namespace QuareRix.StalcraftClan.UI.Pages
{
    /// <summary>
    /// The page is reachable at this path, which is also the href of the current breadcrumb and the
    /// base of the in-page "#privacy" links, so all of them must change together.
    /// </summary>
    [Route("/terms-and-privacy")]
    [Sitemap(Priority = 0.1f, LastModified = "2023-11-09")]
    public class TermsAndPrivacyPage : ComponentBase
    {
        /// <summary>
        /// Added as a valueless attribute to the raw div, ul, li and b elements this class opens
        /// itself, so that style rules keyed on this attribute match them. Elements rendered inside
        /// the MudBlazor components get it only where the code adds it explicitly.
        /// </summary>
        private const string CssScope = "b-z3ty5hr5ao";

        /// <summary>
        /// Static and shared by every instance of the page, and handed to both the structured-data
        /// component and the visible breadcrumbs, so any change here shows in both places. The
        /// third constructor argument is MudBlazor's disabled flag: it is true only for the last
        /// item, the current page, so that item is not rendered as a clickable link.
        /// </summary>
        private static readonly List<BreadcrumbItem> _breadcrumbs = new List<BreadcrumbItem>()
        {
            new BreadcrumbItem("Home", "/", false, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z\"/>"),
            new BreadcrumbItem("Terms and Privacy", "/terms-and-privacy", true, "<path d=\"M0,0h24v24H0V0z\" fill=\"none\"/><g><path d=\"M19.5,3.5L18,2l-1.5,1.5L15,2l-1.5,1.5L12,2l-1.5,1.5L9,2L7.5,3.5L6,2v14H3v3c0,1.66,1.34,3,3,3h12c1.66,0,3-1.34,3-3V2 L19.5,3.5z M19,19c0,0.55-0.45,1-1,1s-1-0.45-1-1v-3H8V5h11V19z\"/><rect height=\"2\" width=\"6\" x=\"9\" y=\"7\"/><rect height=\"2\" width=\"2\" x=\"16\" y=\"7\"/><rect height=\"2\" width=\"6\" x=\"9\" y=\"10\"/><rect height=\"2\" width=\"2\" x=\"16\" y=\"10\"/></g>")
        };

        /// <summary>
        /// Supplies the handler for the cookie settings link at the end of the privacy policy.
        /// </summary>
        [Inject]
        private ICookieConsentProvider CookieConsentProvider { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// The default of true means both panels open on first render. It is passed to each panel's
        /// Expanded, so changing it later also opens or closes the panels already created.
        /// </summary>
        [Parameter]
        public bool ExpandInitially { get; set; } = true;

        /// <summary>
        /// Top-level siblings use sequence numbers 0 to 5: PageMeta takes 0 to 2 and the container
        /// takes 3 to 5. Numbering restarts at 0 inside every RenderFragment lambda, because each
        /// lambda writes into its own builder region.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // PageMeta is closed before the container opens, so it is a sibling of the visible
            // content and not part of it.
            builder.OpenComponent<PageMeta>(0);
            builder.AddComponentParameter(1, "Title", AppTitleBuilder.StalcraftClanTitle("Terms and Privacy", 0, true));
            // The fragment's parameter is named meta to keep its builder apart from the outer
            // builder; writing to the outer builder here would put frames in the wrong place.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(meta =>
            {
                meta.OpenComponent<BreadcrumbsStructuredData>(0);
                // The explicit cast passes the shared list typed as a sequence. The visible
                // breadcrumbs below take the same list without a cast.
                meta.AddComponentParameter(1, "Items", (IEnumerable<BreadcrumbItem>)_breadcrumbs);
                meta.CloseComponent();
            }));
            builder.CloseComponent();

            // The "mt-4" class is handed to MudContainer as a parameter, not as a raw attribute.
            builder.OpenComponent<MudContainer>(3);
            builder.AddComponentParameter(4, "Class", "mt-4");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenElement(0, "div");
                // Only the wrapping div gets the scope attribute at this level. MudBreadcrumbs and
                // MudExpansionPanels render their own markup and do not receive it.
                container.AddAttribute(1, CssScope);
                container.OpenComponent<MudBreadcrumbs>(2);
                container.AddComponentParameter(3, "Items", _breadcrumbs);
                container.CloseComponent();
                container.OpenComponent<MudExpansionPanels>(4);
                // With MultiExpansion on, opening one panel does not close the other. Combined
                // with ExpandInitially both panels start open, so both documents are visible at
                // once.
                container.AddComponentParameter(5, "MultiExpansion", true);
                container.AddAttribute(6, "ChildContent", (RenderFragment)(panels =>
                {
                    // Each panel uses base sequence 0 or 10 and AddPanel adds offsets 0 to 4, so
                    // the gap of ten keeps the two ranges apart. The id values "terms" and
                    // "privacy" are what the in-page "#privacy" links point to.
                    AddPanel(panels, 0, "terms", "Terms of Service", BuildTermsOfService);
                    AddPanel(panels, 10, "privacy", "Privacy Policy", BuildPrivacyPolicy);
                }));
                container.CloseComponent();
                container.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the Terms of Service body inside the first panel. Its top-level calls step the
        /// sequence by ten, which leaves room for the helpers' offsets of up to five; nested
        /// lambdas start again from 0.
        /// </summary>
        private void BuildTermsOfService(RenderTreeBuilder builder)
        {
            AddParagraph(builder, 0, "Last updated: November 09, 2023");
            // Passing AppInfo.Name as its own part lets the string overload render the pieces as
            // consecutive text frames with no explicit concatenation. The displayed text reads as
            // a single sentence.
            AddParagraph(builder, 10, "Welcome to my website. If you continue to browse and use this website, you are agreeing to comply with and be bound by the following terms of service, which together with our privacy policy govern ", AppInfo.Name, "'s relationship with you in relation to this website. If you disagree with any part of these terms of service, please do not use this website.");

            AddHeading(builder, 20, Typo.h2, "mt-4", "Definitions");
            AddParagraph(builder, 30, "The term '", AppInfo.Name, "' or '", AppInfo.AuthorName, "' or 'us' or 'we' or 'I' refers to the owner of the website.");
            AddParagraph(builder, 40, "The term 'you' refers to the user or viewer of this website.");
            // A lambda is used wherever a link has to sit inside the text, since the string
            // overload only accepts plain strings.
            AddParagraph(builder, 50, content =>
            {
                content.AddContent(0, "The term 'service' refers to the website ");
                // AddLink at base 1 uses sequences 1 to 6, so the next text frame starts at 10 to
                // stay above that range.
                AddLink(content, 1, "/", AppInfo.URL);
                content.AddContent(10, " and all its provided features.");
            });
            AddParagraph(builder, 60, "The term 'UGC' or 'user generated content' refers to any content uploaded and generated by You and other ", AppInfo.Name, " users.");
            AddParagraph(builder, 70, "The term 'cookies' or 'local storage' refers to small files that are placed on Your computer, mobile device or any other device by a website, containing the details of Your browsing history on that website among its many uses.");
            AddParagraph(builder, 80, "The term 'ToS' or 'terms' refers to the following Terms of Service.");

            AddHeading(builder, 90, Typo.h2, "mt-4", "Acknowledgment");
            AddParagraph(builder, 100, "Using ", AppInfo.Name, " is at-will and can be terminated at any time by either us or you for any reason. By using ", AppInfo.Name, ", you agree to be bound by these ToS. If you do not agree to be so bound, you are not authorized to use the Site or any of the provided features or integrations. These ToS are a legal contract between you and ", AppInfo.Name, " and govern your access to and use of the Site   together with any services offered through the Site.");
            AddParagraph(builder, 110, AppInfo.Name, " is a hobby project is not affiliated with EXBO in any way.");
            // Inside this lambda the sequence numbers run 0, 1, link 2 (which takes 2 to 7), 10,
            // link 11 (which takes 11 to 16) and 20. Every text frame lands above the range of the
            // link before it.
            AddParagraph(builder, 120, content =>
            {
                content.AddContent(0, AppInfo.Name);
                content.AddContent(1, " reserves the right to modify these ToS and ");
                AddLink(content, 2, "/terms-and-privacy#privacy", "Privacy Policy");
                content.AddContent(10, " at any time without prior notice. You should visit the Site from time to time to review the current ToS. By using the Site subsequent to any modification of these ToS and ");
                AddLink(content, 11, "/terms-and-privacy#privacy", "Privacy Policy");
                content.AddContent(20, ", you agree to be bound by such modification(s).");
            });

            AddHeading(builder, 130, Typo.h2, "mt-4", "License");
            AddParagraph(builder, 140, AppInfo.Name, " hereby grants you a revocable and nonexclusive right and license to use ", AppInfo.Name, " Site (including any underlying software) and included features in a manner that is   consistent with the other terms in these ToS and ", AppInfo.Name, "’s intended purposes. ", AppInfo.Name, " reserves the right to terminate this License for any or no reason and at any time without notice to you, including, but not limited to, for breach of any term contained in these ToS.");

            // Only some headings pass an id ("website-content" here, "cookies" in the privacy
            // policy), which gives those sections an anchor a URL fragment can target.
            AddHeading(builder, 150, Typo.h2, "mt-4", "Website Content", "website-content");
            AddParagraph(builder, 160, "The content on this website may be provided by Stalcraft API, as well as ", AppInfo.Name, " admins and other ", AppInfo.Name, " users.");
            AddParagraph(builder, 170, AppInfo.Name, " does not warrant or guarantee the accuracy, completeness, timeliness, merchantability or fitness for a particular purpose of the information and data contained on the Site. In no event shall ", AppInfo.Name, " be liable to you or anyone else for any decision made or action taken by you in reliance of any information or data found on the Site.");
            AddParagraph(builder, 180, AppInfo.Name, " may include user generated content. We hold no liability or responsibility over UGC.");
            AddParagraph(builder, 190, "All content is subject to be changed, moved or removed at any time without prior notice. This includes both UGC and not-UGC content.");
            AddParagraph(builder, 200, "We reserve the right to use advertisements or other forms of monetization on any content (UGC and not-UGC) displayed by or submitted to the website.");

            AddHeading(builder, 210, Typo.h3, "mt-3", "Links to Other Websites");
            AddParagraph(builder, 220, "Our Service may contain links to third-party websites or services that are not owned or controlled by ", AppInfo.Name, ".");
            AddParagraph(builder, 230, "We have no control over, and assume no responsibility for, the content, privacy policies, or practices of any third party websites or services. You further acknowledge and agree that We  shall not be responsible or liable, directly or indirectly, for any damage or loss caused or alleged to be caused by or in connection with the use of or reliance on any such content, goods or services   available on or through any such websites or services.");
            AddParagraph(builder, 240, "We strongly advise You to read the terms and conditions and privacy policies of any third-party websites or services that You visit.");

            AddHeading(builder, 250, Typo.h2, "mt-4", "Prohibited Conduct");
            // The list is emitted in the same MudText content as the lead sentence. The trailing
            // "\n" in that sentence is plain text, and in normal HTML flow it renders as
            // whitespace, not a line break.
            AddParagraph(builder, 260, content =>
            {
                content.AddContent(0, "In connection with your access and/or use of the Site or any Site services, you agree not to:\n");
                // AddList at base 1 takes sequences 1 to 3, and the item lambdas inside begin
                // again at 0.
                AddList(content, 1, items =>
                {
                    AddListItem(items, 0, "Use the service to harm yourself or others. This includes, but is not limited to, harassment, bullying or promoting hatred towards any other user or user group on ", AppInfo.Name, " or Stalcraft game.");
                    AddListItem(items, 10, item =>
                    {
                        item.AddContent(0, "Spread any information that is disallowed by ");
                        // External links pass a target but no rel, so only the Target slot is
                        // filled. In that case the rel slot at sequence + 3 is skipped, which is
                        // permitted because sequence numbers must only increase.
                        AddLink(item, 1, "https://exbo.net/", "EXBO", "_blank");
                        item.AddContent(10, " or ");
                        AddLink(item, 11, "https://stalcraft.net/", "Stalcraft", "_blank");
                        item.AddContent(20, ".");
                    });
                    AddListItem(items, 20, item =>
                    {
                        item.AddContent(0, "Promote cheating in, exploting or abusing the game ");
                        AddLink(item, 1, "https://stalcraft.net/", "Stalcraft", "_blank");
                        item.AddContent(10, " in any way.");
                    });
                    AddListItem(items, 30, "Violate any federal, state, or local laws or regulations.");
                    AddListItem(items, 40, "Upload/post anything that imposes an unreasonable or disproportionately large strain on ", AppInfo.Name, "’s network or computer infrastructure.");
                    AddListItem(items, 50, "Engage in any behavior that is designed to hack into or gain unauthorized access to protected areas of the Site and/or ", AppInfo.Name, "’s computers, servers or networks, and/or any computers or systems used by  other users of the Site.");
                    AddListItem(items, 60, "Upload/post anything that could destroy, damage, or impair any portion of the Site or any computers, systems, hardware, or software used by ", AppInfo.Name, " or other users.");
                    AddListItem(items, 70, "Make unauthorized attempts to modify any information stored on the Site.");
                    AddListItem(items, 80, "Make attempts to defeat or circumvent security features, or to utilize the Site for any other purpose other than its intended purposes.");
                    AddListItem(items, 90, "Discuss, incite, or promote illegal activity.");
                    AddListItem(items, 100, "Upload/post any unsolicited or unauthorized advertising, promotional materials, spam emails, chain letters, pyramid schemes, or any other form of such solicitations.");
                    AddListItem(items, 110, "Use any automated technology such as a robot, spider, or scraper to access, scrape, or data mine the Site.");
                    AddListItem(items, 120, "Use the Site to send spam or unsolicited bulk email.");
                    AddListItem(items, 130, "Upload/post any false or misleading information or content through the Site.");
                });
            });
            AddParagraph(builder, 270, "We reserve right to terminate, ban, hide or delete any content on the website, any clans, your account, as well as your access to the service.");
            AddParagraph(builder, 280, AppInfo.Name, " makes no guarantees to monitor and/or remove any UGC.");
            AddParagraph(builder, 290, "We may terminate or suspend Your access immediately, without prior notice or liability, for any reason whatsoever, including without limitation if You breach these Terms of Service. Upon termination, Your right to use the Service will cease immediately.");
            AddParagraph(builder, 300, "By accepting these ToS, you waive and hold harmless ", AppInfo.Name, " from any claims resulting from any action taken by ", AppInfo.Name, " during or as a result of ", AppInfo.Name, "’s investigation and/or  from any actions taken as a consequence of investigations by either ", AppInfo.Name, " or law enforcement related to your use of the Site.");

            AddHeading(builder, 310, Typo.h2, "mt-4", "Limitation of Liability");
            AddParagraph(builder, 320, "To the maximum extent permitted by applicable law, in no event shall We or Our suppliers be liable for any special, incidental, indirect, or consequential damages whatsoever (including, but not limited to, damages for loss of profits, loss of data or other information, for business interruption, for personal injury, loss of privacy arising out of or in any way related to the use of or inability to use the Service, third-party software and/or third-party hardware used with the Service, or otherwise in connection with any provision of this Terms), even if ", AppInfo.Name, " or any supplier has been advised of the possibility of such damages and even if the remedy fails of its essential purpose.");
            AddParagraph(builder, 330, "Your use of any information or materials on this website is entirely at your own risk, for which we shall not be liable. It shall be your own responsibility to ensure that any products, services or information available through this website meet your specific requirements.");

            AddHeading(builder, 340, Typo.h2, "mt-4", "\"AS IS\" and \"AS AVAILABLE\" Disclaimer");
            AddParagraph(builder, 350, "The Service is provided to You \"AS IS\" and \"AS AVAILABLE\" and with all faults and defects without warranty of any kind. To the maximum extent permitted under applicable law, ", AppInfo.Name, ", on its own behalf and on behalf of its Affiliates and its and their respective licensors and service providers, expressly disclaims all warranties, whether express, implied, statutory or otherwise, with respect to the Service, including all implied warranties of merchantability, fitness for a particular purpose, title and non-infringement, and warranties that may arise out of course of dealing, course of  performance, usage or trade practice. Without limitation to the foregoing, ", AppInfo.Name, " provides no warranty or undertaking, and makes no representation of any kind that the Service will meet Your requirements, achieve any intended results, be compatible or work with any other software, applications, systems or services, operate without interruption, meet any performance or reliability standards or be error free or that any errors or defects can or will be corrected.");
            AddParagraph(builder, 360, "Without limiting the foregoing, neither ", AppInfo.Name, " nor any of the ", AppInfo.Name, "'s provider makes any representation or warranty of any kind, express or implied: (i) as to the operation or availability of the Service, or the information, content, and materials or products included thereon; (ii) that the Service will be uninterrupted or error-free; (iii) as to the accuracy, reliability, or  currency of any information or content provided through the Service; or (iv) that the Service, its servers, the content, or e-mails sent from or on behalf of ", AppInfo.Name, " are free of viruses, scripts, trojan  horses, worms, malware, timebombs or other harmful  components.");
            AddParagraph(builder, 370, "Some jurisdictions do not allow the exclusion of certain types of warranties or limitations on applicable statutory rights of a consumer, so some or all of the above exclusions and limitations may not apply to You. But in such a case the exclusions and limitations set forth in this section shall be applied to the greatest extent enforceable under applicable law.");

            AddHeading(builder, 380, Typo.h2, "mt-4", "Governing Law");
            AddParagraph(builder, 390, "The laws of the United Kingdom, excluding its conflicts of law rules, shall govern this Terms and Your use of the Service. Your use of the Application may also be subject to other local, state, national, or international laws.");
            AddHeading(builder, 400, Typo.h3, "mt-3", "Disputes Resolution");
            AddParagraph(builder, 410, "If You have any concern or dispute about the Service, You agree to first try to resolve the dispute informally by contacting ", AppInfo.AuthorName, ".");

            AddHeading(builder, 420, Typo.h2, "mt-4", "Translation Interpretation");
            AddParagraph(builder, 430, "These Terms of Service may have been translated if We have made them available to You on this Service.\nYou agree that the original English text shall prevail in the case of a dispute.");

            AddHeading(builder, 440, Typo.h2, "mt-4", "Contact Us");
            AddParagraph(builder, 450, content =>
            {
                content.AddContent(0, "If you have any questions about these Terms of Service, You can contact us by visiting our Discord: ");
                // This is the only call here that passes both a target and a rel. The same invite
                // value serves as both the href and the visible link text.
                AddLink(content, 1, AppInfo.DiscordInvite, AppInfo.DiscordInvite, "_blank", "external nofollow noopener");
            });
        }

        /// <summary>
        /// Builds the Privacy Policy body inside the second panel, following the same sequencing
        /// scheme as the terms. Its final paragraph is the only content on the page that carries an
        /// event handler instead of static text or links.
        /// </summary>
        private void BuildPrivacyPolicy(RenderTreeBuilder builder)
        {
            // The lead sentence is split into AppInfo.Name at 0 and the rest at 1 so the list can
            // follow at base 2 (taking 2 to 4) within the same fragment.
            AddParagraph(builder, 0, content =>
            {
                content.AddContent(0, AppInfo.Name);
                content.AddContent(1, " allows you to login securely through your EXBO/Stalcraft account. By logging in you agree that we store data on our servers, as well as on your device through the use of Cookies or similar technologies, and that we can store any of the following data:\n");
                AddList(content, 2, items =>
                {
                    AddListItem(items, 0, "Your EXBO account ID, login name or display name;");
                    AddListItem(items, 10, "Your provider (such as, but not limited to, Steam or VK) account ID, login name or display name;");
                    AddListItem(items, 20, "IDs, names and server regions (such as, but not limited to, EU or NA or SEA or RU) of all of your Stalcraft characters;");
                    AddListItem(items, 30, "Any details about your characters' clan membership information;");
                    AddListItem(items, 40, "Any details about the clans that your characters are members of;");
                    AddListItem(items, 50, item =>
                    {
                        item.AddContent(0, "Any other data provided to us through Stalcraft API service, which documentation is available at ");
                        AddLink(item, 1, "https://eapi.stalcraft.net/", "https://eapi.stalcraft.net/", "_blank");
                        item.AddContent(10, ";");
                    });
                    AddListItem(items, 60, "Any data that you willingly provide to us manually when using the website.");
                });
            });
            AddParagraph(builder, 10, "All data about your EXBO/Stalcraft account and Stalcraft characters is provided by EXBO. The data might be collected regularly and stored for historical purposes.");
            AddParagraph(builder, 20, AppInfo.Name, " might also temporarily store your IP address. The IP addresses are used to ensure security and prevent abuse of the service.");
            AddParagraph(builder, 30, content =>
            {
                content.AddContent(0, "We use the data for:\n");
                AddList(content, 1, items =>
                {
                    AddListItem(items, 0, "personalization of content, such as selected language and region, as well as displaying information relevant to You, such as your clans, characters or other Stalcraft-related or ", AppInfo.Name, "-related information;");
                    AddListItem(items, 10, "providing historical data for the purpose of analytics;");
                    AddListItem(items, 20, "setup and management of your ", AppInfo.Name, " account;");
                    AddListItem(items, 30, "providing Stalcraft and ", AppInfo.Name, "-related services;");
                    AddListItem(items, 40, "communications;");
                    AddListItem(items, 50, "performance auditing, debugging and development;");
                    AddListItem(items, 60, "sharing publicly available customizable content, such as clan and character information;");
                    AddListItem(items, 70, "legal obligations;");
                });
            });
            AddParagraph(builder, 40, content =>
            {
                content.AddContent(0, "We may share certain information:\n");
                AddList(content, 1, items =>
                {
                    // The label is rendered bold and the text follows immediately, so any
                    // separator such as " - " or ": " has to be written at the start of the text
                    // argument.
                    AddLabeledListItem(items, 0, "With Service Providers", " - We may share Your personal information with Service Providers to monitor and analyze the use of the Service.");
                    AddLabeledListItem(items, 10, "With other users", " - when You share personal information or otherwise interact in the public areas with other users, such information may be viewed by all users and may be publicly distributed outside.");
                    AddLabeledListItem(items, 20, "With Your consent", " - We may disclose Your personal information for any other purpose with Your consent.");
                    // AddLabeledListItem takes a single text string with no params overload, so
                    // AppInfo.Name has to be concatenated into it here.
                    AddLabeledListItem(items, 30, "As per legal requirements", " - We may disclose Your Personal Data in the good faith belief that such action is necessary to: comply with a legal obligation; Protect and defend the rights or property of the " + AppInfo.Name + "; Prevent or investigate possible wrongdoing in connection with the Service; Protect the personal safety of Users of the Service or the public; Protect against legal liability.");
                });
            });

            AddHeading(builder, 50, Typo.h3, "mt-4", "Data Security");
            AddParagraph(builder, 60, "The security of Your Personal Data is important to Us, but remember that no method of transmission over the Internet, or method of electronic storage is 100% secure. While We strive to use commercially acceptable means to protect Your Personal Data, We cannot guarantee its absolute security, and will not be held liable in case of security a breach or other data security malfunction or problem.");

            AddHeading(builder, 70, Typo.h3, "mt-4", "Children's Privacy");
            AddParagraph(builder, 80, "Our Service does not address anyone under the age of 13. We do not knowingly collect personally identifiable information from anyone under the age of 13. If You are a parent or guardian and You are aware that Your child has provided Us with Personal Data, please contact Us. If We become aware that We have collected Personal Data from anyone under the age of 13 without verification of parental  consent, We take steps to remove that information from Our servers.");
            AddParagraph(builder, 90, "If We need to rely on consent as a legal basis for processing Your information and Your country requires consent from a parent, We may require Your parent's consent before We collect and use that information.");

            // The "cookies" id on this heading gives the cookie section an anchor a URL fragment
            // can target.
            AddHeading(builder, 100, Typo.h3, "mt-4", "Cookies and Similar Technologies", "cookies");
            AddParagraph(builder, 110, content =>
            {
                content.AddContent(0, AppInfo.Name);
                content.AddContent(1, " uses cookies and similar technologies to store certain information and enhance the experience. The services use the following types of cookies:\n");
                AddList(content, 2, items =>
                {
                    AddLabeledListItem(items, 0, "Required Cookies", ": These are required for services to function. If you try to use tools to disable these cookies, parts of the services may not work properly.");
                    AddLabeledListItem(items, 10, "Preference Cookies", ": These help us provide enhanced functionality on the services like remembering region and other interface preferences. Disabling these could affect some service functionality.");
                    AddLabeledListItem(items, 20, "Analytics Cookies", ": These allow us or our third-party analytics providers to learn how you and others use and engage with the services so we can understand and improve them.");
                });
            });
            AddParagraph(builder, 120, content =>
            {
                content.AddContent(0, "We use cookies, local storage and similar technologies for following reasons:\n");
                AddList(content, 1, items =>
                {
                    AddLabeledListItem(items, 0, "To provide and maintain our Service", ", including monitoring the usage of this Service.");
                    AddLabeledListItem(items, 10, "To improve loading times", " on your subsequent visits.");
                    AddLabeledListItem(items, 20, "To manage your account and session", " - to manage your login session as a user of the Service.");
                    AddLabeledListItem(items, 30, "To enable integrations", " - such as, but not limited to, any Discord-related, EXBO-related and Stalcraft-related integrations, enabled by logging in or on your demand.");
                    AddLabeledListItem(items, 40, "To enable customization", " - such as letting you change interface, region and other settings, as well as remember your previous choices for subsequent visits.");
                    AddLabeledListItem(items, 50, "For other purposes", " - We may use Your information for other purposes, such as data analysis, identifying usage trends, determining the effectiveness of our promotional campaigns and to evaluate and     improve our Service, products, services, marketing and your experience.");
                });
            });
            // This paragraph builds a MudLink by hand and does not use AddLink, because AddLink
            // only sets Href and cannot attach a click handler.
            AddParagraph(builder, 130, content =>
            {
                content.AddContent(0, "If you wish to change your current cookie settings, click ");
                content.OpenComponent<MudLink>(1);
                content.AddComponentParameter(2, "Typo", Typo.inherit);
                // Creating the callback with this page as the receiver makes Blazor re-render the
                // page after the handler runs. The popup itself is opened by the cookie consent
                // provider, not by this component.
                content.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CookieConsentProvider.RequestPopup));
                // Texts wraps the link label in a RenderFragment, which is the type ChildContent
                // expects. A bare string would be the wrong type here.
                content.AddAttribute(4, "ChildContent", Texts("here"));
                content.CloseComponent();
                content.AddContent(5, ".");
            });
        }

        /// <summary>
        /// Takes sequences from the base up to base + 4, so consecutive panels need bases at least
        /// five apart. Expanded is read from ExpandInitially on every render, so the panel follows
        /// the current parameter value each time the page re-renders.
        /// </summary>
        private void AddPanel(RenderTreeBuilder builder, int sequence, string id, string text, RenderFragment content)
        {
            builder.OpenComponent<MudExpansionPanel>(sequence);
            builder.AddComponentParameter(sequence + 1, "id", id);
            builder.AddComponentParameter(sequence + 2, "Expanded", ExpandInitially);
            builder.AddComponentParameter(sequence + 3, "Text", text);
            builder.AddAttribute(sequence + 4, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each part becomes its own text frame. On an empty array the fragment renders nothing.
        /// </summary>
        private static RenderFragment Texts(params string[] parts) => builder =>
        {
            // Every part reuses sequence 0. Blazor allows this for repeated frames emitted in a
            // loop, much like a foreach in markup, and matches them by position when diffing.
            foreach (string part in parts)
                builder.AddContent(0, part);
        };

        /// <summary>
        /// Uses base to base + 4. The id slot at base + 3 is filled only when an id is given, and
        /// ChildContent stays at base + 4 either way so its sequence number does not shift.
        /// </summary>
        private static void AddHeading(RenderTreeBuilder builder, int sequence, Typo typo, string cssClass, string text, string id = null)
        {
            builder.OpenComponent<MudText>(sequence);
            builder.AddComponentParameter(sequence + 1, "Typo", typo);
            builder.AddComponentParameter(sequence + 2, "Class", cssClass);
            if (id != null)
                builder.AddComponentParameter(sequence + 3, "id", id);
            builder.AddAttribute(sequence + 4, "ChildContent", Texts(text));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps the given fragment in a MudText with body1 typography, using base to base + 2.
        /// Both paragraph overloads end up here.
        /// </summary>
        private static void AddParagraph(RenderTreeBuilder builder, int sequence, RenderFragment content)
        {
            builder.OpenComponent<MudText>(sequence);
            builder.AddComponentParameter(sequence + 1, "Typo", Typo.body1);
            builder.AddAttribute(sequence + 2, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// Turns plain strings into a fragment through Texts, so every part is rendered in order
        /// inside a single body1 MudText.
        /// </summary>
        private static void AddParagraph(RenderTreeBuilder builder, int sequence, params string[] parts)
            => AddParagraph(builder, sequence, Texts(parts));

        /// <summary>
        /// Uses base to base + 5. rel and target are optional and each keeps its fixed slot when
        /// present, so calls with and without them can sit next to each other in the same lambda.
        /// For example, a link at base 11 occupies 11 to 16.
        /// </summary>
        private static void AddLink(RenderTreeBuilder builder, int sequence, string href, string text, string target = null, string rel = null)
        {
            builder.OpenComponent<MudLink>(sequence);
            builder.AddComponentParameter(sequence + 1, "Typo", Typo.inherit);
            builder.AddComponentParameter(sequence + 2, "Href", href);
            // rel is passed as a component parameter named "rel", not through a dedicated MudLink
            // property, so it is set only when the caller asks for it.
            if (rel != null)
                builder.AddComponentParameter(sequence + 3, "rel", rel);
            if (target != null)
                builder.AddComponentParameter(sequence + 4, "Target", target);
            builder.AddAttribute(sequence + 5, "ChildContent", Texts(text));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits a raw ul element and places the item fragment inside it, taking base to base + 2.
        /// </summary>
        private static void AddList(RenderTreeBuilder builder, int sequence, RenderFragment items)
        {
            builder.OpenElement(sequence, "ul");
            // The scope attribute goes on the raw list element so style rules keyed on it apply to
            // the list.
            builder.AddAttribute(sequence + 1, CssScope);
            // The items fragment is rendered inline as child content of the ul element, not
            // through a component.
            builder.AddContent(sequence + 2, items);
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps a fragment in an li element that carries the scope attribute, taking base to base
        /// + 2. The string overload below goes through here as well.
        /// </summary>
        private static void AddListItem(RenderTreeBuilder builder, int sequence, RenderFragment content)
        {
            builder.OpenElement(sequence, "li");
            builder.AddAttribute(sequence + 1, CssScope);
            builder.AddContent(sequence + 2, content);
            builder.CloseElement();
        }

        /// <summary>
        /// Lets list items be written as plain strings with AppInfo.Name passed as its own part,
        /// like the string overload of AddParagraph.
        /// </summary>
        private static void AddListItem(RenderTreeBuilder builder, int sequence, params string[] parts)
            => AddListItem(builder, sequence, Texts(parts));

        /// <summary>
        /// Renders a list item whose label is wrapped in a bold b element followed by plain text.
        /// It takes base to base + 5, which is why the callers space these items by ten.
        /// </summary>
        private static void AddLabeledListItem(RenderTreeBuilder builder, int sequence, string label, string text)
        {
            builder.OpenElement(sequence, "li");
            builder.AddAttribute(sequence + 1, CssScope);
            // The b element gets the scope attribute too, so scoped styles reach the label as well
            // as the item.
            builder.OpenElement(sequence + 2, "b");
            builder.AddAttribute(sequence + 3, CssScope);
            builder.AddContent(sequence + 4, label);
            builder.CloseElement();
            // The text is added after the b element is closed, so it follows the bold label inside
            // the same li element as ordinary, non-bold text.
            builder.AddContent(sequence + 5, text);
            builder.CloseElement();
        }
    }
}
