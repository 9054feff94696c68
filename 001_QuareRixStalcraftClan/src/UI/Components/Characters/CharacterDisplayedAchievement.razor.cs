/*
 * Displays one character achievement as a horizontal stack: a green chip holding the point total
 * beside a vertical pair of title and description texts, both looked up through the achievement in
 * the cached language. OnParametersSet compares the achievement ID and requested language with the
 * values seen last and raises a dirty flag when either differs. ShouldRender consumes that flag,
 * so parent re-renders that pass the same achievement and language leave this component's output
 * untouched. The text lookups read the cached _language, not the Language parameter, so
 * OnParametersSet must run before each render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Characters
{
    public class CharacterDisplayedAchievement : ComponentBase
    {
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        [Parameter]
        [EditorRequired]
        public ICharacterAchievement Achievement { get; init; }
        [Parameter]
        public string Language { get; init; } = "en";

        /// <summary>
        /// Both start null, so the first OnParametersSet sees a difference (e.g. ID "a1" with
        /// language "en") and marks the component dirty.
        /// </summary>
        private string _id = null;
        private string _language = null;

        private bool _dirty = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diff can match each frame to its
            // source position; they must not depend on data or loop counters.
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Row", true);
            builder.AddComponentParameter(2, "Spacing", 3);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(outer =>
            {
                outer.OpenComponent<MudChip<string>>(4);
                outer.AddComponentParameter(5, "Color", Color.Success);
                outer.AddComponentParameter(6, "Variant", Variant.Text);
                outer.AddComponentParameter(7, "Ripple", false);
                outer.AddComponentParameter(8, "Size", Size.Large);
                // Points are shown as plain text through ToString, so the chip shows the number
                // with no unit.
                outer.AddComponentParameter(9, "Text", Achievement.Points.ToString());
                outer.AddComponentParameter(10, "Style", "min-width:25px");
                outer.CloseComponent();
                outer.AddMarkupContent(11, "\n    ");

                outer.OpenComponent<MudStack>(12);
                outer.AddComponentParameter(13, "Row", false);
                outer.AddComponentParameter(14, "Spacing", 0);
                outer.AddAttribute(15, "ChildContent", (RenderFragment)(texts =>
                {
                    texts.OpenComponent<MudText>(16);
                    texts.AddComponentParameter(17, "Typo", Typo.subtitle1);
                    texts.AddComponentParameter(18, "GutterBottom", false);
                    texts.AddComponentParameter(19, "Color", Color.Tertiary);
                    texts.AddAttribute(20, "ChildContent", (RenderFragment)(title =>
                        title.AddContent(21, Achievement.GetTitle(_language))));
                    texts.CloseComponent();
                    texts.AddMarkupContent(22, "\n        ");

                    texts.OpenComponent<MudText>(23);
                    texts.AddComponentParameter(24, "Typo", Typo.subtitle2);
                    texts.AddComponentParameter(25, "GutterBottom", false);
                    texts.AddComponentParameter(26, "Color", Color.Default);
                    texts.AddAttribute(27, "ChildContent", (RenderFragment)(description =>
                        description.AddContent(28, Achievement.GetDescription(_language))));
                    texts.CloseComponent();
                }));
                outer.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            // Only a new ID or language counts as a change; the same achievement ID arriving with
            // other points or text leaves the flag false and the old output in place.
            if (_id != Achievement.ID || _language != Language)
            {
                _id = Achievement.ID;
                _language = Language;
                _dirty = true;
            }
            base.OnParametersSet();
        }

        protected override bool ShouldRender()
        {
            // Returns the flag and resets it, so one change yields one re-render; e.g. a language
            // switch from "en" to "de" renders once, and the next parent render with the same
            // values is skipped.
            bool result = _dirty;
            _dirty = false;
            return result;
        }
    }
}
