using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using SQLite;
using System.Linq;

namespace Galrivan.Mobile.Common.Data
{
	/// <summary>
	/// Stores a rejected authorization reply for a meter session, keyed like AdvancedAMRRead by
	/// route and session ids.
	/// </summary>
	public class BadAuthResponse : AzureTableEntityBase, IRouteTableExtended
	{
		private string m_RouteId;
		private int m_RequestSequenceNumber;
		private string m_MeterSessionId;
		private string m_MeterSessionAdvAMRId;
		private byte[] m_ResponseData;
		private int m_ResponseDataLength;
		private BadAuthorizationResponseType m_ResponseType;
		private string m_UpdatedAtTicksForTransport;
		
		[Indexed(Unique = false)]
		public string RouteId
		{
			get
			{
				return m_RouteId;
			}
			set
			{
				Set(ref m_RouteId, value);
			}
		}

		public int RequestSequenceNumber
		{
			get
			{
				return m_RequestSequenceNumber;
			}
			set
			{
				Set(ref m_RequestSequenceNumber, value);
			}
		}

		[Indexed(Unique = false)]
		public string MeterSessionId
		{
			get
			{
				return m_MeterSessionId;
			}
			set
			{
				Set(ref m_MeterSessionId, value);
			}
		}

		[Indexed(Unique = false)]
		public string MeterSessionAdvAMRId
		{
			get
			{
				return m_MeterSessionAdvAMRId;
			}
			set
			{
				Set(ref m_MeterSessionAdvAMRId, value);
			}
		}

		/// <summary>
		/// The column is limited to 285 bytes. ResponseDataLength is stored separately and is not
		/// checked against the array length.
		/// </summary>
		[MaxLength(285)]
		public byte[] ResponseData
		{
			get
			{
				return m_ResponseData;
			}
			set
			{
				Set(ref m_ResponseData, value);
			}
		}

		/// <summary>
		/// Kept in its own column, so it can differ from ResponseData.Length. Readers should take
		/// the count from here.
		/// </summary>
		public int ResponseDataLength
		{
			get
			{
				return m_ResponseDataLength;
			}
			set
			{
				Set(ref m_ResponseDataLength, value);
			}
		}

		/// <summary>
		/// The enum is stored as its underlying integer, so renumbering members would change the
		/// meaning of existing rows.
		/// </summary>
		public BadAuthorizationResponseType ResponseType
		{
			get
			{
				return m_ResponseType;
			}
			set
			{
				Set(ref m_ResponseType, value);
			}
		}

		/// <summary>
		/// Since the proprerty UpdatedAt, from the response is used to determine record processing we need to 
		/// temporarily hold the incomming Ticks representation to insure the result UpDateAt is created by the server.
		/// When reads are created locally, the UpdatedAt is written to storage using the server supplied value.
		/// </summary>			
		[Ignore]
		public string UpdatedAtTicksForTransport
		{
			get
			{
				return m_UpdatedAtTicksForTransport;
			}
			// This is a plain assignment with no notification. The [Ignore] attribute keeps it out
			// of the local table.
			set
			{
				m_UpdatedAtTicksForTransport = value;
			}
		}
	}
}
