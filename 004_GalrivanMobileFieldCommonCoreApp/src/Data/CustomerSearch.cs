/*
 * Holds the state of one customer search: the chosen search field, the typed input, a flag for
 * whether results exist, the results collection and the selected customer. Field, input and flag
 * setters go through the base class Set with their property names, and the results collection is
 * created once in the constructor.
 */
using System.Collections.ObjectModel;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    public class CustomerSearch : EntityBase
    {
        MeterSessionSearchFields m_searchField;
        string m_searchInput;
        /// <summary>
        /// Starts true, so before any search runs the flag reports results.
        /// </summary>
        bool m_hasSearchResults = true;

        public CustomerSearch()
        {
            SearchResults = new ObservableCollection<MeterSessionInfoProxy>();
            SearchField = MeterSessionSearchFields.None;
        }
        
        public MeterSessionSearchFields SearchField
        {
            get { return m_searchField; }
            set { 
                Set<MeterSessionSearchFields>(ref m_searchField, value, "SearchField");
            }
        }
        public string SearchInput
        {
            get { return m_searchInput; }
            set
            {
                Set<string>(ref m_searchInput, value, "SearchInput");
            }
        }


        public bool HasSearchResults 
        {
            get => m_hasSearchResults;
            set => Set<bool>(ref m_hasSearchResults, value, "HasSearchResults");
        }

        public ObservableCollection<MeterSessionInfoProxy> SearchResults { get; private set; }

        /// <summary>
        /// Unlike the other properties, this is a plain auto-property and does not go through Set.
        /// </summary>
        public MeterSessionInfoProxy SelectedCustomer { get; set; }
    }
}
