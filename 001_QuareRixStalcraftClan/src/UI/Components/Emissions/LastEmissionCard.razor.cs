/*
 * Shows a card with the last emission for one region. It displays a spinner while loading, the
 * current phase and start time while the emission runs, or the end time and an artifacts boost
 * note afterwards. Each new emission parameter builds an EmissionTimer, and on the client it also
 * schedules background waits that re-render at phase boundaries. Rendering is gated by a dirty
 * flag: parameter changes and those waits set it, and ShouldRender clears it. Dispose cancels the
 * pending waits.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Emissions
{
    public class LastEmissionCard : ComponentBase, IDisposable
    {
        /// <summary>
        /// Public labels and colors for each phase; damaging and deadly share the Error color, so
        /// only the text tells those two apart.
        /// </summary>
        public const string WarmupStateText = "warm-up";
        public const string DamagingStateText = "damaging";
        public const string DeadlyStateText = "deadly";
        public const string SafeStateText = "safe";

        public const Color WarmupStateColor = Color.Warning;
        public const Color DamagingStateColor = Color.Error;
        public const Color DeadlyStateColor = Color.Error;
        public const Color SafeStateColor = Color.Success;

        [Parameter, EditorRequired]
        public EmissionInfo Emission { get; set; }

        [Parameter, EditorRequired]
        public StalcraftRegion Region { get; set; }

        [Parameter]
        public bool Loading { get; set; }
        /// <summary>
        /// Loading lasts until a timer exists, that is, until a non-null emission has arrived. The
        /// Loading parameter only counts on the client, so a server render with a timer shows
        /// content even while Loading is true.
        /// </summary>
        private bool IsLoading
            => _timer == null || (Loading && RenderLocation.IsClient);

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Last emission applied; each new parameter value is compared with it to skip rebuilding
        /// the timer and rescheduling.
        /// </summary>
        private EmissionInfo _emission;
        private EmissionTimer _timer;

        /// <summary>
        /// Raised whenever a render is wanted and consumed by ShouldRender, so each mark allows
        /// exactly one render.
        /// </summary>
        private bool _dirty;
        /// <summary>
        /// Created once and shared by every scheduled wait, including those from earlier emissions,
        /// so a single cancel in Dispose stops them all.
        /// </summary>
        private CancellationTokenSource _delayedStateCts;

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            SetEmission(Emission);
        }

        private void SetEmission(EmissionInfo emission)
        {
            // The card is marked dirty before the equality check, so even an unchanged emission
            // re-renders when parameters are set again.
            _dirty = true;
            if (_emission != null && _emission.Equals(emission))
                return;

            _emission = emission;
            // A null emission is stored but the previous timer stays, so the card keeps showing
            // the old emission, or the spinner if there never was one.
            if (emission == null)
                return;
            _timer = new EmissionTimer(emission.StartTimestamp);

            // do only on client
            if (!RenderLocation.IsServer)
            {
                _delayedStateCts ??= new CancellationTokenSource();

                // Phase boundaries are only scheduled while the emission is running, and the boost
                // end is scheduled either way. The waits are not awaited: SetEmission returns at
                // once, and each wait re-renders on its own later.
                if (_timer.IsNow)
                {
                    DelayedEmissionStateAsync(_timer.DamagingAt, _delayedStateCts.Token);
                    DelayedEmissionStateAsync(_timer.DeadlyAt, _delayedStateCts.Token);
                    DelayedEmissionStateAsync(_timer.SafeAt, _delayedStateCts.Token);
                    DelayedEmissionStateAsync(_timer.EndTime, _delayedStateCts.Token);
                }
                DelayedEmissionStateAsync(_timer.ArtifactsSpawnBoostEnd, _delayedStateCts.Token);
            }
        }

        private async Task DelayedEmissionStateAsync(DateTime timestamp, CancellationToken cancellationToken)
        {
            try
            {
                // Example: a boundary 40 seconds ahead waits 40 seconds and then re-renders; a
                // boundary already passed returns without rendering.
                TimeSpan delay = timestamp - DateTime.UtcNow;
                if (delay <= TimeSpan.Zero)
                    return;
                await Task.Delay(delay, cancellationToken);
                // StateHasChanged must run on the component's dispatcher, and code after the delay
                // is not guaranteed to be on it, so the dirty mark and render go through
                // InvokeAsync.
                await InvokeAsync(() =>
                {
                    _dirty = true;

                    StateHasChanged();
                });
            }
            catch (OperationCanceledException) { }
        }

        protected override bool ShouldRender()
        {
            // The flag is read and cleared together, so a second render request with no new mark
            // in between is skipped.
            bool dirty = _dirty;
            _dirty = false;
            return dirty;
        }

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
                        title.AddContent(9, "Last Emission on ");
                        title.AddContent(10, Region.GetDisplayName());
                    }));
                    header.CloseComponent();
                }));
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(11);
                card.AddAttribute(12, "ChildContent", (RenderFragment)(content =>
                {
                    // The spinner replaces all content, and returning keeps the later branches
                    // from reading a null _timer.
                    if (IsLoading)
                    {
                        content.OpenComponent<MudProgressCircular>(13);
                        content.AddComponentParameter(14, "Color", Color.Tertiary);
                        content.AddComponentParameter(15, "Indeterminate", true);
                        content.AddComponentParameter(16, "Size", Size.Large);
                        content.CloseComponent();
                        return;
                    }

                    // While the emission runs, the card shows its phase and a relative start time.
                    // The phase text only changes on screen when a scheduled wait or new
                    // parameters re-render the card.
                    if (_timer.IsNow)
                    {
                        content.OpenComponent<MudText>(17);
                        content.AddComponentParameter(18, "Typo", Typo.h3);
                        content.AddComponentParameter(19, "Color", Color.Warning);
                        content.AddAttribute(20, "ChildContent", (RenderFragment)(now =>
                        {
                            now.AddContent(21, "NOW ");
                            now.AddContent(22, RenderEmissionState(_timer));
                        }));
                        content.CloseComponent();

                        content.OpenComponent<MudText>(23);
                        content.AddComponentParameter(24, "Typo", Typo.h4);
                        content.AddComponentParameter(25, "Color", Color.Default);
                        content.AddComponentParameter(26, "Class", "d-flex flex-row flex-nowrap align-self-center justify-center pb-2");
                        content.AddAttribute(27, "ChildContent", (RenderFragment)(started =>
                        {
                            started.OpenComponent<InlineTimestamp>(28);
                            started.AddComponentParameter(29, "Timestamp", _timer.StartTime);
                            started.AddComponentParameter(30, "DisableHighlight", true);
                            started.AddComponentParameter(31, "DisableUnderline", true);
                            started.AddComponentParameter(32, "Format", TimestampFormat.RelativeMediumPrecision);
                            started.AddComponentParameter(33, "EnableTooltip", true);
                            started.AddComponentParameter(34, "TooltipFormat", TimestampFormat.LongDateTime);
                            started.AddComponentParameter(35, "TextBefore", "Started ");
                            started.CloseComponent();
                        }));
                        content.CloseComponent();
                        return;
                    }

                    // After the emission, the card shows a relative end time, plus the boost line
                    // while the timer reports the boost as active.
                    content.OpenComponent<MudText>(36);
                    content.AddComponentParameter(37, "Typo", Typo.h3);
                    content.AddComponentParameter(38, "Class", "align-self-center d-flex flex-row align-self-center justify-center pb-2");
                    content.AddAttribute(39, "ChildContent", (RenderFragment)(ended =>
                    {
                        ended.OpenComponent<InlineTimestamp>(40);
                        ended.AddComponentParameter(41, "Timestamp", _timer.EndTime);
                        ended.AddComponentParameter(42, "DisableHighlight", true);
                        ended.AddComponentParameter(43, "DisableUnderline", true);
                        ended.AddComponentParameter(44, "Format", TimestampFormat.RelativeMediumPrecision);
                        ended.AddComponentParameter(45, "EnableTooltip", true);
                        ended.AddComponentParameter(46, "TooltipFormat", TimestampFormat.LongDateTime);
                        ended.CloseComponent();
                    }));
                    content.CloseComponent();

                    if (_timer.IsArtifactsSpawnBoosted)
                    {
                        content.OpenComponent<MudText>(47);
                        content.AddComponentParameter(48, "Typo", Typo.h4);
                        content.AddComponentParameter(49, "Color", Color.Success);
                        content.AddComponentParameter(50, "Class", "d-flex flex-row flex-nowrap align-self-center justify-center pb-2");
                        content.AddAttribute(51, "ChildContent", (RenderFragment)(boost => boost.AddContent(52, "Artifacts Spawn Boosted!")));
                        content.CloseComponent();
                    }
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private RenderFragment RenderEmissionState(EmissionTimer timer)
        {
            // Returns null when the emission isn't running, which renders nothing.
            if (!timer.IsNow)
                return null;

            Color color;
            string state;
            // Flags are checked from deadly down to safe, and the first true one wins. For
            // example, a timer reporting both IsDeadly and IsDamaging shows "deadly"; if no flag
            // is true, it falls through to warm-up.
            if (timer.IsDeadly)
            {
                color = DeadlyStateColor;
                state = DeadlyStateText;
            }
            else if (timer.IsDamaging)
            {
                color = DamagingStateColor;
                state = DamagingStateText;
            }
            else if (timer.IsSafe)
            {
                color = SafeStateColor;
                state = SafeStateText;
            }
            else
            {
                color = WarmupStateColor;
                state = WarmupStateText;
            }

            // The color and text are captured now, so the fragment shows this phase until the next
            // render computes it again.
            return builder =>
            {
                builder.OpenComponent<MudText>(0);
                builder.AddComponentParameter(1, "Typo", Typo.h3);
                builder.AddComponentParameter(2, "Color", color);
                builder.AddComponentParameter(3, "Class", "d-inline");
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(5, $"({state})")));
                builder.CloseComponent();
            };
        }

        public void Dispose()
        {
            // On the server no waits were scheduled and no token source was created, so there is
            // nothing to cancel.
            if (RenderLocation.IsServer)
                return;

            // Cancelling ends every pending Task.Delay, and DelayedEmissionStateAsync swallows the
            // resulting OperationCanceledException; an error from Cancel itself is ignored so the
            // dispose step still runs.
            try { _delayedStateCts?.Cancel(); } catch { }
            _delayedStateCts.TryDispose();
        }
    }
}
