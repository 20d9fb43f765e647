/*
 * Stores the kind of communication session a record describes as one CommunicationSessionTypes
 * value, on top of the base Id and update ticks.
 */
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using SQLite;
using Newtonsoft.Json;

namespace Galrivan.Mobile.Common.Data
{
	public class CommunicationSessionInfo : AzureTableEntityBase
	{
		private CommunicationSessionTypes m_CommSessionType;

		public CommunicationSessionTypes CommSessionType
		{
			get
			{
				return m_CommSessionType;
			}
			set
			{
				Set(ref m_CommSessionType, value);
			}
		}
	}
}
