/*
 * Creates map objects: lat/lon and position values, meter pin models built from Meter records, and
 * a new list of meters. The constructor takes five services from the MvvmLight SimpleIoc default
 * container, so those types must be registered before a MapFactory is created.
 * CreateNewMeterPinList looks up each meter's address by customer id and hands off to
 * CreateNewMeterPin. That method fills a MeterPinModel wired to the caller's model manager and
 * navigation service.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using System.Collections.Generic;
using Galrivan.Mobile.Common.Repository;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Factories
{
    public class MapFactory : IMapFactory
    {
        #region Private Variables
        /// <summary>
        /// These services are resolved once, in the constructor, and kept for the instance's
        /// lifetime.
        /// </summary>
        private ITelemetryManager m_TelemetryManager;
        private IAppSettings m_AppSettings;
        private IDialogs m_Dialogs;
        private ISurveyHelper m_SurveyHelper;
        private IViewControlFactory m_ViewControlFactory;
        #endregion

        #region Constructors
        /// <summary>
        /// Each dependency comes from SimpleIoc.Default at construction time, so the container must
        /// be set up first.
        /// </summary>
        public MapFactory()
        {
            m_TelemetryManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ITelemetryManager>();
            m_AppSettings = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IAppSettings>();
            m_Dialogs = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IDialogs>();
            m_SurveyHelper = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ISurveyHelper>();
            m_ViewControlFactory = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IViewControlFactory>();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a new LatLon in latitude, longitude order, without range checks.
        /// </summary>
        public LatLon CreateNewLatLon(double latitude, double longitude)
        {
            var latLon = new LatLon(latitude, longitude);
            return latLon;
        }

        /// <summary>
        /// Builds one pin model per meter, keeping the input order; an empty items list gives an
        /// empty result.
        /// </summary>
        public IList<IMeterPinModel> CreateNewMeterPinList(IList<Meter> items, IDictionary<string, string> addressDictionary, ICurrentModelManager currentModelManager, IMobileNavigationService navigationService)
        {
            List<IMeterPinModel> pinList = new List<IMeterPinModel>();
            foreach (Meter item in items)
            {
                string address;
                // A meter whose CustomerId has no entry gets an empty address instead of stopping
                // the loop.
                if (!addressDictionary.TryGetValue(item.CustomerId, out address))
                {
                    address = "";
                }
                pinList.Add(CreateNewMeterPin(item, address, currentModelManager, navigationService));
            }

            return pinList;
        }

        public IMeterPinModel CreateNewMeterPin(Meter item, string fullAddress, ICurrentModelManager currentModelManager, IMobileNavigationService navigationService)
        {
            // Name comes from the meter number and Type is always Place; the two services go to
            // the pin model's constructor.
            IMeterPinModel pinItem =
                new MeterPinModel(currentModelManager, navigationService)
                {
                    Id = item.Id,
                    Name = item.MeterNumber,
                    Address = fullAddress,
                    Type = PinType.Place,
                    Latitude = item.Latitude,
                    Longitude = item.Longitude
                };
            return pinItem;
        }

        /// <summary>
        /// Returns a new Position built from latitude, then longitude.
        /// </summary>
        public Position CreateNewPosition(double latitude, double longitude)
        {
            Position pos = new Position(latitude, longitude);
            return pos;
        }

        /// <summary>
        /// Adds each meter to a new list in the same order, so adding or removing entries in the
        /// result leaves the input list unchanged.
        /// </summary>
        public List<Meter> CreateMeterViewModelList(IList<Meter> meters, IMobileNavigationService navService, IRepository repo)
        {
            List<Meter> calloutItems = new List<Meter>();
            foreach (var meter in meters)
            {
                calloutItems.Add(meter);
            }

            return calloutItems;
        }
        #endregion
    }
}
