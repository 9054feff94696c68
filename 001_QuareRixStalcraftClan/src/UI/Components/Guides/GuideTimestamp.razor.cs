/*
 * Renders a right-aligned, italic attribution line for a guide, made of an optional author part
 * and an optional posted-time part. The author part reads either "Official <AppInfo.Name> guide"
 * or "A guide by <name>". The time part is an InlineTimestamp with relative low precision and no
 * highlight, padding or tooltip. The text joining the parts depends on whether an author part came
 * first. When both parts are absent, nothing is rendered.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Guides
{
    public class GuideTimestamp : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // With no author and no timestamp, the method returns before opening the div, so no
            // empty spacer with mb-2 margin is left behind.
            if (!HasAuthorPart && !HasTimestampPart)
                return;

            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "mb-2");
            __builder.AddAttribute(2, "style", "text-align: end;");
            __builder.OpenElement(3, "i");
            if (HasAuthorPart)
            {
                // IsOfficial takes precedence: when it is set, AuthorName is ignored even if it is
                // filled in.
                if (IsOfficial)
                {
                    __builder.AddContent(4, "Official ");
                    __builder.AddContent(5, AppInfo.Name);
                    __builder.AddContent(6, " guide");
                }
                else
                {
                    __builder.AddContent(7, "A guide by ");
                    __builder.OpenElement(8, "b");
                    __builder.AddAttribute(9, "style", "white-space: nowrap;");
                    // This branch is reached only when AuthorName is non-blank, because
                    // HasAuthorPart is true and IsOfficial is false, so Trim cannot meet null; "
                    // Editor " shows as "Editor", and nowrap keeps a multi-word name on one line.
                    __builder.AddContent(10, AuthorName.Trim());
                    __builder.CloseElement();
                }
            }
            if (HasTimestampPart)
            {
                // With an author, the line reads "A guide by Editor, posted 3 days ago"; without
                // one, it reads "Posted 3 days ago". The non-breaking space keeps the word next to
                // the timestamp.
                if (HasAuthorPart)
                {
                    __builder.AddContent(11, ", posted\u00A0");
                }
                else
                {
                    __builder.AddContent(12, "Posted\u00A0");
                }
                // InlineTimestamp is set to a low-precision relative format with no highlight,
                // padding or tooltip, so it blends into the italic sentence.
                __builder.OpenComponent<InlineTimestamp>(13);
                __builder.AddComponentParameter(14, "Timestamp", 
                    global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.DateTime>(Timestamp));
                __builder.AddComponentParameter(15, "DisableHighlight", 
                    global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder.AddComponentParameter(16, "DisablePadding", 
                    global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder.AddComponentParameter(17, "Format", 
                    global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<QuareRix.StalcraftClan.Globalization.TimestampFormat>(TimestampFormat.RelativeLowPrecision));
                __builder.AddComponentParameter(18, "EnableTooltip", 
                    global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                __builder.CloseComponent();
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }

        [Parameter]
        public string AuthorName { get; init; }
        [Parameter]
        public DateTime Timestamp { get; init; }
        [Parameter]
        public bool IsOfficial { get; init; }

        /// <summary>
        /// An official guide counts as having an author part even with no AuthorName.
        /// </summary>
        private bool HasAuthorPart => IsOfficial || !string.IsNullOrWhiteSpace(AuthorName);
        /// <summary>
        /// default(DateTime), which is DateTime.MinValue, stands for "not set", so a timestamp
        /// equal to MinValue is never shown.
        /// </summary>
        private bool HasTimestampPart => Timestamp != default;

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
