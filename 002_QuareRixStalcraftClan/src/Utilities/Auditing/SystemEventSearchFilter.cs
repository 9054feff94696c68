/*
 * Holds paging and search options for audit events and turns them into query-string parameters.
 * The override adds the event type and sort order only when they differ from their defaults. Clone
 * and value equality both cover skip, limit, type and sort, so filters can be copied and compared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Utilities.Auditing
{
	public sealed class SystemEventSearchFilter : PaginationFilter, ICloneable, IEquatable<SystemEventSearchFilter>
	{
		/// <summary>Default sort value.</summary>
		public const SortOrder DefaultSort = SortOrder.Descending;

		/// <inheritdoc/>
		/// <remarks>Default value is 50.</remarks>
		public override int MaxLimit => 50;

		/// <summary>Type of event to find. Set to <see langword="null"/> to search for all event types.</summary>
		public string Type { get; set; } = null;
		/// <summary>Defines the sort order.</summary>
		public SortOrder Sort { get; set; } = SortOrder.Descending;

		public SystemEventSearchFilter()
			: base()
		{
			// Starts at the maximum page size of 50 rather than any default from the base class.
			this.Limit = this.MaxLimit;
		}

		protected override void OnBuildingQueryString(IList<QueryStringParam> queryParams)
		{
			// A blank or whitespace type means all types, so no parameter is added.
			if (!string.IsNullOrWhiteSpace(this.Type))
				queryParams.Add(new QueryStringParam(nameof(this.Type), this.Type));
			// Descending is the default, so only other sort orders are written into the query.
			if (this.Sort != SortOrder.Descending)
				queryParams.Add(new QueryStringParam(nameof(this.Sort), this.Sort.ToStringFast()));
		}

		public object Clone() => new SystemEventSearchFilter()
		{
			Skip = this.Skip,
			Limit = this.Limit,
			Type = this.Type,
			Sort = this.Sort
		};

		public override bool Equals(object obj) => this.Equals(obj as SystemEventSearchFilter);

		public bool Equals(SystemEventSearchFilter other) =>
			other is not null &&
				   this.Skip == other.Skip &&
				   this.Limit == other.Limit &&
				   this.Type == other.Type &&
				   this.Sort == other.Sort;

		public override int GetHashCode() => HashCode.Combine(this.Skip, this.Limit, this.Type, this.Sort);
	}
}
