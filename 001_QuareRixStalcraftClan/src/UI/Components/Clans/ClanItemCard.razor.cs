/*
 * Builds one card in the clan search results from a single ClanInfo. The header shows the clan
 * link and its region chip. The body shows the level and member line, recruitment state,
 * activities, languages and creation date. Optional parts appear only when their data is present:
 * the leader name, the in-game contacts and the public description. Sequence numbers stay fixed
 * for each source position, so the diff keeps matching even when an optional part is skipped.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.UI.Components.Common;

namespace QuareRix.StalcraftClan.UI.Components.Clans
{
    /// <summary>
    /// One clan of the clan search results: name and region, level and members, recruitment
    /// state, activities, languages, description and creation date.
    /// </summary>
    public class ClanItemCard : ComponentBase
    {
        /// <summary>
        /// Required by the editor hint. BuildRenderTree dereferences it without a null check, so a
        /// null Clan throws during rendering.
        /// </summary>
        [Parameter, EditorRequired]
        public ClanInfo Clan { get; init; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Elevation", 2);
            builder.AddComponentParameter(2, "Class", "mb-4 clan-info");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(4);
                card.AddAttribute(5, "CardHeaderContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<ClanLink>(6);
                    // ClanLink receives the clan through its IClan view, while the rest of the
                    // card reads ClanInfo members directly.
                    header.AddComponentParameter(7, "Clan", (IClan)Clan);
                    header.AddComponentParameter(8, "Typo", Typo.h5);
                    header.CloseComponent();
                }));
                card.AddAttribute(9, "CardHeaderActions", (RenderFragment)(actions =>
                {
                    actions.OpenComponent<StalcraftRegionChip>(10);
                    // The same region value is also passed to the contacts block below.
                    actions.AddComponentParameter(11, "Region", Clan.Region);
                    actions.AddComponentParameter(12, "Size", Size.Small);
                    actions.CloseComponent();
                }));
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(13);
                card.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(15);
                    content.AddComponentParameter(16, "Typo", Typo.body1);
                    content.AddAttribute(17, "ChildContent", (RenderFragment)(text =>
                    {
                        // A clan at level 5 with 20 members and leader "Ana" renders "Level 5 · 20
                        // members · Leader: Ana". With a blank or whitespace leader name, the text
                        // stops after "members".
                        text.AddContent(18, $"Level {Clan.Level} · {Clan.MemberCount} members");
                        if (!string.IsNullOrWhiteSpace(Clan.LeaderName))
                            text.AddContent(19, $" · Leader: {Clan.LeaderName}");
                    }));
                    content.CloseComponent();

                    // The recruitment state is passed through as-is. ClanRecruitmentStateAlert
                    // decides how to present each state.
                    content.OpenComponent<ClanRecruitmentStateAlert>(20);
                    content.AddComponentParameter(21, "RecruitmentState", Clan.RecruitmentState);
                    content.AddComponentParameter(22, "Class", "my-2");
                    content.CloseComponent();

                    content.OpenComponent<ClanMainActivitiesText>(23);
                    content.AddComponentParameter(24, "Activities", Clan.MainActivities);
                    content.CloseComponent();

                    content.OpenComponent<ClanLanguagesText>(25);
                    content.AddComponentParameter(26, "Languages", Clan.Languages);
                    content.CloseComponent();

                    // The null-conditional check plus the comparison with true skips the block
                    // both when the contacts are null and when the list is empty.
                    if (Clan.InGameContacts?.Any() == true)
                    {
                        content.OpenComponent<ClanInGameContactsText>(27);
                        content.AddComponentParameter(28, "Region", Clan.Region);
                        content.AddComponentParameter(29, "Contacts", Clan.InGameContacts);
                        content.CloseComponent();
                    }

                    // A description that is null, empty or only whitespace renders nothing, not
                    // even the wrapping div. Otherwise MultilineString receives the raw text,
                    // inside a div with the "break-word" class.
                    if (!string.IsNullOrWhiteSpace(Clan.PublicDescription))
                    {
                        content.OpenElement(30, "div");
                        content.AddAttribute(31, "class", "mt-2 break-word");
                        content.OpenComponent<MultilineString>(32);
                        content.AddComponentParameter(33, "Value", Clan.PublicDescription);
                        content.CloseComponent();
                        content.CloseElement();
                    }

                    // The timestamp is always rendered and is the last line of the card.
                    content.OpenComponent<ClanCreatedTimestampText>(34);
                    content.AddComponentParameter(35, "Timestamp", Clan.CreatedTimestamp);
                    content.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
