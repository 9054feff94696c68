/*
 * Shows an admin page of logged HTTP requests, filtered and paged, with the filter state kept in
 * the URL query string. On each parameter pass the query values are copied into _searchFilter. A
 * page of results is fetched from the history provider only when that filter differs from the one
 * last fetched on the client, or when the page changed. Input handlers edit _searchFilter and then
 * navigate to a URL rebuilt from it, and the next parameter pass reloads the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Services;
using QuareRix.StalcraftClan.UI.Utilities.Navigation;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.Utilities;
using Web = Microsoft.AspNetCore.Components.Web;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Security
{
	public partial class RequestHistoryListPage : PaginatedPageBase<RequestHistoryEntryInfo>
	{
		/// <summary>
		/// These query-string keys are used both by the SupplyParameterFromQuery attributes and by
		/// BuildQueryParams, so the URLs the page writes are the same ones it reads.
		/// </summary>
		private static class QueryParams
		{
			public const string Address = "address";
			public const string Path = "path";
			public const string Methods = "methods";
			public const string UserAgent = "userAgent";
			public const string After = "after";
			public const string Before = "before";
			public const string Bot = "bot";
			public const string Sort = "sort";
		}

		[Parameter]
		[SupplyParameterFromQuery(Name = QueryParams.Address)]
		public string? QueryAddress { get; init; }

		[Parameter]
		[SupplyParameterFromQuery(Name = QueryParams.Path)]
		public string? QueryPath { get; init; }

		[Parameter]
		[SupplyParameterFromQuery(Name = QueryParams.Methods)]
		public string? QueryMethods { get; init; }

		[Parameter]
		[SupplyParameterFromQuery(Name = QueryParams.UserAgent)]
		public string? QueryUserAgent { get; init; }

		[Parameter]
		[SupplyParameterFromQuery(Name = QueryParams.After)]
		public long? QueryAfter { get; init; }

		[Parameter]
		[SupplyParameterFromQuery(Name = QueryParams.Before)]
		public long? QueryBefore { get; init; }

		[Parameter]
		[SupplyParameterFromQuery(Name = QueryParams.Bot)]
		public bool? QueryBot { get; init; }

		[Parameter]
		[SupplyParameterFromQuery(Name = QueryParams.Sort)]
		public string? QuerySort { get; init; }

		[Inject]
		private ILogger<RequestHistoryListPage> Log { get; set; } = null!;
		[Inject]
		private IRequestHistoryProvider Provider { get; set; } = null!;
		[Inject]
		private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; } = null!;
		[Inject]
		private IResponseOverride ResponseOverride { get; set; } = null!;
		[Inject]
		private Utilities.ICdnUrlResolver CdnUrlResolver { get; set; } = null!;
		[Inject]
		private ITypedAuthorizationService AuthService { get; set; } = null!;

		/// <summary>
		/// Working filter edited by the inputs; LoadQueryParams overwrites it from the query string
		/// on every parameter pass.
		/// </summary>
		private RequestHistorySearchFilter _searchFilter = new RequestHistorySearchFilter();

		/// <summary>
		/// Copy of the last filter fetched on the client, used by LoadQueryParams to skip repeat
		/// fetches; it stays null until a client-side fetch succeeds.
		/// </summary>
		private RequestHistorySearchFilter? _previousSearchFilter;
		/// <summary>
		/// Raw picker dates, kept apart from the converted timestamps so that the range check
		/// compares the days the user picked.
		/// </summary>
		private DateTime? _searchFromDate;
		private DateTime? _searchToDate;

		protected override int ItemsPerPage => _searchFilter.Limit;
		/// <summary>
		/// Also true before any results exist, so the first render shows loading.
		/// </summary>
		public bool IsLoading => Loading || PaginatedResults == null;

		protected override async Task OnParametersSetAsync()
		{
			try
			{
				ToggleLoading(true);
				// LoadQueryParams is evaluated first, so the filter is refreshed on every pass; a
				// fetch starts only if it reports a change or the page number moved.
				await Task.WhenAll(LoadQueryParams() || HasPageChanged ? LoadHistoryAsync(RequestedPageNumber) : Task.CompletedTask);
			}
			finally
			{
				// Falls back to an empty page so the markup never sees null results, even after a
				// failed fetch.
				PaginatedResults ??= new StalcraftClan.Utilities.PaginatedResults<RequestHistoryEntryInfo>([], 0);
				await base.OnParametersSetAsync();
				ToggleLoading(false);
			}
		}

		private async Task LoadHistoryAsync(int page)
		{
			if (RenderLocation.IsClient)
				Log.LogDebug("Requesting request history");

			ToggleLoading(true);
			_searchFilter.Skip = PaginationHelper.CalculateSkipOffset(page, _searchFilter.Limit);
			try
			{
				PaginatedResults = await Provider.FindAsync(_searchFilter);

				if (RenderLocation.IsClient)
				{
					// The snapshot is stored only after a successful fetch, so a failed fetch
					// leaves the old snapshot and the next pass tries again.
					_previousSearchFilter = (RequestHistorySearchFilter)_searchFilter.Clone();
					Log.LogDebug("{Count} request history entries received from the server", PaginatedResults.Count);
				}
			}
			finally
			{
				ToggleLoading(false);
			}
		}

		private RenderFragment RenderResponseCode(int responseCode)
		{
			// Positive codes render as the number, -3 renders a red "BLOCKED" label, and zero or
			// any other negative value renders "--".
			if (responseCode > 0)
				return (__builder2) => __builder2.AddContent(223, responseCode);
			if (responseCode == -3)
				return (__builder2) =>
				{
					__builder2.OpenComponent<MudBlazor.MudText>(224);
					__builder2.AddComponentParameter(225, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.inherit));
					__builder2.AddComponentParameter(226, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Error));
					__builder2.AddAttribute(227, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => __builder3.AddContent(228, "BLOCKED")));
					__builder2.CloseComponent();
				};
			return (__builder2) => __builder2.AddContent(229, "--");
		}

		/// <summary>
		/// Decodes percent escapes and puts a zero-width space after each &amp;, so long query
		/// strings can wrap between parameters; "a%3Db%26c" becomes "a=b&amp;" + U+200B + "c".
		/// </summary>
		private static string DecodeUrl(string url)
		{
			// URL Decode
			url = System.Web.HttpUtility.UrlDecode(url);
			// add zero-width spaces after &
			url = url.Replace("&", "&\u200B");

			return url;
		}

		private static string GetUserLink(Guid userID)
		{
			// The implicit conversion gives the Base64Guid form used in the user link.
			Base64Guid guid = userID;
			return $"/admin/users/{guid}";
		}

		/// <summary>
		/// An invalid address stops the search before navigation; otherwise the new query string
		/// triggers OnParametersSetAsync, which does the loading.
		/// </summary>
		private void PerformSearch(int page)
		{
			if (!IsAddressValid())
				return;

			NavigateToPage(page, BuildQueryParams(), replace: false);
			ToggleLoading(false);
		}

		/// <summary>
		/// Treats the picked value as local time and converts it to UTC. With addDay it moves to
		/// the last microsecond of that day: midnight in a UTC+3 zone becomes 21:00 UTC on the day
		/// before, then 20:59:59.999999 UTC on the picked day.
		/// </summary>
		private UnixTimestamp? OffsetTimezone(DateTime? dt, bool addDay)
		{
			if (!dt.HasValue)
				return null;
			dt = DateTime.SpecifyKind(dt.Value, DateTimeKind.Local).ToUniversalTime();
			if (addDay)
				dt = dt.Value.AddDays(1).AddMicroseconds(-1);
			return new UnixTimestamp(dt.Value);
		}

		/// <summary>
		/// Only blank text clears the address; text that does not parse as an IP leaves the earlier
		/// address in the filter.
		/// </summary>
		private void OnAddressChanged(string? value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				_searchFilter.Address = null;
				return;
			}
			if (IPAddress.TryParse(value, out _))
				_searchFilter.Address = value.Trim();
		}

		private void OnAddressButtonClick()
		{
			PerformSearch(1);
		}

		private void OnAddressEnterPress(Web::KeyboardEventArgs e)
		{
			if (!e.IsEnter())
				return;

			PerformSearch(1);
		}

		/// <summary>
		/// Ignores its argument and checks the address already stored in the filter.
		/// </summary>
		private string? AddressValidation(string? value)
		{
			if (IsAddressValid())
				return null;
			return "Not a valid IPv4/IPv6 address.";
		}

		private bool IsAddressValid()
			=> string.IsNullOrWhiteSpace(_searchFilter.Address) || IPAddress.TryParse(_searchFilter.Address, out _);

		private void OnPathButtonClick()
		{
			PerformSearch(1);
		}

		private void OnPathEnterPress(Web::KeyboardEventArgs e)
		{
			if (!e.IsEnter())
				return;

			PerformSearch(1);
		}

		private void OnMethodsChanged(IEnumerable<string> methods)
		{
			// Order is ignored, so a reordered but unchanged selection does not navigate.
			if (methods.Same(_searchFilter.HttpMethods, ignoreOrder: true))
				return;

			_searchFilter.HttpMethods = methods.ToArray();
			PerformSearch(1);
		}

		private void OnUserAgentButtonClick()
		{
			PerformSearch(1);
		}

		private void OnUserAgentEnterPress(Web::KeyboardEventArgs e)
		{
			if (!e.IsEnter())
				return;

			PerformSearch(1);
		}

		private void OnBotChanged(bool? value)
		{
			if (value == _searchFilter.Bot)
				return;

			_searchFilter.Bot = value;
			PerformSearch(1);
		}

		private void OnSortChanged(SortOrder sort)
		{
			if (sort == _searchFilter.Sort)
				return;

			_searchFilter.Sort = sort;
			// Unlike the other filters, a sort change keeps the current page instead of going back
			// to page 1.
			PerformSearch(CurrentPage);
		}

		private void OnDateAfterChanged(DateTime? date)
		{
			if (date == _searchFromDate)
				return;

			// The raw date is stored before the check, so an invalid range keeps the filter's old
			// timestamp and runs no search.
			_searchFromDate = date;
			if (!IsDateRangeValid())
				return;

			_searchFilter.After = OffsetTimezone(_searchFromDate, addDay: false);
			PerformSearch(1);
		}

		private void OnDateBeforeChanged(DateTime? date)
		{
			if (date == _searchToDate)
				return;

			_searchToDate = date;
			if (!IsDateRangeValid())
				return;

			_searchFilter.Before = OffsetTimezone(_searchToDate, addDay: true);
			PerformSearch(1);
		}

		/// <summary>
		/// Either side may be missing; equal dates fail because the comparison is strict.
		/// </summary>
		private bool IsDateRangeValid()
			=> _searchFromDate == null || _searchToDate == null || _searchFromDate.Value < _searchToDate.Value;

		private bool LoadQueryParams()
		{
			_searchFilter.Skip = PaginationHelper.CalculateSkipOffset(RequestedPageNumber, ItemsPerPage);
			_searchFilter.Limit = ItemsPerPage;

			// A missing or unreadable sort falls back to Descending, which BuildQueryParams leaves
			// out of the URL.
			if (SortOrderExtensions.TryParseQueryStringValue(QuerySort, out SortOrder sort))
				_searchFilter.Sort = sort;
			else
				_searchFilter.Sort = SortOrder.Descending;

			_searchFilter.Address = QueryAddress;
			_searchFilter.Path = QueryPath;
			// A missing list means all allowed methods; BuildQueryParams leaves out a list equal
			// to that set, so both sides agree.
			_searchFilter.HttpMethods = (QueryMethods?.Split(',', System.StringSplitOptions.RemoveEmptyEntries)) ?? RequestHistorySearchFilter.AllowedHttpMethods;
			_searchFilter.UserAgent = QueryUserAgent;
			_searchFilter.After = QueryAfter != null ? new UnixTimestamp(QueryAfter.Value) : null;
			_searchFilter.Before = QueryBefore != null ? new UnixTimestamp(QueryBefore.Value) : null;
			_searchFilter.Bot = QueryBot;

			// Returns true when the refreshed filter differs from the snapshot of the last client
			// fetch.
			return _searchFilter.Equals(_previousSearchFilter) == false;
		}

		/// <summary>
		/// Keys are case-insensitive, and defaults become null: blank text, an address that does
		/// not parse, the full method set and Descending sort.
		/// </summary>
		public Dictionary<string, object?> BuildQueryParams()
		{
			Dictionary<string, object?> queryParams = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase)
			{
				[QueryParams.Address] = string.IsNullOrWhiteSpace(_searchFilter.Address) || !IPAddress.TryParse(_searchFilter.Address, out _) ? null : _searchFilter.Address.Trim(),
				[QueryParams.Path] = string.IsNullOrWhiteSpace(_searchFilter.Path) ? null : _searchFilter.Path.Trim(),
				[QueryParams.Methods] = _searchFilter.HttpMethods?.Any() != true || _searchFilter.HttpMethods.Same(RequestHistorySearchFilter.AllowedHttpMethods, ignoreOrder: true) ? null : string.Join(',', _searchFilter.HttpMethods),
				[QueryParams.UserAgent] = string.IsNullOrWhiteSpace(_searchFilter.UserAgent) ? null : _searchFilter.UserAgent.Trim(),
				[QueryParams.After] = _searchFilter.After?.Value,
				[QueryParams.Before] = _searchFilter.Before?.Value,
				[QueryParams.Bot] = _searchFilter.Bot,
				[QueryParams.Sort] = _searchFilter.Sort == SortOrder.Descending ? null : _searchFilter.Sort.ToQueryStringValue(),
			};

			return queryParams;
		}
	}
}
