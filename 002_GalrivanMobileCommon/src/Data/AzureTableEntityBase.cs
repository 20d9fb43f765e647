/*
 * Gives each stored entity a string primary key and an UpdatedAtTicks column, and hands derived
 * classes a tick-string parser plus the m_Repository reference that Customer uses to load its
 * meters.
 */
using System;
using GalaSoft.MvvmLight;
using SQLite;
using Newtonsoft.Json;
using Galrivan.Mobile.Common.Repository;

namespace Galrivan.Mobile.Common.Data
{
	public abstract class AzureTableEntityBase: EntityBase
	{
		protected internal IRepository m_Repository;

		public bool Deleted { get; set; }

		[PrimaryKey , MaxLength(36) , Indexed (Unique = true)]
		public string Id { get; set; }

		[Column("UpdatedAtTicks")]
		[JsonIgnore]
		public long UpdatedAtTicks
		{
			get;
			set;
		}

        private long StringToTicks(string input)
        {
            if (long.TryParse(input, out long result))
            {
                return result;
            }

            return 0;
        }

		/// <summary>
		/// Null, non-numeric, zero or negative text all give null, so "abc" and "-5" yield no date,
		/// while "1000" yields new DateTime(1000).
		/// </summary>
		protected DateTime? TickStringToDateTime(string input)
		{
            DateTime? result = null;
            long tickNumber = StringToTicks(input);
            if (tickNumber > 0)
            {
                result = new DateTime(tickNumber);
            }

			return result;
		}

		/// <summary>
		/// A new GUID string fits MaxLength(36); UpdatedAtTicks starts at DateTime.MinValue.Ticks,
		/// which is 0.
		/// </summary>
		protected AzureTableEntityBase()
		{
			Id = Guid.NewGuid().ToString();
			UpdatedAtTicks = DateTime.MinValue.Ticks;
		}
	}
}
