/*
 * Maps a saved list filter to a SQLite row: a name and user id, enum choices for status, category,
 * alerts relationship, search fields, read method and sort order, search texts, tamper and
 * validation display selections, and three "all" switches that start true. Route selection is
 * persisted only as the JSON string SelectedRoutes. Assigning that string deserializes it into the
 * unmapped SelectedRoutesList, but assigning the list does not rewrite the string. Setters use the
 * base Set helper, except for the list rebuild inside SelectedRoutes.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using SQLite;
using Newtonsoft.Json;

namespace Galrivan.Mobile.Common.Data
{
    public class Filter: AzureTableEntityBase
    {
        private string m_Name;
        private StatusType m_MeterStatus;
		private MeterCategoryFilter m_MeterCategory;
		private AlertsRelationship m_AlertsRelationship;
		private MeterSessionSearchFields m_SearchField;
		private AlertsSearchFields m_AlertsSearchField;
		private string m_SearchText;
		private string m_AlertsSearchText;
		private String m_UserId;
        private string m_selectedRoutes;
        private List<string> m_selectedRoutesList;
        private ReadMethodFilter m_ReadMethod;
		private SortType m_sortType;

		public string Name {
			get { return m_Name; }
			set { Set(ref m_Name, value); }
		}

		public StatusType MeterStatus
		{
			get { return m_MeterStatus; }
			set { Set(ref m_MeterStatus, value); }
		}

		/// <summary>
		/// Backed by a field declared further down that starts as an empty string, not null.
		/// </summary>
		public string SelectedTamperDisplayType
		{
			get { return m_SelectedTamperDisplayType; }
			set { Set(ref m_SelectedTamperDisplayType, value); }
		}

        public string SelectedValidationDisplayType
		{
			get { return m_SelectedValidationDisplayType; }
			set { Set(ref m_SelectedValidationDisplayType, value); }
		}

		public MeterCategoryFilter MeterCategory
		{
			get { return m_MeterCategory; }
			set { Set(ref m_MeterCategory, value); }
		}

		public AlertsRelationship AlertsRelationship
		{
			get { return m_AlertsRelationship; }
			set { Set(ref m_AlertsRelationship, value); }
		}

		public MeterSessionSearchFields SearchField
		{
			get { return m_SearchField; }
			set { Set(ref m_SearchField, value); }
		}

		public AlertsSearchFields AlertsSearchField
		{
			get { return m_AlertsSearchField; }
			set { Set(ref m_AlertsSearchField, value); }
		}

		public string SearchText
		{
			get { return m_SearchText; }
			set { Set(ref m_SearchText, value); }
		}

		public string AlertsSearchText
		{
			get { return m_AlertsSearchText; }
			set { Set(ref m_AlertsSearchText, value); }
		}

        public string UserId {
			get { return m_UserId; }
			set { Set(ref m_UserId, value); }
		}

        public string SelectedRoutes
		{
            // Never returns null: a null field is replaced with an empty string, and that
            // replacement is written straight to the field, not through Set.
            get { return m_selectedRoutes = m_selectedRoutes ?? (m_selectedRoutes = string.Empty); }
            set {
                Set(ref m_selectedRoutes, value);
                // The string is stored first, and the list is then rebuilt from it; for example
                // ["A","B"] yields a two-item list, and a null value is passed on as an empty
                // string.
                m_selectedRoutesList = JsonConvert.DeserializeObject<List<string>>(m_selectedRoutes ?? string.Empty);
            }
        }

        /// <summary>
        /// Not a column; setting it leaves SelectedRoutes unchanged, so a list assigned here is not
        /// saved unless the string is updated too.
        /// </summary>
        [Ignore]
        public List<string> SelectedRoutesList
        {
            get { return m_selectedRoutesList; }
            set { Set(ref m_selectedRoutesList, value); }
        }

        private string m_SelectedTamperDisplayType = string.Empty;
        private string m_SelectedValidationDisplayType = string.Empty;

		/// <summary>
		/// These switches default to true on a new instance, unlike the enum fields, which start at
		/// their zero values.
		/// </summary>
		private bool m_selectedAll = true;
		private bool m_selectedAllTampers = true;
		private bool m_selectedAllValidation = true;

		public bool SelectedAll
		{
			get { return m_selectedAll; }
			set { Set(ref m_selectedAll, value);	}
		}


		public bool SelectedAllTampers
		{
			get { return m_selectedAllTampers; }
			set { Set(ref m_selectedAllTampers, value); }
		}

		public ReadMethodFilter ReadMethod
		{
			get { return m_ReadMethod; }
			set { Set(ref m_ReadMethod, value); }
		}

		public bool SelectedAllValidation
		{
			get { return m_selectedAllValidation; }
            set { Set(ref m_selectedAllValidation, value); }
		}

		public SortType SortByType
		{
			get { return m_sortType; }
			set { Set(ref m_sortType, value); }
		}
	}
}
