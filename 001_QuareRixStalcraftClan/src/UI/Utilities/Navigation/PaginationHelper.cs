/*
 * Page numbers here are 1-based. Page counts round up and never fall below 1, so 45 items at 20
 * per page give 3 pages and 0 items give 1. Page 5 then clamps to 3, and page 3 skips 40 items. A
 * null result set counts as one page.
 */
using System;
using System.Linq;

namespace QuareRix.StalcraftClan.UI.Utilities.Navigation
{
	public static class PaginationHelper
	{
		public static int ClampPageNumber(int page)
			=> Math.Max(page, 1);
		public static int ClampPageNumber(int page, int maxPages)
		{
			page = ClampPageNumber(page);
			return Math.Min(page, maxPages);
		}
		public static int ClampPageNumber(int page, int totalItemCount, int itemsPerPage)
		{
			int pageCount = CalculatePageCount(totalItemCount, itemsPerPage);
			return ClampPageNumber(page, pageCount);
		}
		public static int ClampPageNumber<TItem>(int page, StalcraftClan.Utilities.PaginatedResults<TItem> allItems, int itemsPerPage)
		{
			int pageCount = CalculatePageCount(allItems, itemsPerPage);
			return ClampPageNumber(page, pageCount);
		}

		/// <summary>
		/// Only the lower bound is applied here, so a page past the end still yields an offset
		/// beyond the items.
		/// </summary>
		public static int CalculateSkipOffset(int page, int itemsPerPage)
			=> (ClampPageNumber(page) - 1) * itemsPerPage;
		public static int CalculatePageCount(int totalItemCount, int itemsPerPage)
			=> ClampPageNumber((int)Math.Ceiling((double)totalItemCount / itemsPerPage));
		public static int CalculatePageCount<TItem>(StalcraftClan.Utilities.PaginatedResults<TItem> allItems, int itemsPerPage)
		{
			if (allItems == null)
				return 1;
			return CalculatePageCount((int)allItems.TotalCount, itemsPerPage);
		}
	}
}
