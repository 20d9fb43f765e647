using Galrivan.Mobile.Common.Interfaces;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
	/// <summary>
	/// Key used for encrompted data in a read
	/// </summary>
    public class SecureSessionKey : AzureTableEntityBase, IRouteTable
    {
		/// <summary>
		/// Route Id the meter is tied to
		/// </summary>
		private string m_RouteId;

		/// <summary>
		/// Id that ties the key back to the meter
		/// </summary>
		private string m_MeterSessionAdvancedAMRId;

		/// <summary>
		/// The actual encrypted key
		/// </summary>
		private byte[] m_EncryptedSessionKey;

		/// <summary>
		/// ID for the route
		/// </summary>
		[Indexed()]
		public string RouteId
		{
			get
			{
				return m_RouteId;
			}
			set
			{
				Set(ref m_RouteId, value, "RouteId");
			}
		}

		/// <summary>
		/// Id of the meter the key is tied to
		/// </summary>
		public string MeterSessionAdvancedAMRId
		{
			get
			{
				return m_MeterSessionAdvancedAMRId;
			}
			set
			{
				Set(ref m_MeterSessionAdvancedAMRId, value, "MeterSessionAdvancedAMRId");
			}
		}

		/// <summary>
		/// The encrypted key to be stored in the database
		/// </summary>
		public byte[] EncryptedSessionKey
		{
			get
			{
				return m_EncryptedSessionKey;
			}
			set
			{
				// The array reference is stored as given, so later changes made by the caller
				// through that reference are visible here.
				Set(ref m_EncryptedSessionKey, value, "EncryptedSessionKey");
			}
		}
    }
}
