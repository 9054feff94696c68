/*
 * Shows a card saying whether dead time in a region is OPEN or CLOSED, with a relative countdown
 * to the end of the current window or the start of the next one. Each parameter set reads both
 * windows from IDeadTimeScheduleProvider and marks the card dirty. ShouldRender lets through only
 * renders that follow such a read. On the client, RefreshTimer also starts a delay that ends at
 * the next boundary, then re-reads the schedule and re-renders on the renderer's context,
 * scheduling the boundary after that. During server-side rendering no delay is started, and
 * Dispose cancels any pending delays through the shared token source.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.DeadTime;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.DeadTime
{
    public class NextDeadTimeTimerCard : ComponentBase, IDisposable
    {
        /// <summary>
        /// Passed to both provider calls and to GetDisplayName in the header.
        /// </summary>
        [Parameter, EditorRequired]
        public StalcraftRegion Region { get; set; }

        [Inject]
        private IDeadTimeScheduleProvider Provider { get; set; }
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Null when no dead time is in progress. Whether it has a value picks between the OPEN and
        /// CLOSED branches.
        /// </summary>
        private DateTimeRange? _currentDeadTime;
        /// <summary>
        /// Only Start is read, and only while no dead time is current.
        /// </summary>
        private DateTimeRange _nextDeadTime;
        /// <summary>
        /// Set by RefreshTimer and cleared by ShouldRender, so each schedule read allows exactly
        /// one render.
        /// </summary>
        private bool _dirty;
        /// <summary>
        /// Created lazily and shared by every delay started later. One Cancel in Dispose stops all
        /// of them.
        /// </summary>
        private CancellationTokenSource _delayedStateCts;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Elevation", 2);
            builder.AddComponentParameter(2, "Class", "emission-card");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudText>(6);
                    header.AddComponentParameter(7, "Typo", Typo.h2);
                    header.AddAttribute(8, "ChildContent", (RenderFragment)(title =>
                    {
                        title.AddContent(9, "Dead Time on ");
                        title.AddContent(10, Region.GetDisplayName());
                    }));
                    header.CloseComponent();
                }));
                card.CloseComponent();
                card.AddMarkupContent(11, "\n    ");
                card.OpenComponent<MudCardContent>(12);
                card.AddAttribute(13, "ChildContent", (RenderFragment)(content =>
                {
                    // The early return at the end of this branch skips the CLOSED markup. The two
                    // branches use separate ranges, 14–32 and 33–51, because both live in the same
                    // fragment.
                    if (_currentDeadTime.HasValue)
                    {
                        content.OpenComponent<MudText>(14);
                        content.AddComponentParameter(15, "Typo", Typo.h3);
                        content.AddComponentParameter(16, "Color", Color.Success);
                        content.AddAttribute(17, "ChildContent", (RenderFragment)(status => status.AddContent(18, "OPEN")));
                        content.CloseComponent();
                        content.AddMarkupContent(19, "\n                ");
                        content.OpenComponent<MudText>(20);
                        content.AddComponentParameter(21, "Typo", Typo.h4);
                        content.AddComponentParameter(22, "Color", Color.Default);
                        content.AddComponentParameter(23, "Class", "d-flex flex-row flex-nowrap align-self-center justify-center pb-2");
                        content.AddAttribute(24, "ChildContent", (RenderFragment)(time =>
                        {
                            time.OpenComponent<InlineTimestamp>(25);
                            // While open, the countdown targets the end of the current window.
                            time.AddComponentParameter(26, "Timestamp", _currentDeadTime.Value.End);
                            time.AddComponentParameter(27, "DisableHighlight", true);
                            time.AddComponentParameter(28, "DisableUnderline", true);
                            time.AddComponentParameter(29, "Format", TimestampFormat.RelativeMediumPrecision);
                            time.AddComponentParameter(30, "EnableTooltip", true);
                            time.AddComponentParameter(31, "TooltipFormat", TimestampFormat.LongDateTime);
                            time.AddComponentParameter(32, "TextBefore", "Ends ");
                            time.CloseComponent();
                        }));
                        content.CloseComponent();
                        return;
                    }

                    content.OpenComponent<MudText>(33);
                    content.AddComponentParameter(34, "Typo", Typo.h3);
                    content.AddComponentParameter(35, "Color", Color.Error);
                    content.AddAttribute(36, "ChildContent", (RenderFragment)(status => status.AddContent(37, "CLOSED")));
                    content.CloseComponent();
                    content.AddMarkupContent(38, "\n                ");
                    content.OpenComponent<MudText>(39);
                    content.AddComponentParameter(40, "Typo", Typo.h4);
                    content.AddComponentParameter(41, "Color", Color.Default);
                    content.AddComponentParameter(42, "Class", "align-self-center d-flex flex-row align-self-center justify-center pb-2");
                    content.AddAttribute(43, "ChildContent", (RenderFragment)(time =>
                    {
                        time.OpenComponent<InlineTimestamp>(44);
                        // While closed, the countdown targets the start of the next window.
                        time.AddComponentParameter(45, "Timestamp", _nextDeadTime.Start);
                        time.AddComponentParameter(46, "DisableHighlight", true);
                        time.AddComponentParameter(47, "DisableUnderline", true);
                        time.AddComponentParameter(48, "Format", TimestampFormat.RelativeMediumPrecision);
                        time.AddComponentParameter(49, "EnableTooltip", true);
                        time.AddComponentParameter(50, "TooltipFormat", TimestampFormat.LongDateTime);
                        time.AddComponentParameter(51, "TextBefore", "Starts ");
                        time.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // Runs after every parameter update, so a changed Region is re-read before the render
            // that follows.
            RefreshTimer();
        }

        private void RefreshTimer()
        {
            // Both windows are read each time, and _dirty is set before the server check, so
            // server-side renders still pass ShouldRender.
            _currentDeadTime = Provider.GetCurrent(Region);
            _nextDeadTime = Provider.GetNext(Region);
            _dirty = true;

            //Skip timer on server-side
            if (RenderLocation.IsServer)
                return;
            // The refresh is due at the next state flip. If the window is open until 18:00, the
            // refresh at 18:00 re-reads the schedule and the card switches to CLOSED.
            DateTime nextRefresh = _currentDeadTime.HasValue ? _currentDeadTime.Value.End : _nextDeadTime.Start;
            // The token source is reused rather than replaced, so Dispose cancels delays from
            // every earlier refresh too.
            _delayedStateCts ??= new CancellationTokenSource();
            // The task is not awaited, so RefreshTimer returns at once and the render proceeds.
            // The delay runs in the background.
            _ = DelayedTimerRefreshAsync(nextRefresh, _delayedStateCts.Token);
        }

        private async Task DelayedTimerRefreshAsync(DateTime timestamp, CancellationToken cancellationToken)
        {
            try
            {
                // The timestamps are treated as UTC because they are compared with
                // DateTime.UtcNow. For example, a boundary at 12:00:30 with the current time at
                // 12:00:00 gives a 30-second wait.
                TimeSpan delay = timestamp - DateTime.UtcNow;
                // If the boundary has already passed, the method returns without refreshing, so
                // that boundary causes no further re-render.
                if (delay <= TimeSpan.Zero)
                    return;
                // When Dispose cancels the token, Task.Delay throws OperationCanceledException.
                // The catch below absorbs it, and no refresh runs.
                await Task.Delay(delay, cancellationToken);

                // The continuation after Task.Delay may not be on the renderer's context, so the
                // refresh is marshalled there. RefreshTimer sets _dirty, so this StateHasChanged
                // passes ShouldRender, and it starts the delay for the next boundary, which forms
                // a chain.
                await InvokeAsync(() =>
                {
                    RefreshTimer();
                    StateHasChanged();
                });
            }
            catch (OperationCanceledException) { }
        }

        /// <summary>
        /// Returns true once after each RefreshTimer call and false otherwise, so other re-render
        /// requests leave the card as it is.
        /// </summary>
        protected override bool ShouldRender()
        {
            bool res = _dirty;
            _dirty = false;
            return res;
        }

        /// <summary>
        /// During server-side rendering RefreshTimer never creates a token source, so there is
        /// nothing to cancel.
        /// </summary>
        public void Dispose()
        {
            //Skip timer on server-side
            if (RenderLocation.IsServer)
                return;

            // Exceptions from Cancel are swallowed, so disposal finishes even if the token source
            // is already in an unusable state.
            try { _delayedStateCts?.Cancel(); }
            catch { }
            _delayedStateCts?.TryDispose();
        }
    }
}
