/*
 * Shows a card, only while a date window is open, with a countdown to the next time in a fixed
 * table of UTC times. Clicking the teaser text or the link reveals an embedded video that plays by
 * itself. On initialization a detached loop, run only off the server, finds the next time,
 * re-renders, waits until one second past that time and then starts again. A
 * CancellationTokenSource shared with Dispose stops that wait. The first click sets
 * _disclaimerOpen, which swaps the two collapses, inserts the iframe and reports the click once
 * through the injected provider.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Rendering;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using static QuareRix.StalcraftClan.Utilities.AprilFools;
using Microsoft.JSInterop;
using System.Threading;
using Microsoft.AspNetCore.Components.Authorization;

namespace QuareRix.StalcraftClan.UI.Components.Emissions.AprilFools2023
{
    /// <summary>
    /// The card contents and the timer loop do nothing on the server: IsAprilFools returns false
    /// there, and SetNextEmissionAndStartTimerAsync and Dispose return at once, so the state below
    /// only changes during client rendering.
    /// </summary>
    public class OmegaEmissionCard : ComponentBase, IDisposable
    {
        /// <summary>
        /// Built once per process from AppInfo.URL. The query asks the player for autoplay, looping
        /// and hidden controls, and origin names the hosting page. The value is used only as the
        /// iframe src once the card has been opened.
        /// </summary>
        private static readonly string VideoURL = $"https://www.youtube-nocookie.com/embed/dQw4w9WgXcQ?autoplay=1&loop=1&modestbranding=1&disablekb=1&playsinline=1&rel=0&fs=0&controls=0&origin={AppInfo.URL}";

        [Inject]
        private IAprilFoolsEmissionClicksProvider ClicksProvider { get; set; }
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// When true, the date window is checked against UTC through RegionInvariantTimeRange. When
        /// false, the visitor's local calendar date must be April 1.
        /// </summary>
        [Parameter]
        public bool TimezoneInvariant { get; set; }

        /// <summary>
        /// The next emission in UTC. Only the timer loop writes it, inside InvokeAsync, and
        /// InlineTimestamp reads it on each render.
        /// </summary>
        private DateTime _nextEmission;
        /// <summary>
        /// Set by the first click and never cleared, so the swap to the video and the click report
        /// happen at most once per component instance.
        /// </summary>
        private bool _disclaimerOpen;
        /// <summary>
        /// Cancels the pending wait of the timer loop. It is replaced on each loop pass and
        /// cancelled by Dispose.
        /// </summary>
        private CancellationTokenSource _cts;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            
            // Everything is nested in ClientOnly. The date check below runs on every render, so
            // after the window ends the card disappears on the next re-render, such as the one the
            // timer loop triggers.
            __builder.OpenComponent<global::QuareRix.StalcraftClan.UI.Components.Rendering.ClientOnly>(0);
            __builder.AddAttribute(1, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {

                if (IsAprilFools())
                {
                    __builder2.OpenComponent<global::MudBlazor.MudItem>(0);
                    __builder2.AddComponentParameter(1, "xs", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>((int)12));
                    __builder2.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {

                        __builder3.OpenComponent<global::MudBlazor.MudCard>(0);
                        __builder3.AddComponentParameter(1, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>((int)2));
                        __builder3.AddComponentParameter(2, "Class", (object)("emission-card"));
                        __builder3.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {

                            __builder4.OpenComponent<global::MudBlazor.MudCardHeader>(0);
                            __builder4.AddAttribute(1, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {

                                __builder5.OpenComponent<global::MudBlazor.MudText>(0);
                                __builder5.AddComponentParameter(1, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>((global::MudBlazor.Typo)(global::MudBlazor.Typo.h2)));
                                __builder5.AddComponentParameter(2, "Class", (object)("d-flex flex-row gap-4 text-align-center"));
                                __builder5.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {

                                    __builder6.OpenComponent<global::MudBlazor.MudIcon>(0);
                                    __builder6.AddComponentParameter(1, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>skull-crossbones</title><path d=\"M15.8,18.5L21.8,20.1L21.4,22L12,19.5L2.6,22L2.1,20.1L8.1,18.5L2,16.9L2.5,15L11.9,17.5L21.3,15L21.8,16.9L15.8,18.5M18,8C18,9.8 17.2,11.3 16,12.4V15H14V13.7L14,13H13V15H11V13H10V13.7L10,15H8V12.4C6.8,11.3 6,9.8 6,8A6,6 0 0,1 12,2A6,6 0 0,1 18,8M11,7.5C11,6.7 10.3,6 9.5,6C8.7,6 8,6.7 8,7.5C8,8.3 8.7,9 9.5,9C10.3,9 11,8.3 11,7.5M13,11L12,9L11,11H13M16,7.5C16,6.7 15.3,6 14.5,6C13.7,6 13,6.7 13,7.5C13,8.3 13.7,9 14.5,9C15.3,9 16,8.3 16,7.5Z\" /></svg>"));
                                    __builder6.AddComponentParameter(2, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>((global::MudBlazor.Size)(global::MudBlazor.Size.Large)));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(3, " \n                    Next OMEGA Emission \n                    ");
                                    __builder6.OpenComponent<global::MudBlazor.MudIcon>(4);
                                    __builder6.AddComponentParameter(5, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>skull-crossbones</title><path d=\"M15.8,18.5L21.8,20.1L21.4,22L12,19.5L2.6,22L2.1,20.1L8.1,18.5L2,16.9L2.5,15L11.9,17.5L21.3,15L21.8,16.9L15.8,18.5M18,8C18,9.8 17.2,11.3 16,12.4V15H14V13.7L14,13H13V15H11V13H10V13.7L10,15H8V12.4C6.8,11.3 6,9.8 6,8A6,6 0 0,1 12,2A6,6 0 0,1 18,8M11,7.5C11,6.7 10.3,6 9.5,6C8.7,6 8,6.7 8,7.5C8,8.3 8.7,9 9.5,9C10.3,9 11,8.3 11,7.5M13,11L12,9L11,11H13M16,7.5C16,6.7 15.3,6 14.5,6C13.7,6 13,6.7 13,7.5C13,8.3 13.7,9 14.5,9C15.3,9 16,8.3 16,7.5Z\" /></svg>"));
                                    __builder6.AddComponentParameter(6, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>((global::MudBlazor.Size)(global::MudBlazor.Size.Large)));
                                    __builder6.CloseComponent();
                                }
                                ));

                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(4, "\n            ");
                            __builder4.OpenComponent<global::MudBlazor.MudCardContent>(5);
                            __builder4.AddAttribute(6, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {

                                __builder5.OpenComponent<global::MudBlazor.MudText>(0);
                                __builder5.AddComponentParameter(1, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>((global::MudBlazor.Typo)(global::MudBlazor.Typo.h3)));
                                __builder5.AddComponentParameter(2, "Class", (object)("align-self-center d-flex flex-row align-self-center justify-center pb-2"));
                                __builder5.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {

                                    // Shows _nextEmission as low-precision relative text, with the
                                    // full date in a tooltip. Highlight and underline are turned
                                    // off so it reads as part of the heading.
                                    __builder6.OpenComponent<global::QuareRix.StalcraftClan.UI.Components.Common.InlineTimestamp>(0);
                                    __builder6.AddComponentParameter(1, "Timestamp", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<DateTime>(_nextEmission));
                                    __builder6.AddComponentParameter(2, "DisableHighlight", (object)    (global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true)));
                                    __builder6.AddComponentParameter(3, "DisableUnderline", (object)    (global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true)));
                                    __builder6.AddComponentParameter(4, "Format", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::QuareRix.StalcraftClan.Globalization.TimestampFormat>((global::QuareRix.StalcraftClan.Globalization.TimestampFormat)(global::QuareRix.StalcraftClan.Globalization.TimestampFormat.RelativeLowPrecision)));
                                    __builder6.AddComponentParameter(5, "EnableTooltip", (object)        (global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true)));
                                    __builder6.AddComponentParameter(6, "TooltipFormat", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::QuareRix.StalcraftClan.Globalization.TimestampFormat>((global::QuareRix.StalcraftClan.Globalization.TimestampFormat)(global::QuareRix.StalcraftClan.Globalization.TimestampFormat.FullDate)));
                                    __builder6.CloseComponent();
                                }
                                ));

                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(1, "\n        \n                ");
                                // The two collapses take opposite values of _disclaimerOpen, so
                                // exactly one of them is expanded: the teaser before the first
                                // click and the video panel after it.
                                __builder5.OpenComponent<global::MudBlazor.MudCollapse>(2);
                                __builder5.AddComponentParameter(3, "Expanded", (object)        (global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!_disclaimerOpen)));
                                __builder5.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {

                                    __builder6.OpenComponent<global::MudBlazor.MudText>(0);
                                    __builder6.AddComponentParameter(1, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>((global::MudBlazor.Typo)(global::MudBlazor.Typo.body1)));
                                    // The teaser text and the link below both route to
                                    // OnExpandClickAsync, so clicking either opens the panel. The
                                    // guard in that method turns repeat clicks into no-ops.
                                    __builder6.AddComponentParameter(2, "onclick", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnExpandClickAsync));
                                    __builder6.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {

                                        __builder7.AddContent(4, "A new, ");
                                        __builder7.OpenComponent<global::MudBlazor.MudText>(5);
                                        __builder7.AddComponentParameter(6, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>((global::MudBlazor.Color)(global::MudBlazor.Color.Error)));
                                        __builder7.AddComponentParameter(7, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>((global::MudBlazor.Typo)(global::MudBlazor.Typo.inherit)));
                                        __builder7.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {

                                            __builder8.AddContent(9, "extremely dangerous");
                                        }
                                        ));

                                        __builder7.CloseComponent();
                                        __builder7.AddContent(10, " emission type that gives ");
                                        __builder7.AddMarkupContent(11, "<span class=\"rainbow-text\">special rewards</span> in Stalcraft");
                                    }
                                    ));

                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(2, "\n                    ");
                                    __builder6.OpenComponent<global::MudBlazor.MudLink>(3);
                                    __builder6.AddComponentParameter(4, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>((global::MudBlazor.Typo)(global::MudBlazor.Typo.h5)));
                                    __builder6.AddComponentParameter(5, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnExpandClickAsync)));
                                    __builder6.AddComponentParameter(6, "Style", (object)("font-weight: bold;"));
                                    __builder6.AddAttribute(7, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {

                                        __builder7.AddContent(8, "Click to learn more!");
                                    }
                                    ));

                                    __builder6.CloseComponent();
                                }
                                ));

                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(3, "\n        \n                ");
                                __builder5.OpenComponent<global::MudBlazor.MudCollapse>(4);
                                __builder5.AddComponentParameter(5, "Expanded", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_disclaimerOpen)));
                                __builder5.AddAttribute(6, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {

                                    // The CSS class overrides the iframe's width and height
                                    // attributes, so the player fills the card width at 500px high
                                    // on a black background.
                                    __builder6.AddMarkupContent(7, "<style>\n                        .omega-emission-player {\n                            width: 100%;\n                            height: 500px;\n                            background-color: black;\n                            flex-grow: 1;\n                            margin-top: 9px;\n                        }\n                    </style>"
                                    );

                                    // The iframe is added to the tree only after the click,
                                    // instead of just being hidden by the collapse. Because of
                                    // that, the video does not load or start playing while the
                                    // card is closed.
                                    if (_disclaimerOpen)

                                    {
                                        __builder6.OpenElement(9, "iframe");
                                        __builder6.AddAttribute(10, "class", "omega-emission-player");
                                        __builder6.AddAttribute(11, "disablePictureInPicture");
                                        __builder6.AddAttribute(12, "width", "560");
                                        __builder6.AddAttribute(13, "height", "500");
                                        __builder6.AddAttribute(14, "src", VideoURL);
                                        __builder6.AddAttribute(15, "title", "Stalcraft OMEGA Emission");
                                        __builder6.AddAttribute(16, "frameborder", "0");
                                        __builder6.AddAttribute(17, "allow", "accelerometer; autoplay; encrypted-media; gyroscope");
                                        __builder6.AddAttribute(18, "referrerpolicy", "no-referrer-when-downgrade");
                                        __builder6.CloseElement();
                                    }
                                }
                                ));

                                __builder5.CloseComponent();
                            }
                            ));

                            __builder4.CloseComponent();
                        }
                        ));

                        __builder3.CloseComponent();
                    }
                    ));

                    __builder2.CloseComponent();
                }
            }
            ));

            __builder.CloseComponent();
        }

        /// <summary>
        /// The returned task is discarded so initialization does not wait on a loop whose delay can
        /// last until the next emission.
        /// </summary>
        protected override void OnInitialized()
        {
            // do not wait for it to finish
            _ = SetNextEmissionAndStartTimerAsync();
            base.OnInitialized();
        }

        /// <summary>
        /// Each pass computes the next emission, renders it, waits until one second after it and
        /// then starts a fresh pass, so the countdown moves on to the following entry without any
        /// user action. Example: at 14:00 UTC on March 31 the next time is 14:10, so the wait is 10
        /// minutes and 1 second.
        /// </summary>
        private async Task SetNextEmissionAndStartTimerAsync()
        {
            // No timer is started during server rendering. Dispose repeats this check, since no
            // token source exists there.
            if (RenderLocation.IsServer)
                return;

            // After its awaits, this method can resume outside the renderer's context. The field
            // write and re-render are therefore marshalled through InvokeAsync.
            await InvokeAsync(() =>
            {
                _nextEmission = GetNextEmission();
                StateHasChanged();
            });

            // Cancels and disposes the previous pass's token source before replacing it. That
            // pass's delay has already completed by this point, so this only releases the source.
            if (_cts != null)
                Dispose();
            _cts = new CancellationTokenSource();
            CancellationToken t = _cts.Token;

            // GetNextEmission returns a time more than 2.5 minutes after its own clock read, so
            // the delay is positive unless that much time passes between the two reads. The added
            // second makes the next pass run after the emission instant, where its lookup skips
            // that entry.
            TimeSpan delay = (_nextEmission - DateTime.UtcNow);
            delay = delay.Add(TimeSpan.FromSeconds(1));

            // When Dispose cancels t, Task.Delay throws and the empty catch absorbs it. This ends
            // the chain, because no new pass is started.
            try
            {
                await Task.Delay(delay, t);

                // do not wait for it to finish
                _ = SetNextEmissionAndStartTimerAsync();
            }
            catch { }
        }

        /// <summary>
        /// Returns false on the server, so server output contains only the empty ClientOnly
        /// wrapper. The client render then decides using the client's clock.
        /// </summary>
        private bool IsAprilFools()
        {
            if (RenderLocation.IsServer)
                return false;

            if (TimezoneInvariant)
                return RegionInvariantTimeRange.IsWithinRange(DateTime.UtcNow);
            else
            {
                // Only the local calendar date counts here. The card shows from 00:00 to 23:59 on
                // April 1 in the visitor's own time zone, independent of the UTC table.
                DateTime localNow = DateTime.Now.Date;
                return localNow.Day == 1 && localNow.Month == 4;
            }
        }

        /// <summary>
        /// Looks from 2.5 minutes past the current UTC time and picks the first table entry after
        /// that, so an emission that is imminent or just happening is skipped. Example: at April 1
        /// 12:01:00 UTC, now becomes 12:03:30, the 12:03 entry is not later than that, and 15:00 is
        /// returned. FirstOrDefault relies on the table being in ascending order.
        /// </summary>
        private DateTime GetNextEmission()
        {
            DateTime now = DateTime.UtcNow.AddMinutes(2.5);
            DateTime nextEmission = GetEmissionTimesForYear(now.Year)
                .FirstOrDefault(dt => dt > now);
            // After the year's last entry (April 2 16:10 UTC) nothing matches and
            // default(DateTime) comes back. The result is then 32.5 minutes after the real current
            // time, so the loop keeps running on a made-up time.
            if (nextEmission == default)
                nextEmission = now.AddMinutes(30);
            return nextEmission;
        }

        /// <summary>
        /// Opens the video panel and records one click. The flag is set and StateHasChanged is
        /// called before the await, so the panel opens at once even if recording is slow. A failure
        /// from the provider is swallowed and leaves the panel open.
        /// </summary>
        private async Task OnExpandClickAsync()
        {
            if (_disclaimerOpen)
                return;
            _disclaimerOpen = true;
            StateHasChanged();
            try
            {
                await ClicksProvider.AddEmissionClickAsync(null, default);
            }
            catch { }
        }

        /// <summary>
        /// Eighteen fixed UTC times from March 31 to April 2 of the given year, listed in ascending
        /// order as GetNextEmission needs. A new array is built on each call.
        /// </summary>
        private static DateTime[] GetEmissionTimesForYear(int year)
        {
            return new DateTime[18] {
                new DateTime(year, 3, 31, 12, 0, 0, DateTimeKind.Utc),
                new DateTime(year, 3, 31, 14, 10, 0, DateTimeKind.Utc),
                new DateTime(year, 3, 31, 16, 40, 0, DateTimeKind.Utc),
                new DateTime(year, 3, 31, 20, 27, 0, DateTimeKind.Utc),
                new DateTime(year, 3, 31, 23, 48, 0, DateTimeKind.Utc),
                new DateTime(year, 4, 1, 2, 8, 0, DateTimeKind.Utc),
                new DateTime(year, 4, 1, 5, 33, 0, DateTimeKind.Utc),
                new DateTime(year, 4, 1, 8, 59, 0, DateTimeKind.Utc),
                new DateTime(year, 4, 1, 12, 3, 0, DateTimeKind.Utc),
                new DateTime(year, 4, 1, 15, 0, 0, DateTimeKind.Utc),
                new DateTime(year, 4, 1, 18, 10, 0, DateTimeKind.Utc),
                new DateTime(year, 4, 1, 21, 56, 0, DateTimeKind.Utc),
                new DateTime(year, 4, 2, 1, 15, 0, DateTimeKind.Utc),
                new DateTime(year, 4, 2, 3, 39, 0, DateTimeKind.Utc),
                new DateTime(year, 4, 2, 6, 39, 0, DateTimeKind.Utc),
                new DateTime(year, 4, 2, 8, 43, 0, DateTimeKind.Utc),
                new DateTime(year, 4, 2, 12, 26, 0, DateTimeKind.Utc),
                new DateTime(year, 4, 2, 16, 10, 0, DateTimeKind.Utc)
            };
        }

        /// <summary>
        /// Stops the timer loop by cancelling its pending delay. The loop also calls it between
        /// passes to release the previous source. Cancel has its own try because it throws if the
        /// source was already disposed.
        /// </summary>
        public void Dispose()
        {
            if (RenderLocation.IsServer)
                return;

            try { _cts?.Cancel(); } catch { }
            _cts.TryDispose();
        }
    }
}
