/*
 * Edits a nullable TimeSpan through separate day, hour, minute and second fields. Each field
 * handler turns a cleared or hidden field into zero and skips values that are unchanged. Otherwise
 * it rebuilds the span in the local copy _value and reports it through ValueChanged. Overflow in a
 * smaller unit is carried upward through the Update...WithPropagation chain, from seconds to
 * minutes to hours to days, and a hidden unit ignores any write aimed at it.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace QuareRix.StalcraftClan.UI.Components.Common
{
    public partial class TimeSpanPicker
    {
        /// <summary>
        /// Working copy refreshed from Value on each parameter set; the handlers build on it so
        /// that consecutive edits stack up before the parent passes the new Value back.
        /// </summary>
        private TimeSpan? _value;

        [Parameter]
        public TimeSpan? Value { get; set; }
        [Parameter]
        public bool ShowDays { get; init; } = true;
        [Parameter]
        public bool ShowHours { get; init; } = true;
        [Parameter]
        public bool ShowMinutes { get; init; } = true;
        [Parameter]
        public bool ShowSeconds { get; init; } = true;
        [Parameter]
        public EventCallback<TimeSpan?> ValueChanged { get; set; }
        [Parameter]
        public string Label { get; init; }
        [Parameter]
        public Variant Variant { get; init; }
        [Parameter]
        public Margin Margin { get; init; }
        [Parameter]
        public bool Immediate { get; init; }
        [Parameter]
        public double DebounceInterval { get; init; }
        [Parameter]
        public bool Disabled { get; init; }
        [Parameter]
        public bool FullWidth { get; init; }
        [Parameter]
        public bool HideSpinButtons { get; init; }
        [Parameter]
        public string HelperText { get; init; }

        protected override void OnParametersSet()
        {
            _value = this.Value;
            base.OnParametersSet();
        }

        private Task OnDaysChanged(int? value)
        {
            if (!ShowDays || value == null)
                value = 0;
            // Stops a re-render echo of the current number from firing ValueChanged again.
            if (_value.HasValue && _value.Value.Days == value)
                return Task.CompletedTask;

            // A null _value starts from zero, so entering a day count on an empty picker yields
            // that many days with all smaller parts at zero.
            _value = UpdateDaysWithPropagation(_value.GetValueOrDefault(), value.Value);
            return ValueChanged.InvokeAsync(_value);
        }
        private Task OnHoursChanged(int? value)
        {
            if (!ShowHours || value.HasValue == false)
                value = 0;
            if (_value.HasValue && _value.Value.Hours == value)
                return Task.CompletedTask;

            _value = UpdateHoursWithPropagation(_value.GetValueOrDefault(), value.Value);
            return ValueChanged.InvokeAsync(_value);
        }
        private Task OnMinutesChanged(int? value)
        {
            if (!ShowMinutes || value.HasValue == false)
                value = 0;
            if (_value.HasValue && _value.Value.Minutes == value)
                return Task.CompletedTask;

            _value = UpdateMinutesWithPropagation(_value.GetValueOrDefault(), value.Value);
            return ValueChanged.InvokeAsync(_value);
        }
        private Task OnSecondsChanged(int? value)
        {
            if (!ShowSeconds || value.HasValue == false)
                value = 0;
            if (_value.HasValue && _value.Value.Seconds == value)
                return Task.CompletedTask;

            _value = UpdateSecondsWithPropagation(_value.GetValueOrDefault(), value.Value);
            return ValueChanged.InvokeAsync(_value);
        }

        private TimeSpan UpdateSecondsWithPropagation(TimeSpan ts, int seconds)
        {
            // With seconds hidden, the span comes back untouched, so neither a carry nor a
            // remainder is applied.
            if (!ShowSeconds)
            {
                seconds = 0;
                return ts;
            }
            // Whole minutes are carried up: 75 seconds on 0:02:10 gives 1 extra minute, so minutes
            // become 3 and seconds become 15.
            int minutesFromSeconds = seconds / 60;
            if (minutesFromSeconds != 0)
                ts = UpdateMinutesWithPropagation(ts, ts.Minutes + minutesFromSeconds);
            return new TimeSpan(
                ts.Days,
                ts.Hours,
                ts.Minutes,
                seconds % 60);
        }

        private TimeSpan UpdateMinutesWithPropagation(TimeSpan ts, int minutes)
        {
            if (!ShowMinutes)
            {
                minutes = 0;
                return ts;
            }
            int hoursFromMinutes = minutes / 60;
            // If hours are hidden, the carry returns the span unchanged, so entering 90 minutes
            // keeps only 30 minutes.
            if (hoursFromMinutes != 0)
                ts = UpdateHoursWithPropagation(ts, ts.Hours + hoursFromMinutes);
            return new TimeSpan(
                ts.Days,
                ts.Hours,
                minutes % 60,
                ts.Seconds);
        }

        private TimeSpan UpdateHoursWithPropagation(TimeSpan ts, int hours)
        {
            if (!ShowHours)
            {
                hours = 0;
                return ts;
            }
            // Entering 27 hours on a span of 1 day carries 1 day, giving 2 days and 3 hours.
            int daysFromHours = hours / 24;
            if (daysFromHours != 0)
                ts = UpdateDaysWithPropagation(ts, ts.Days + daysFromHours);
            return new TimeSpan(
                ts.Days,
                hours % 24,
                ts.Minutes,
                ts.Seconds);
        }

        private TimeSpan UpdateDaysWithPropagation(TimeSpan ts, int days)
        {
            if (!ShowDays)
            {
                days = 0;
                return ts;
            }
            // Days are the top unit, so the count replaces the day part with no further carry.
            return new TimeSpan(
                days,
                ts.Hours,
                ts.Minutes,
                ts.Seconds);
        }
    }
}
