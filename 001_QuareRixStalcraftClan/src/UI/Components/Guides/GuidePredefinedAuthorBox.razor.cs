/*
 * Forwards a GuidePredefinedAuthor record to GuideAuthorBox. Each field of the record is mapped to
 * the matching GuideAuthorBox parameter, and this component's own Class is passed along with them.
 * When Author is null, nothing is rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Guides
{
    public class GuidePredefinedAuthorBox : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // A null Author yields empty output rather than an author box with blank fields, so
            // callers can pass an optional author without checking it first.
            if (Author == null)
                return;
            // GuideAuthorBox parameters are matched by the string names given here. Renaming a
            // parameter on GuideAuthorBox means updating the matching string in this method too.
            __builder.OpenComponent<GuideAuthorBox>(0);
            __builder.AddComponentParameter(1, "Name", 
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Author.Name));
            __builder.AddComponentParameter(2, "Character", 
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::QuareRix.StalcraftClan.Characters.ICharacterReference>(Author.Character));
            __builder.AddComponentParameter(3, "DiscordName", 
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Author.DiscordName));
            __builder.AddComponentParameter(4, "TagText", 
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Author.TagText));
            __builder.AddComponentParameter(5, "AvatarURL", 
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Author.AvatarURL));
            // The record's IsAffiliate flag goes to the parameter named "Affiliate"; the names
            // differ, so map them by meaning, not by spelling.
            __builder.AddComponentParameter(6, "Affiliate", 
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Author.IsAffiliate));
            // Class comes from this component's own parameter, not from Author, so the caller
            // controls styling while the record supplies the content.
            __builder.AddComponentParameter(7, "Class", 
                global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Class));
            __builder.CloseComponent();
        }

        /// <summary>
        /// Author must be set for anything to render; leaving it unset falls into the null branch
        /// above.
        /// </summary>
        [Parameter, EditorRequired]
        public global::QuareRix.StalcraftClan.Guides.GuidePredefinedAuthor Author { get; init; }
        [Parameter]
        public string Class { get; init; }

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }
    }
}
