using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// This Class is used to maintain main list and filtered list in one place.
    /// This class is used as a source of truth for main list page i.e. readingchooser.
    /// </summary>
    public class DisplayCollection : Galrivan.Mobile.Common.Data.EntityBase
    {
        #region Private Variables

        private RangeEnabledObservableCollection<MeterSessionInfoProxy> m_MainMeterList;
        private IEnumerable<SortedObservableCollectionSortParameter<MeterSessionInfoProxy>> m_SortParameters;

        #endregion
        
        #region Constructors
        /// <summary>
        /// Holds the main meter list for the reading chooser. Collection synchronization lets
        /// bindings reach the list from other threads, guarded by a lock on the collection.
        /// </summary>
        public DisplayCollection(IEnumerable<MeterSessionInfoProxy> meterList, IEnumerable<SortedObservableCollectionSortParameter<MeterSessionInfoProxy>> sortParameters)
        {
            MainMeterList = new RangeEnabledObservableCollection<MeterSessionInfoProxy>(meterList);
            SortParameters = sortParameters;
            BindingBase.EnableCollectionSynchronization(MainMeterList, null, ObservableCollectionCallback);
        }

        public DisplayCollection(IEnumerable<MeterSessionInfoProxy> meterList)
        {
            MainMeterList = new RangeEnabledObservableCollection<MeterSessionInfoProxy>(meterList);
            BindingBase.EnableCollectionSynchronization(MainMeterList, null, ObservableCollectionCallback);
        }

        public DisplayCollection()
        {
            MainMeterList = new RangeEnabledObservableCollection<MeterSessionInfoProxy>();
            BindingBase.EnableCollectionSynchronization(MainMeterList, null, ObservableCollectionCallback);
        }
        #endregion

        #region Properties
        public RangeEnabledObservableCollection<MeterSessionInfoProxy> MainMeterList
        {
            get { return m_MainMeterList; }
            set
            {
                Set(ref m_MainMeterList, value);
                // This raises PropertyChanged a second time for the same property after Set.
                RaisePropertyChanged("MainMeterList");
            }
        }

        public IEnumerable<SortedObservableCollectionSortParameter<MeterSessionInfoProxy>> SortParameters
        {
            get { return m_SortParameters; }
            set
            {
                Set(ref m_SortParameters, value);
                RaisePropertyChanged("SortParameters");
                // Raised so that views bound to the list re-read it whenever the sort order
                // changes.
                RaisePropertyChanged("MainMeterList");
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// All binding access to the list is serialised through a lock on the collection itself.
        /// </summary>
        private void ObservableCollectionCallback(IEnumerable collection, object context, Action accessMethod, bool writeAccess)
        {
            lock (collection)
            {
                if (accessMethod != null)
                    accessMethod();
            }
        }


        /// <summary>
        /// This method is used to refresh the ReadingChooser.
        /// </summary>
        /// <param name="queriedList">List of Targets which needs to be added.</param>
        public void ReloadList(IEnumerable<MeterSessionInfoProxy> queriedList)
        {
            try
            {
                ThreadHelper.RunOnMainThread(() =>
                {
                    // On iOS a non-empty list is swapped for a new instance that is filled item by
                    // item; InsertRange then clears it and loads the same items again, so the
                    // final content is queriedList once.
                    if (MainMeterList.Any() && Device.RuntimePlatform == Device.iOS)
                    {
                        MainMeterList = new RangeEnabledObservableCollection<MeterSessionInfoProxy>();
                        // queriedList is enumerated more than once here, so a lazy query would run
                        // again each time.
                        queriedList.ToList().ForEach(m => MainMeterList.Add(m));
                    }

                    MainMeterList.InsertRange(queriedList);
                });
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// On iOS and Android the list is always replaced with a new instance instead of being
        /// refilled; bindings follow it through the MainMeterList property change.
        /// </summary>
        public void ReloadAlertsList(IEnumerable<MeterSessionInfoProxy> queriedList)
        {
            try
            {
                ThreadHelper.RunOnMainThread(() =>
                {
                    if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                    {
                        MainMeterList = new RangeEnabledObservableCollection<MeterSessionInfoProxy>();
                        queriedList.ToList().ForEach(m => MainMeterList.Add(m));
                    }
                    else
                        MainMeterList.InsertRange(queriedList);
                });
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This method is used to insert an item at appropriate index and not at the end of the list.
        /// </summary>
        /// <param name="msProxy">Target which needs to be added at the proper place.</param>
        /// <param name="index">Index where it should be added.</param>
        public void AddToList(MeterSessionInfoProxy msProxy,int index)
        {
                // Insert is queued on the main thread when called from a background thread, so it
                // can still be pending when this method returns.
                ThreadHelper.RunOnMainThread(() =>
                {
                    MainMeterList.Insert(index, msProxy);
                });
        }

        /// <summary>
        /// This method is used to insert the item at the top of the main list.
        /// </summary>
        /// <param name="msProxy">Item which needs to be added.</param>
        public void AddToListFront(MeterSessionInfoProxy msProxy)
        {
            try
            {
                // Unlike AddToList, this runs on the calling thread.
                MainMeterList.Insert(0, msProxy);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This method is used to move the item to top.
        /// </summary>
        /// <param name="msProxy">Item which needs to be added.</param>
        /// <param name="oldindex">Old Index that needs to be removed or moved</param>
        public void MoveToListFront(MeterSessionInfoProxy msProxy, int oldindex)
        {
            try
            {
                MainMeterList.Move(oldindex, 0);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This method is used to remove the item from the main list.
        /// </summary>
        /// <param name="msProxy">Item which needs to be removed.</param>
        public void RemoveFromList(MeterSessionInfoProxy msProxy)
        {
            MainMeterList.Remove((msProxy));
        }

        #endregion
    }
}
