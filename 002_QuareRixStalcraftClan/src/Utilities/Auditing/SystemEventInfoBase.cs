/*
 * Base for audit events that hold an ID and a timestamp, both fixed once a derived class calls the
 * protected constructor.
 */
using System;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Utilities.Auditing
{
	[JsonAddTypeName]
	public abstract class SystemEventInfoBase : ISystemEvent, IIdentifiable
	{
		[JsonProperty("id")]
		public Guid ID { get; }

		[JsonProperty("timestamp")]
		public DateTime Timestamp { get; }

		protected SystemEventInfoBase(Guid id, DateTime timestamp)
		{
			this.ID = id;
			this.Timestamp = timestamp;
		}
	}
}
