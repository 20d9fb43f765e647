/*
 * Factory contract that builds map objects from meters: meter pins, singly or as a list,
 * Xamarin.Forms.Maps positions and LatLon values from coordinates, and meter lists built with a
 * navigation service and repository.
 */
using System.Collections.Generic;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Factories
{
    public interface IMapFactory
    {
        IMeterPinModel CreateNewMeterPin(Meter item, string fullAddress, ICurrentModelManager currentModelManager, IMobileNavigationService navigationService);
        /// <summary>
        /// Batch form of CreateNewMeterPin, taking addresses from a string-to-string dictionary
        /// instead of one fullAddress.
        /// </summary>
        IList<IMeterPinModel> CreateNewMeterPinList(IList<Meter> items, IDictionary<string, string> addressDictionary, ICurrentModelManager currentModelManager, IMobileNavigationService navigationService);
        Position CreateNewPosition(double latitude, double longitude);
        LatLon CreateNewLatLon(double latitude, double longitude);
        List<Meter> CreateMeterViewModelList(IList<Meter> meters, IMobileNavigationService navService, IRepository repo);
    }
}
