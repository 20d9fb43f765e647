/*
 * Maps a SQLite table row made of an integer primary key and a deleted flag.
 */
using Galrivan.Mobile.Common.Interfaces;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
	public class FeatureFlag
	{
		[MaxLength(36)]
		[PrimaryKey]
		public int Id { get; set; }

		public bool Deleted { get; set; }
	}
}
