using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.StalcraftAPI.Serialization;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.StalcraftAPI
{
	/// <summary>
	/// Values arrive in several JSON types, so a custom converter decides which constructor and
	/// ApiType to use.
	/// </summary>
	[JsonConverter(typeof(StalcraftApiCharacterStatConverter))]
	[PrerenderingJsonConverter<StalcraftApiCharacterStat>]
	[System.Diagnostics.DebuggerDisplay("{ID,nq} = {Value,nq}")]
	public sealed class StalcraftApiCharacterStat
	{
		public string ID { get; }
		public StalcraftApiStatType ApiType { get; }

		[JsonIgnore]
		public bool IsInteger => this.ApiType == StalcraftApiStatType.Integer;
		[JsonIgnore]
		public bool IsDecimal => this.ApiType == StalcraftApiStatType.Decimal;
		[JsonIgnore]
		public bool IsDate => this.ApiType == StalcraftApiStatType.Date;
		[JsonIgnore]
		public bool IsDuration => this.ApiType == StalcraftApiStatType.Duration;

		/// <summary>
		/// The runtime type of Value follows ApiType: int, double, DateTime or TimeSpan.
		/// </summary>
		public object Value { get; set; }

		/// <summary>Defines new instance of the stat retrieved from API.</summary>
		/// <param name="id">ID of the stat.</param>
		/// <param name="value">Value of the stat.</param>
		public StalcraftApiCharacterStat(string id, int value)
			: this(id, StalcraftApiStatType.Integer, value)
		{ }
		/// <summary>Defines new instance of the stat retrieved from API.</summary>
		/// <param name="id">ID of the stat.</param>
		/// <param name="value">Value of the stat.</param>
		public StalcraftApiCharacterStat(string id, double value)
			: this(id, StalcraftApiStatType.Decimal, value)
		{ }
		/// <summary>Defines new instance of the stat retrieved from API.</summary>
		/// <param name="id">ID of the stat.</param>
		/// <param name="value">Value of the stat.</param>
		public StalcraftApiCharacterStat(string id, DateTime value)
			: this(id, StalcraftApiStatType.Date, value)
		{ }
		/// <summary>Defines new instance of the stat retrieved from API.</summary>
		/// <param name="id">ID of the stat.</param>
		/// <param name="value">Value of the stat.</param>
		public StalcraftApiCharacterStat(string id, TimeSpan value)
			: this(id, StalcraftApiStatType.Duration, value)
		{ }
		/// <summary>Defines new instance of the stat retrieved from API.</summary>
		private StalcraftApiCharacterStat(string id, StalcraftApiStatType apiType, object value)
		{
			this.ID = id;
			this.ApiType = apiType;
			this.Value = value;
		}

		/// <summary>
		/// A plain cast, so T must match the stored type exactly; for example, an Integer stat read
		/// as long throws InvalidCastException.
		/// </summary>
		public T GetValueAs<T>() => (T)this.Value;
	}

}
