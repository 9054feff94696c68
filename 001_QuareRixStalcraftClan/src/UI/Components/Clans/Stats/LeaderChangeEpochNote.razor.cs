/*
 * Shows a caption saying that leader changes are recorded only after a fixed UTC cutoff, and only
 * for clans created before that cutoff. The cutoff is converted once to the host's local time zone
 * and passed to InlineTimestamp as a short date, with a long date-time tooltip. ClanCreationDate
 * defaults to one day after the cutoff, so the component renders nothing when the parameter is not
 * set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Stats
{
    public class LeaderChangeEpochNote : ComponentBase
    {
        /// <summary>
        /// DateTime comparison ignores Kind, so ClanCreationDate is compared tick-for-tick against
        /// this UTC value, whatever its own Kind.
        /// </summary>
        private static readonly DateTime _epoch = new DateTime(2023, 8, 9, 20, 11, 0, DateTimeKind.Utc);
        /// <summary>
        /// This is computed once, at type initialization, and is used only for display.
        /// </summary>
        private static readonly DateTime _epochLocal = _epoch.ToLocalTime();

        [Parameter]
        public DateTime ClanCreationDate { get; init; } = _epoch.AddDays(1);

        [Inject]
        private ITimestampFormatter Formatter { get; set; }
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A creation date on or after the cutoff leaves the render tree empty.
            if (ClanCreationDate < _epoch)
            {
                builder.OpenComponent<MudText>(0);
                builder.AddComponentParameter(1, "Typo", Typo.caption);
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(3, "\n        Leader changes recorded only after \n        ");
                    content.OpenComponent<InlineTimestamp>(4);
                    content.AddComponentParameter(5, "Timestamp", _epochLocal);
                    content.AddComponentParameter(6, "Format", TimestampFormat.ShortDate);
                    content.AddComponentParameter(7, "EnableTooltip", true);
                    content.AddComponentParameter(8, "TooltipFormat", TimestampFormat.LongDateTime);
                    content.AddComponentParameter(9, "DisableHighlight", true);
                    content.AddComponentParameter(10, "DisablePadding", true);
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }
    }
}
