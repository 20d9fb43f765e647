using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// Class for the viewmodel when a map pin is clicked for a meter.
    /// </summary>
    public class MeterPinModel : IMeterPinModel
    {
        public ICommand NavigateExternalMapCommand { get; set; }
        public ICommand MakeCurrentMeterCommand { get; set; }

        private readonly ICurrentModelManager m_CurrentModelManager;
        private readonly IMobileNavigationService m_NavigationService;

        public MeterPinModel(ICurrentModelManager currentModelManager, IMobileNavigationService navigationService)
        {
            m_CurrentModelManager = currentModelManager;
            m_NavigationService = navigationService;
            NavigateExternalMapCommand = new RelayCommand(NavigateExternalMap);
            // The command parameter must be an int: the number of pages to pop after the meter is
            // switched.
            MakeCurrentMeterCommand = new Command<int>((param) =>
            {
                SwitchCurrentMeter(param);
            });
        }

        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the address for the map.
        /// </summary>
        /// <value>The address.</value>
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets the type of pin, i.e. circle, square, etc.
        /// </summary>
        /// <value>The type.</value>
        public PinType Type { get; set; }

        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        /// <value>The latitude.</value>
        public double Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        /// <value>The longitude.</value>
        public double Longitude { get; set; }

        /// <summary>
        /// Navigates to the external map.
        /// </summary>
        private void NavigateExternalMap()
        {
            // Only iOS and Android open a map; on any other platform this does nothing. A null
            // Address throws on either path.
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Spaces become '+' for the query string; other reserved characters are percent-encoded.
                Device.OpenUri(new Uri(string.Format("http://maps.apple.com/?q={0}", Uri.EscapeDataString(Address).Replace("%20", "+"))));
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                Device.OpenUri(new Uri("geo:0,0?q=" + Uri.EscapeDataString(Address)));
            }
        }

        /// <summary>
        /// Switches the current meter as well as navigates back to primary map page
        /// </summary>
        /// <remarks> The param number should always correspond to depth of current meter page inside map page </remarks>
        private void SwitchCurrentMeter(int timesToGoBack)
        {
            // The current meter is set before going back, so the page that shows afterwards
            // already sees the new selection.
            m_CurrentModelManager.SetCurrentMeterSession(Id);

            // A zero or negative count switches the meter without going back at all.
            for (int x = 0; x < timesToGoBack; x++)
            {
                m_NavigationService.GoBack();
            }
        }
    }
}
