/*
 * Renders a card that lists a clan's members, with a header showing the member count and the
 * correct plural. Inside an AuthorizeView, a logged-in user who belongs to this clan sees one
 * ClanMemberListItem per membership, or a circular spinner while IsLoading is true. Everyone else
 * sees only a leader row built from ClanInfo, followed by an alert that only members can view the
 * full list. That alert adds a login prompt when the user is not authorized, and a progress bar
 * while authorization is still pending. Nothing at all renders while Clan is null.
 * RenderNonMemberAlert supplies the shared alert fragment for all three fallback branches.
 */
#nullable enable
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Clans;

namespace QuareRix.StalcraftClan.UI.Components.Clans
{
    public class ClanMemberList : ComponentBase
    {
        [Inject]
        private IUserContext UserContext { get; set; } = default!;
        [Inject]
        private IRenderLocation RenderLocation { get; set; } = default!;
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; } = default!;
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; } = default!;

        /// <summary>
        /// Required input. While it is null, BuildRenderTree emits nothing, so the nested lambdas
        /// below dereference it without their own checks, because they only run after that guard.
        /// </summary>
        [Parameter]
        [EditorRequired]
        public ClanInfo? Clan { get; init; }
        /// <summary>
        /// Enumerated only in the member branch while IsLoading is false. Each entry becomes one
        /// list item, keyed by CharacterName.
        /// </summary>
        [Parameter]
        [EditorRequired]
        public IEnumerable<ClanMembershipInfo>? Members { get; init; }
        [Parameter]
        public bool ShowHeader { get; init; } = true;
        /// <summary>
        /// When true, a member sees a centered circular spinner in place of the list. The
        /// leader-only views shown to non-members ignore it.
        /// </summary>
        [Parameter]
        public bool IsLoading { get; init; }
        /// <summary>
        /// Passed straight through as the MudCard's Class parameter.
        /// </summary>
        [Parameter]
        public string? Class { get; init; }

        /// <summary>
        /// SVG path markup handed to MudIcon as its Icon value, so the icon is drawn inline without
        /// a separate asset.
        /// </summary>
        private const string MembersIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 11c1.66 0 2.99-1.34 2.99-3S17.66 5 16 5c-1.66 0-3 1.34-3 3s1.34 3 3 3zm-8 0c1.66 0 2.99-1.34 2.99-3S9.66 5 8 5C6.34 5 5 6.34 5 8s1.34 3 3 3zm0 2c-2.33 0-7 1.17-7 3.5V19h14v-2.5c0-2.33-4.67-3.5-7-3.5zm8 0c-.29 0-.62.02-.97.05 1.16.84 1.97 1.97 1.97 3.45V19h6v-2.5c0-2.33-4.67-3.5-7-3.5z\"/>";

        /// <summary>
        /// Builds the tree by hand with constant sequence numbers, so Blazor's diffing can match
        /// the same frames across renders. Each Open call must be closed inside the same fragment
        /// lambda.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no clan there is no name, region or leader to show, so the component renders
            // empty.
            if (Clan == null)
                return;

            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Elevation", 2);
            builder.AddComponentParameter(2, "Class", Class);
            // ChildContent lambdas run while the card itself renders, so they read the current
            // parameter values on every render.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(4);
                card.AddComponentParameter(5, "Class", "pb-0 px-5");
                card.AddAttribute(6, "CardHeaderContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudStack>(7);
                    header.AddComponentParameter(8, "Row", true);
                    header.AddComponentParameter(9, "Spacing", 3);
                    header.AddComponentParameter(10, "Class", "align-center");
                    header.AddAttribute(11, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudIcon>(12);
                        stack.AddComponentParameter(13, "Size", Size.Medium);
                        stack.AddComponentParameter(14, "Color", Color.Default);
                        stack.AddComponentParameter(15, "Icon", MembersIcon);
                        stack.CloseComponent();
                        // Literal whitespace between the icon and the count text, as it would
                        // appear in the equivalent markup.
                        stack.AddMarkupContent(16, "\n                ");
                        stack.OpenComponent<MudText>(17);
                        stack.AddComponentParameter(18, "Typo", Typo.h5);
                        stack.AddComponentParameter(19, "Color", Color.Default);
                        stack.AddAttribute(20, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddContent(21, Clan.MemberCount);
                            text.AddContent(22, " Member");
                            // Pluralizes the label: a MemberCount of 1 gives "1 Member", while 0
                            // gives "0 Members" and 5 gives "5 Members".
                            text.AddContent(23, Clan.MemberCount == 1 ? string.Empty : "s");
                        }));
                        stack.CloseComponent();
                    }));
                    header.CloseComponent();
                }));
                card.CloseComponent();
                card.AddMarkupContent(24, "\n    ");
                card.OpenComponent<MudCardContent>(25);
                card.AddAttribute(26, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudList<string>>(27);
                    content.AddComponentParameter(29, "Class", "pt-0");
                    content.AddAttribute(30, "ChildContent", (RenderFragment)(list =>
                    {
                        list.OpenComponent<AuthorizeView>(31);
                        // The AuthenticationState context goes unused. Access is decided again
                        // from UserContext, so authentication alone does not reveal the list.
                        list.AddAttribute(32, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
                        {
                            // Both conditions are needed: the user must be logged in and must
                            // belong to this clan by ID. A signed-in user from another clan falls
                            // through to the leader-only view.
                            if (UserContext.IsLoggedIn() && UserContext.CurrentUser.IsInClan(Clan.ID))
                            {
                                if (!IsLoading)
                                {
                                    foreach (ClanMembershipInfo member in Members)
                                    {
                                        authorized.OpenComponent<ClanMemberListItem>(33);
                                        authorized.AddComponentParameter(34, "CharacterName", member.CharacterName);
                                        authorized.AddComponentParameter(35, "Region", Clan.Region);
                                        authorized.AddComponentParameter(36, "JoinTime", member.JoinTime);
                                        authorized.AddComponentParameter(37, "Rank", member.Rank);
                                        // Keying by character name lets diffing keep each item's
                                        // component instance when the list changes order. Names
                                        // must therefore be unique within the list, since Blazor
                                        // rejects duplicate sibling keys.
                                        authorized.SetKey(member.CharacterName);
                                        authorized.CloseComponent();
                                    }
                                }
                                else
                                {
                                    authorized.OpenElement(38, "div");
                                    authorized.AddAttribute(39, "class", "d-flex flex-row justify-center text-align-center w-100");
                                    authorized.OpenComponent<MudProgressCircular>(40);
                                    authorized.AddComponentParameter(41, "Indeterminate", true);
                                    authorized.AddComponentParameter(42, "Color", Color.Primary);
                                    authorized.AddComponentParameter(43, "Size", Size.Large);
                                    authorized.CloseComponent();
                                    authorized.CloseElement();
                                }
                            }
                            else
                            {
                                // Only the leader is known without membership data. No JoinTime is
                                // passed, so this row has no "Since" line.
                                authorized.OpenComponent<ClanMemberListItem>(44);
                                authorized.AddComponentParameter(45, "CharacterName", Clan.LeaderName);
                                authorized.AddComponentParameter(46, "Region", Clan.Region);
                                authorized.AddComponentParameter(47, "Rank", StalcraftClanRank.Leader);
                                authorized.CloseComponent();
                                // Plain alert with no login prompt, because this user is already
                                // authenticated but not a member.
                                authorized.AddContent(48, RenderNonMemberAlert());
                            }
                        }));
                        // Shown while the authentication state is still resolving. It mirrors the
                        // non-member view and adds a linear progress bar to the alert.
                        list.AddAttribute(49, "Authorizing", (RenderFragment)(authorizing =>
                        {
                            authorizing.OpenComponent<ClanMemberListItem>(50);
                            authorizing.AddComponentParameter(51, "CharacterName", Clan.LeaderName);
                            authorizing.AddComponentParameter(52, "Region", Clan.Region);
                            authorizing.AddComponentParameter(53, "Rank", StalcraftClanRank.Leader);
                            authorizing.CloseComponent();
                            authorizing.AddMarkupContent(54, "\n                    ");
                            authorizing.AddContent(55, RenderNonMemberAlert(showLoading: true));
                        }));
                        // Shown to unauthenticated users. The alert adds a prompt asking members
                        // to log in.
                        list.AddAttribute(56, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
                        {
                            notAuthorized.OpenComponent<ClanMemberListItem>(57);
                            notAuthorized.AddComponentParameter(58, "CharacterName", Clan.LeaderName);
                            notAuthorized.AddComponentParameter(59, "Region", Clan.Region);
                            notAuthorized.AddComponentParameter(60, "Rank", StalcraftClanRank.Leader);
                            notAuthorized.CloseComponent();
                            notAuthorized.AddMarkupContent(61, "\n                    ");
                            notAuthorized.AddContent(62, RenderNonMemberAlert(promptLogin: true));
                        }));
                        list.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a deferred fragment, so Clan is read only when the alert actually renders, which
        /// happens after the null guard. The two flags are independent: promptLogin appends a line
        /// break and a login sentence, and showLoading appends an indeterminate progress bar.
        /// Passing both would render both.
        /// </summary>
        private RenderFragment RenderNonMemberAlert(bool promptLogin = false, bool showLoading = false)
        {
            return builder =>
            {
                builder.OpenComponent<MudAlert>(63);
                builder.AddComponentParameter(64, "Variant", Variant.Filled);
                builder.AddComponentParameter(65, "Severity", Severity.Normal);
                builder.AddComponentParameter(66, "NoIcon", true);
                builder.AddComponentParameter(67, "Class", "mt-2");
                builder.AddAttribute(68, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.AddMarkupContent(69, "\n                Only members of ");
                    // The clan's display name is placed between two fixed markup pieces to form
                    // the sentence.
                    alert.AddContent(70, Clan.GetNameWithTag());
                    alert.AddMarkupContent(71, " can view full member list!\n");
                    if (promptLogin)
                    {
                        alert.AddMarkupContent(72, "<br>");
                        alert.AddContent(73, "If you're a member, please log in!");
                    }
                    if (showLoading)
                    {
                        alert.OpenComponent<MudProgressLinear>(74);
                        alert.AddComponentParameter(75, "Color", Color.Primary);
                        alert.AddComponentParameter(76, "Indeterminate", true);
                        alert.CloseComponent();
                    }
                }));
                builder.CloseComponent();
            };
        }
    }
}
