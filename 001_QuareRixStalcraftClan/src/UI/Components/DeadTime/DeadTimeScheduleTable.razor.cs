/*
 * Shows one region's dead-time schedule as a one-column table. The header holds the region's
 * display name, and each time range gets its own row, written as "start until end" with both times
 * in bold. Each time parameters are set, the schedule is fetched from the injected provider for
 * Region, turned into concrete date-time ranges for the current UTC date, and cached in a field
 * that the render reads. Times are converted to local time and formatted as short times just
 * before they are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Net.Http.Headers;
using MudBlazor;
using QuareRix.StalcraftClan.DeadTime;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.DeadTime
{
    public class DeadTimeScheduleTable : ComponentBase
    {
        // inject via [Inject] properties, as per https://blazor-university.com/components/components-and-inheritance/#constructors-and-dependency-injection
        [Inject]
        private ITimestampFormatter Formatter
        {
            get;
            set;
        }

        [Inject]
        private IDeadTimeScheduleProvider Provider
        {
            get;
            set;
        }

        [Inject]
        private IUserContext UserContext
        {
            get;
            set;
        }

        [Inject]
        private IRenderLocation RenderLocation
        {
            get;
            set;
        }

        [Inject]
        private ICdnUrlResolver CdnUrlResolver
        {
            get;
            set;
        }

        [Inject]
        private ITypedAuthorizationService AuthService
        {
            get;
            set;
        }


        [Parameter, EditorRequired]
        public StalcraftRegion Region
        {
            get;
            init;
        }

        /// <summary>
        /// Holds the materialized schedule for the current Region. It is null until the first
        /// OnParametersSet, and while it is null the table body stays empty.
        /// </summary>
        private IEnumerable<DateTimeRange> _schedule;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MudSimpleTable>(0);
            __builder.AddComponentParameter(1, "Hover", true);
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(3, "thead");
                __builder2.OpenElement(4, "tr");
                __builder2.OpenElement(5, "th");
                __builder2.OpenComponent<MudText>(6);
                __builder2.AddComponentParameter(7, "Typo", Typo.h4);
                __builder2.AddComponentParameter(8, "Class", "text-align-center");
                __builder2.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(10, Region.GetDisplayName());
                }

                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(11, "\n    ");
                __builder2.OpenElement(12, "tbody");

                // Loops over the cached array, so rendering never calls the provider. A null
                // schedule gives a header with no rows.
                foreach (DateTimeRange range in _schedule ?? Enumerable.Empty<DateTimeRange>())
                {
                    __builder2.OpenElement(13, "tr");
                    __builder2.OpenElement(14, "td");
                    __builder2.OpenComponent<MudText>(15);
                    __builder2.AddComponentParameter(16, "Typo", Typo.body1);
                    __builder2.AddComponentParameter(17, "Class", "text-align-center");
                    __builder2.AddAttribute(18, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(19, RenderTime(range.Start));
                        __builder3.AddContent(20, " until ");
                        __builder3.AddContent(21, RenderTime(range.End));
                    }

                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }

                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            // The current UTC date is read once and given to every range's ToDateTimeRange, so all
            // rows are placed on the same day even if midnight passes during the loop.
            DateOnly now = DateOnly.FromDateTime(DateTime.UtcNow);
            _schedule = Provider.GetScheduleForRegion(Region)
                .Select(range => range.ToDateTimeRange(now)).ToArray();

            base.OnParametersSet();
        }

        private RenderFragment RenderTime(DateTime time)
        {
            // The conversion happens before the closure is built, so the fragment captures the
            // value already in local time. ToLocalTime treats an Unspecified kind as UTC and
            // leaves a Local kind unchanged.
            time = time.ToLocalTime();
            return __builder =>
            {
                __builder.OpenElement(22, "b");
                __builder.AddContent(23, Formatter.Format(time, TimestampFormat.ShortTime));
                __builder.CloseElement();
            };
        }
    }
}
