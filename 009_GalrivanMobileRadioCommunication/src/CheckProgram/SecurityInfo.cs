using Galrivan.Mobile.Pnapi;

namespace Galrivan.Mobile.Radio.Communication.SRead.CheckProgram
{
	/// <summary>
	/// Wraps an S100EpSecurityState record (the endpoint's key IDs and security flags). Setters
	/// write straight into that shared record.
	/// </summary>
	public class SecurityInfo
	{
		private S100EpSecurityState dataSource;

		/// <summary>
		/// A null record is replaced with a fresh one, which the caller's variable also receives.
		/// </summary>
		internal SecurityInfo(ref S100EpSecurityState securityState)
		{
			if ((object)securityState == null)
			{
				securityState = new S100EpSecurityState();
			}
			dataSource = securityState;
		}

		public ushort? KeyIdUtility { get { return dataSource.KeyIdUtility; } set { dataSource.KeyIdUtility = value; } }

		public ushort? KeyIdReading1 { get { return dataSource.KeyIdReading1; } set { dataSource.KeyIdReading1 = value; } }

		public ushort? KeyIdReading2 { get { return dataSource.KeyIdReading2; } set { dataSource.KeyIdReading2 = value; } }

		public ushort? KeyIdProgramming1 { get { return dataSource.KeyIdProgramming1; } set { dataSource.KeyIdProgramming1 = value; } }

		public ushort? KeyIdProgramming2 { get { return dataSource.KeyIdProgramming2; } set { dataSource.KeyIdProgramming2 = value; } }

		public ushort? KeyIdRecovery1 { get { return dataSource.KeyIdRecovery1; } set { dataSource.KeyIdRecovery1 = value; } }

		public ushort? KeyIdRevocation1 { get { return dataSource.KeyIdRevocation1; } set { dataSource.KeyIdRevocation1 = value; } }

		public ushort? KeyIdRevocation2 { get { return dataSource.KeyIdRevocation2; } set { dataSource.KeyIdRevocation2 = value; } }

		public ushort SecurityFlags { get { return dataSource.SecurityFlags; } set { dataSource.SecurityFlags = value; } }

		/// <summary>
		/// Returns a new record copied field by field.
		/// </summary>
		internal S100EpSecurityState ToS100EpSecurityState()
		{
			return new S100EpSecurityState
			{
				KeyIdUtility = KeyIdUtility,
				KeyIdReading1 = KeyIdReading1,
				KeyIdReading2 = KeyIdReading2,
				KeyIdProgramming1 = KeyIdProgramming1,
				KeyIdProgramming2 = KeyIdProgramming2,
				KeyIdRecovery1 = KeyIdRecovery1,
				KeyIdRevocation1 = KeyIdRevocation1,
				KeyIdRevocation2 = KeyIdRevocation2,
				SecurityFlags = SecurityFlags,
			};
		}
	}

	/// <summary>
	/// One entry of the endpoint's security log, copied from the PNAPI record.
	/// </summary>
	public class SecurityLogEntry
	{
		internal SecurityLogEntry(S100EpSecurityLogEntry entry)
		{
			Timestamp = entry.Timestamp;
			TrackingId = entry.TrackingId;
			CommandId = entry.CommandId;
			Response = entry.Response;
		}

		public uint Timestamp { get; set; }

		public uint TrackingId { get; set; }

		public byte CommandId { get; set; }

		public byte Response { get; set; }

		internal S100EpSecurityLogEntry ToPnapiSecureLogEntry()
		{
			return new S100EpSecurityLogEntry { Timestamp = Timestamp, TrackingId = TrackingId, CommandId = CommandId, Response = Response };
		}
	}
}
