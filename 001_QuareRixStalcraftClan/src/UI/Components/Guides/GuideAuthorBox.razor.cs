/*
 * Renders a guide author's card: a MudPaper holding one row with an optional avatar and a details
 * stack, followed by a disclaimer for non-affiliated authors. BuildRenderTree draws the paper and
 * passes the row to RenderAuthorRow. RenderAuthorRow passes the heading line to RenderNameLine,
 * then adds the optional Discord and character lines. RenderDisclaimer is static and is appended
 * below the row inside the same paper. Each optional piece appears only when its parameter is set
 * and non-blank, and a blank Name renders nothing at all.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using MudBlazor.Utilities;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Guides
{
    public class GuideAuthorBox : ComponentBase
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
        /// Required, and also the render gate: a null, empty or whitespace Name makes
        /// BuildRenderTree emit no frames.
        /// </summary>
        [Parameter, EditorRequired]
        public string Name { get; init; } = default!;
        [Parameter]
        public string? DiscordName { get; init; }
        [Parameter]
        public ICharacterReference? Character { get; init; }
        [Parameter]
        public string? TagText { get; init; }
        [Parameter]
        public string? AvatarURL { get; init; }
        /// <summary>
        /// When false, RenderDisclaimer adds the "not affiliated" note under the author row.
        /// </summary>
        [Parameter]
        public bool Affiliate { get; init; }

        [Parameter]
        public string? Class { get; init; }
        /// <summary>
        /// Always starts with the base padding, and a non-null Class is appended after it; for
        /// example, Class = "mb-2" builds "py-4 px-6 mb-2".
        /// </summary>
        private string CssClass => new CssBuilder("py-4 px-6")
            .AddClass(Class, Class is not null)
            .Build();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returns before any frame is opened, so a blank name yields no output rather than an
            // empty paper.
            if (string.IsNullOrWhiteSpace(Name))
                return;

            // The sequence numbers are fixed per call site throughout this class and do not repeat
            // across methods, so Blazor's diff can match frames between renders. Keep each number
            // tied to its position when editing.
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, nameof(MudPaper.Elevation), 1);
            builder.AddAttribute(2, nameof(MudPaper.Class), CssClass);
            // This fragment runs when MudPaper renders its content. The row stack is added first
            // and the disclaimer second, so the disclaimer always sits below the author details.
            builder.AddAttribute(3, nameof(MudPaper.ChildContent), (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudStack>(4);
                paper.AddAttribute(5, nameof(MudStack.Row), true);
                paper.AddAttribute(6, nameof(MudStack.Spacing), 3);
                // The method group becomes the stack's RenderFragment, so RenderAuthorRow writes
                // into the stack's builder, not into this one.
                paper.AddAttribute(7, nameof(MudStack.ChildContent), (RenderFragment)RenderAuthorRow);
                paper.CloseComponent();

                if (!Affiliate)
                    RenderDisclaimer(paper);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the row left to right: the avatar, if any, then a vertical stack holding the
        /// name line, the Discord line and the character line. Each of the last two depends on its
        /// own parameter.
        /// </summary>
        private void RenderAuthorRow(RenderTreeBuilder row)
        {
            // With no avatar URL the avatar frames are skipped entirely, and the details stack
            // becomes the first item in the row.
            if (!string.IsNullOrWhiteSpace(AvatarURL))
            {
                row.OpenComponent<MudAvatar>(8);
                row.AddAttribute(9, nameof(MudAvatar.Size), Size.Large);
                row.AddAttribute(10, nameof(MudAvatar.Class), "align-self-center justify-center");
                row.AddAttribute(11, nameof(MudAvatar.ChildContent), (RenderFragment)(avatar =>
                {
                    avatar.OpenComponent<CdnMudImage>(12);
                    // The parameter name is a string literal, not nameof, so it must match
                    // CdnMudImage's parameter name exactly or rendering fails at runtime.
                    avatar.AddAttribute(13, "Src", AvatarURL);
                    avatar.CloseComponent();
                }));
                row.CloseComponent();
            }

            row.OpenComponent<MudStack>(14);
            row.AddAttribute(15, nameof(MudStack.Spacing), 2);
            row.AddAttribute(16, nameof(MudStack.ChildContent), (RenderFragment)(details =>
            {
                details.OpenComponent<MudStack>(17);
                details.AddAttribute(18, nameof(MudStack.Row), true);
                details.AddAttribute(19, nameof(MudStack.AlignItems), (AlignItems?)AlignItems.Center);
                details.AddAttribute(20, nameof(MudStack.Spacing), 1);
                // The heading content comes from RenderNameLine, which renders inside this inner
                // horizontal, vertically centred stack.
                details.AddAttribute(21, nameof(MudStack.ChildContent), (RenderFragment)RenderNameLine);
                details.CloseComponent();

                // The Discord line is skipped for a null or whitespace DiscordName.
                if (!string.IsNullOrWhiteSpace(DiscordName))
                {
                    details.OpenComponent<MudItem>(41);
                    // xs = 12 and sm = 6 make the item full width on the smallest breakpoint and
                    // half width from sm upward; the character item uses the same split.
                    details.AddAttribute(42, nameof(MudItem.xs), 12);
                    details.AddAttribute(43, nameof(MudItem.sm), 6);
                    details.AddAttribute(44, nameof(MudItem.Class), "d-flex flex-row gap-1");
                    details.AddAttribute(45, nameof(MudItem.ChildContent), (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudText>(46);
                        item.AddAttribute(47, nameof(MudText.Typo), Typo.body2);
                        item.AddAttribute(48, nameof(MudText.Inline), true);
                        item.AddAttribute(49, nameof(MudText.Class), "w-100");
                        item.AddAttribute(50, nameof(MudText.ChildContent), (RenderFragment)(text => text.AddContent(51, "Discord: ")));
                        item.CloseComponent();
                        // The newline between the two MudText components mirrors Razor markup
                        // whitespace, so the label and the value stay visually separated.
                        item.AddMarkupContent(52, "\n");
                        item.OpenComponent<MudText>(53);
                        item.AddAttribute(54, nameof(MudText.Typo), Typo.body2);
                        item.AddAttribute(55, nameof(MudText.Class), "click-select-underlined");
                        item.AddAttribute(56, nameof(MudText.ChildContent), (RenderFragment)(text => text.AddContent(57, DiscordName)));
                        item.CloseComponent();
                    }));
                    details.CloseComponent();
                }

                // The character line needs only a non-null reference. Its link target comes from
                // LinkBuilder, and the link text is Character.Name.
                if (Character is not null)
                {
                    details.OpenComponent<MudItem>(58);
                    details.AddAttribute(59, nameof(MudItem.xs), 12);
                    details.AddAttribute(60, nameof(MudItem.sm), 6);
                    details.AddAttribute(61, nameof(MudItem.ChildContent), (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudText>(62);
                        item.AddAttribute(63, nameof(MudText.Typo), Typo.body2);
                        item.AddAttribute(64, nameof(MudText.Inline), true);
                        item.AddAttribute(65, nameof(MudText.Class), "w-100");
                        item.AddAttribute(66, nameof(MudText.ChildContent), (RenderFragment)(text =>
                        {
                            text.AddContent(67, "Character: ");
                            text.OpenComponent<MudLink>(68);
                            text.AddAttribute(69, nameof(MudLink.Typo), Typo.inherit);
                            text.AddAttribute(70, nameof(MudLink.Href), LinkBuilder.GetCharacterLink(Character, false));
                            text.AddAttribute(71, nameof(MudLink.ChildContent), (RenderFragment)(link => link.AddContent(72, Character.Name)));
                            text.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    details.CloseComponent();
                }
            }));
            row.CloseComponent();
        }

        /// <summary>
        /// Writes "Author: " and the name as two h3 texts, with the name in the tertiary colour,
        /// then an optional tag chip.
        /// </summary>
        private void RenderNameLine(RenderTreeBuilder line)
        {
            line.OpenComponent<MudText>(22);
            line.AddAttribute(23, nameof(MudText.Typo), Typo.h3);
            // Passed as a raw "id" attribute, giving the label the element id "guide-author".
            line.AddAttribute(24, "id", "guide-author");
            line.AddAttribute(25, nameof(MudText.ChildContent), (RenderFragment)(text => text.AddContent(26, "Author: ")));
            line.CloseComponent();
            line.AddMarkupContent(27, "\n");
            line.OpenComponent<MudText>(28);
            line.AddAttribute(29, nameof(MudText.Typo), Typo.h3);
            line.AddAttribute(30, nameof(MudText.Color), Color.Tertiary);
            line.AddAttribute(31, nameof(MudText.ChildContent), (RenderFragment)(text => text.AddContent(32, Name)));
            line.CloseComponent();

            // The chip appears only for non-blank TagText. It is small, filled, surface-coloured,
            // without ripple, and offset by ml-1.
            if (!string.IsNullOrWhiteSpace(TagText))
            {
                line.OpenComponent<MudChip<string>>(33);
                line.AddAttribute(34, nameof(MudChip<string>.Color), Color.Surface);
                line.AddAttribute(35, nameof(MudChip<string>.Ripple), false);
                line.AddAttribute(36, nameof(MudChip<string>.Size), Size.Small);
                line.AddAttribute(37, nameof(MudChip<string>.Variant), Variant.Filled);
                line.AddAttribute(38, nameof(MudChip<string>.Class), "ml-1");
                line.AddAttribute(39, nameof(MudChip<string>.ChildContent), (RenderFragment)(chip => chip.AddContent(40, TagText)));
                line.CloseComponent();
            }
        }

        /// <summary>
        /// Static because it reads only constants and AppInfo.Name. It emits div.mt-4 &gt; caption
        /// text &gt; italic span with the sentence, the app name, ". " and an FAQ link to
        /// /faq#user-guides.
        /// </summary>
        private static void RenderDisclaimer(RenderTreeBuilder builder)
        {
            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "mt-4");
            builder.OpenComponent<MudText>(75);
            builder.AddAttribute(76, nameof(MudText.Typo), Typo.caption);
            builder.AddAttribute(77, nameof(MudText.ChildContent), (RenderFragment)(text =>
            {
                text.OpenElement(78, "i");
                text.AddContent(79, "Content by this author is not affiliated with and does not represent ");
                text.AddContent(80, AppInfo.Name);
                text.AddContent(81, ". ");
                text.OpenComponent<MudLink>(82);
                text.AddAttribute(83, nameof(MudLink.Href), "/faq#user-guides");
                text.AddAttribute(84, nameof(MudLink.Typo), Typo.inherit);
                text.AddAttribute(85, nameof(MudLink.ChildContent), (RenderFragment)(link => link.AddContent(86, "FAQ")));
                text.CloseComponent();
                // Closes the italic element only after the link component is closed, so the FAQ
                // link is italic too.
                text.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
