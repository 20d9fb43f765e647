/*
 * Stores one named property of a data collector profile as its own row, so a profile is a set of
 * these rows that share a ProfileDetailName.
 */
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using GalaSoft.MvvmLight;

namespace Galrivan.Mobile.Common.Data
{
	public class DataCollectorProfile : AzureTableEntityBase
	{
		private string m_ProfileDetailName;
		private ProfilePropertyNames m_ProfilePropertyName;
		private DataCollectorParameterType m_ProfilePropertyType;
		private string m_ProfilePropertyValue;

		public string ProfileDetailName
		{
			get
			{
				return m_ProfileDetailName;
			}
			set
			{
				Set(ref m_ProfileDetailName, value);
			}
		}

		public ProfilePropertyNames ProfilePropertyName
		{
			get
			{
				return m_ProfilePropertyName;
			}
			set
			{
				Set(ref m_ProfilePropertyName, value);
			}
		}

		public DataCollectorParameterType ProfilePropertyType
		{
			get
			{
				return m_ProfilePropertyType;
			}
			set
			{
				Set(ref m_ProfilePropertyType, value);
			}
		}

		/// <summary>
		/// Kept as a string for every property type, with ProfilePropertyType recorded alongside it
		/// to tell how the text is meant.
		/// </summary>
		public string ProfilePropertyValue
		{
			get
			{
				return m_ProfilePropertyValue;
			}
			set
			{
				Set(ref m_ProfilePropertyValue, value);
			}
		}
	}
}
