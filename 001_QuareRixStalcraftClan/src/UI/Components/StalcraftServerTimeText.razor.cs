/*
 * Shows the current Stalcraft server time for a region and, when rendered on the client, refreshes
 * it on a timer aligned to whole seconds or minutes. OnInitialized starts the background loop,
 * OnParametersSet recomputes the value when the Region parameter differs from the stored region,
 * and Dispose cancels the loop through the shared token source. The static options keep the time
 * from being adjusted to local time.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Components
{
    public partial class StalcraftServerTimeText : ComponentBase, IDisposable
    {
        private static readonly TimestampFormattingOptions _options = new TimestampFormattingOptions()
        {
            AdjustToLocalTime = false
        };

        [Inject] private ITimestampFormatter Formatter { get; set; }
        [Inject] private IRenderLocation RenderLocation { get; set; }

        [Parameter, EditorRequired]
        public StalcraftRegion Region { get; init; }
        [Parameter] public TimestampFormat Format { get; init; } = TimestampFormat.ShortTime;

        /// <summary>
        /// Sets both the refresh interval and the boundary that the first tick is aligned to.
        /// </summary>
        private bool ShowsSeconds
        {
            get
            {
                switch (Format)
                {
                    case TimestampFormat.LongDateTime:
                    case TimestampFormat.ShortDateTimeWithSeconds:
                    case TimestampFormat.LongDate:
                    case TimestampFormat.FullDateTime:
                        return true;
                    default:
                        return false;
                }
            }
        }

        private CancellationTokenSource _cts;
        private StalcraftServerTime _value;
        private StalcraftRegion _region;

        protected override void OnInitialized()
        {
            // No timer runs during server rendering.
            if (this.RenderLocation.IsServer)
                return;

            lock (this)
            {
                // Cancels any earlier loop before a new token source replaces it.
                Dispose();
                _cts = new CancellationTokenSource();

                long truncateTo = (ShowsSeconds ? TimeSpan.TicksPerSecond : TimeSpan.TicksPerMinute);
                DateTime nextTickTime = (ShowsSeconds ? DateTime.UtcNow.AddSeconds(1) : DateTime.UtcNow.AddMinutes(1));
                // Example with seconds shown: at 12:00:05.300 the next tick is 12:00:06.300, which
                // truncates to 12:00:06.000, so the first delay is 0.7 s.
                TimeSpan untilFirstTick = (new DateTime(nextTickTime.Ticks - (nextTickTime.Ticks % truncateTo), DateTimeKind.Utc) - DateTime.UtcNow);
                // The task is not awaited, so the loop runs in the background until the token is
                // cancelled.
                UpdateLoop(untilFirstTick, _cts.Token);
            }
        }

        protected override void OnParametersSet()
        {
            // Unknown is stored as RU, so a Region of Unknown never equals _region and the value
            // is recomputed on every parameter set.
            if (_region != Region)
            {
                UpdateRegion(Region);
                UpdateValue();
            }
            base.OnParametersSet();
        }

        private void UpdateRegion(StalcraftRegion region)
        {
            _region = region;
            // Unknown falls back to RU.
            if (_region == StalcraftRegion.Unknown)
                _region = StalcraftRegion.RU;
        }

        private void UpdateValue()
        {
            _value = StalcraftServerTime.Now(_region);
        }

        private async Task UpdateLoop(TimeSpan firstDelay, CancellationToken cancellationToken)
        {
            try
            {
                await Task.Delay(firstDelay, cancellationToken);
                while (!cancellationToken.IsCancellationRequested)
                {
                    UpdateValue();
                    // StateHasChanged goes through InvokeAsync because the loop may resume outside
                    // the renderer's context after the delay.
                    await InvokeAsync(StateHasChanged);
                    await Task.Delay(ShowsSeconds ? 1000 : 60000, cancellationToken);
                }
            }
            catch (OperationCanceledException) { }
        }

        private void OnRegionPreferencesChanged(object sender, RegionPreferences preferences)
        {
            // Only the stored region changes here; the displayed time picks it up on the next
            // tick.
            UpdateRegion(preferences.SingleRegion);
        }

        public void Dispose()
        {
            if (this.RenderLocation.IsServer)
                return;

            try
            {
                // Cancel on an already disposed source throws ObjectDisposedException, which is
                // ignored.
                _cts?.Cancel();
            }
            catch (ObjectDisposedException) { }
            _cts.TryDispose();
        }
    }
}
