/*
 * Generic base for paged list pages. The requested page comes from the "page" query parameter and
 * is clamped. When the clamped value differs from the stored page, the class stores it, syncs the
 * jump field and awaits OnPageChangedAsync, where subclasses react to the new page. The pagination
 * bar and the jump field never set CurrentPage directly. They build a URL with the page parameter
 * and navigate, so each change returns through the query string and OnParametersSetAsync.
 * Subclasses supply ItemsPerPage and may override PaginatedResults, which the parameterless render
 * helpers read.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Navigation;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Pages
{
	public abstract class PaginatedPageBase<TItem> : PageBase
	{
		// this takes care of converting to int and validating, no need for own [FromQuery] attribute
        [Parameter, SupplyParameterFromQuery(Name = _pageQueryParam)]
        public int RequestedPageNumber { get; init; } = 1;
		/// <summary>
		/// Holds the number typed into the jump field. It is reset to the current page on every
		/// page change and is only acted on by Enter or the adornment click.
		/// </summary>
		private int _jumpPage;

		/// <summary>
		/// This is 0 until the first page change is handled, so the first parameter set counts as a
		/// change whenever the clamped request differs from 0.
		/// </summary>
		protected int CurrentPage { get; private set; }
		protected bool HasPageChanged => IsPageChange(RequestedPageNumber);
        /// <summary>
        /// All items. Typically <see cref="PaginatedResults{T}"/>, but can be customized for pagination optimization.
        /// </summary>
        protected virtual PaginatedResults<TItem> PaginatedResults { get; set; } = null!;
		protected abstract int ItemsPerPage { get; }
		private const string _pageQueryParam = "page";

		protected override async Task OnParametersSetAsync()
		{
			await base.OnParametersSetAsync();

			// Comparing clamped values means a request that clamps to the page already shown
			// triggers no reload.
			if (HasPageChanged)
			{
				CurrentPage = PaginationHelper.ClampPageNumber(RequestedPageNumber);
				// The jump field is resynced so it shows the page actually displayed, not a stale
				// typed value.
				_jumpPage = CurrentPage;
				await OnPageChangedAsync(CurrentPage);
			}
		}

		protected bool IsPageChange(int newPage) => !(CurrentPage == PaginationHelper.ClampPageNumber(newPage));

        private static int? GetQueryPageValue(int pageNumber)
		{
			int actualPageNum = PaginationHelper.ClampPageNumber(pageNumber);
			// Page 1, or anything clamped to 1 or below, becomes null. GetUriWithQueryParameter
			// removes a parameter whose value is null, so the first page has no "page" in its URL.
			return (actualPageNum <= 1) ? null : actualPageNum;
		}

		protected string GetUrlForPage(int pageNumber)
		{
			return Navigation.GetUriWithQueryParameter(_pageQueryParam, GetQueryPageValue(pageNumber));
		}

		protected string GetUrlForPage(int pageNumber, Dictionary<string, object?>? additionalQueryParameters)
		{
            if (additionalQueryParameters is null)
                return GetUrlForPage(pageNumber);
            // The caller's dictionary is modified: the "page" key is added or overwritten before
            // the URI is built.
            additionalQueryParameters[_pageQueryParam] = GetQueryPageValue(pageNumber);
			return Navigation.GetUriWithQueryParameters(additionalQueryParameters);
		}

		protected void NavigateToPage(int pageNumber, bool forceLoad = false, bool replace = false)
		{
            pageNumber = PaginationHelper.ClampPageNumber(pageNumber);
			// Navigating to the page already shown does nothing, for example when the selected
			// pagination button is clicked again.
			if (!IsPageChange(pageNumber))
				return;

			string uri = GetUrlForPage(pageNumber);
			NavigateTo(uri, forceLoad, replace);
		}

		protected void NavigateToPage(int pageNumber, Dictionary<string, object?>? additionalQueryParameters, bool forceLoad = false, bool replace = false)
		{
            // Unlike the other overload, this one does not check IsPageChange, so it navigates
            // even to the current page. This lets other query parameters change.
            pageNumber = PaginationHelper.ClampPageNumber(pageNumber);
            string uri = GetUrlForPage(pageNumber, additionalQueryParameters);
			NavigateTo(uri, forceLoad, replace);
		}

		protected virtual Task OnPageChangedAsync(int pageNumber) => Task.CompletedTask;

		protected RenderFragment RenderPaginationControls()
			=> RenderPaginationControls(PaginatedResults, ItemsPerPage);

		protected RenderFragment RenderPaginationControls(PaginatedResults<TItem> allItems, int itemsPerPage) => builder =>
		{
			int pageCount = PaginationHelper.CalculatePageCount(allItems, itemsPerPage);
			// The current page is capped by the page count before clamping, so current page 7 with
			// 5 pages shows 5 as selected.
			int selectedPage = PaginationHelper.ClampPageNumber(Math.Min(pageCount, CurrentPage));

			builder.OpenComponent<MudPagination>(0);
			builder.AddAttribute(1, "Variant", Variant.Outlined);
			builder.AddAttribute(2, "BoundaryCount", 1);
			builder.AddAttribute(3, "MiddleCount", 1);
			builder.AddAttribute(4, "Class", "align-self-center");
			builder.AddAttribute(5, "ShowNextButton", true);
			builder.AddAttribute(6, "ShowPreviousButton", true);
			builder.AddAttribute(7, "Count", pageCount);
			builder.AddAttribute(8, "Size", Size.Medium);
			builder.AddAttribute(9, "Selected", selectedPage);
			// Selecting a page navigates instead of updating CurrentPage, and the update arrives
			// through the query parameter.
			builder.AddAttribute(10, "SelectedChanged", EventCallback.Factory.Create<int>(this, page => NavigateToPage(page)));
			builder.CloseComponent();
		};

		protected RenderFragment RenderPageJumpControls()
			=> RenderPageJumpControls(PaginatedResults, ItemsPerPage);

		protected RenderFragment RenderPageJumpControls(PaginatedResults<TItem> allItems, int itemsPerPage) => builder =>
		{
			int pageCount = PaginationHelper.CalculatePageCount(allItems, itemsPerPage);

			builder.OpenComponent<MudNumericField<int>>(0);
			builder.AddAttribute(1, "Value", _jumpPage);
			// Typing only stores the value; no navigation happens until Enter or the adornment is
			// clicked.
			builder.AddAttribute(2, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _jumpPage = value));
			builder.AddAttribute(3, "Min", 1);
			// The upper bound is the computed page count. NavigateToPage still clamps whatever
			// value is submitted.
			builder.AddAttribute(4, "Max", pageCount);
			builder.AddAttribute(5, "Label", "Jump");
			builder.AddAttribute(6, "Variant", Variant.Text);
			builder.AddAttribute(7, "Class", "align-self-center main-page-background");
			builder.AddAttribute(8, "Style", "max-width: 100px;");
			builder.AddAttribute(9, "HideSpinButtons", true);
			builder.AddAttribute(10, "Adornment", Adornment.End);
			builder.AddAttribute(11, "AdornmentIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><polygon points=\"15.5,5 11,5 16,12 11,19 15.5,19 20.5,12\"/><polygon points=\"8.5,5 4,5 9,12 4,19 8.5,19 13.5,12\"/></g></g>");
			builder.AddAttribute(12, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => NavigateToPage(_jumpPage)));
			builder.AddAttribute(13, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, e =>
			{
				if (e.IsEnter())
					NavigateToPage(_jumpPage);
			}));
			builder.CloseComponent();
		};
	}
}
