/*
 * Records emission timing from the Stalcraft API: an optional current start plus the previous
 * start and end. Equality and hashing compare all three timestamps. The operators go through the
 * default comparer, so two nulls compare equal and a null on one side compares unequal.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuareRix.StalcraftClan.StalcraftAPI
{
	public sealed class StalcraftApiEmissionInformation : IEquatable<StalcraftApiEmissionInformation>
	{
		[JsonProperty("currentStart")]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime? CurrentStart { get; init; }

		[JsonProperty("previousStart")]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime PreviousStart { get; init; }

		[JsonProperty("previousEnd")]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime PreviousEnd { get; init; }

		public override bool Equals(object obj) => this.Equals(obj as StalcraftApiEmissionInformation);
		public bool Equals(StalcraftApiEmissionInformation other)
		{
			return other is not null &&
				   this.CurrentStart == other.CurrentStart &&
				   this.PreviousStart == other.PreviousStart &&
				   this.PreviousEnd == other.PreviousEnd;
		}

		public override int GetHashCode() => HashCode.Combine(this.CurrentStart, this.PreviousStart, this.PreviousEnd);

		/// <summary>
		/// Counts as different only when both the previous start and the previous end changed. For
		/// example, the same start with a new end returns false. A null argument always counts as
		/// different.
		/// </summary>
		public bool IsPreviousEmissionDifferent(StalcraftApiEmissionInformation otherEmission) =>
			otherEmission is null || (otherEmission.PreviousStart != this.PreviousStart && otherEmission.PreviousEnd != this.PreviousEnd);

		/// <summary>
		/// EqualityComparer.Default deals with null on either side before it calls Equals.
		/// </summary>
		public static bool operator ==(StalcraftApiEmissionInformation left, StalcraftApiEmissionInformation right) => EqualityComparer<StalcraftApiEmissionInformation>.Default.Equals(left, right);
		public static bool operator !=(StalcraftApiEmissionInformation left, StalcraftApiEmissionInformation right) => !(left == right);
	}
}
