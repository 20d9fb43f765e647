/*
 * Presents one endpoint read record as a list row: the endpoint ID comes from the model, and the
 * read value, type and tampers come from the separately assigned Endpoint. The consumption and
 * extended-type values come from casting Endpoint to capability interfaces, so they are null when
 * Endpoint is unset or lacks that capability. A relay command flips ExpandDetailsFlag, whose
 * setter notifies bindings.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using GalaSoft.MvvmLight.Command;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{   
    public class EndpointReadViewModel : ViewModelBase<EndpointRead>
    {
         public EndpointReadViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialogs, EndpointRead initialOrder)
             : base(navigationService, telemetryManager, dialogs, initialOrder)
         {
            ExpandDetailsCommand = new RelayCommand(() => ExpandDetailsFlag = !ExpandDetailsFlag);
        }

        /// <summary>
        /// Assigned after construction, and every derived property except EndpointID reads from it.
        /// It is a plain auto-property, so assigning it raises no change notification for those
        /// properties.
        /// </summary>
        public ChoiceConnectEndpoint Endpoint { get; set; }

        // The radio reads list's row: the endpoint, its read and, opened, its details.
        public uint EndpointID => Model.EndpointId;

        public uint? ReadValue => (Endpoint as ISupportConsumption)?.Reading.Read;

        public string EndpointTypeStr => Endpoint?.EndpointType.ToString();

        // Its details: the read as the app stores it (ten digits), the extended type and the
        // tampers the read raised.
        public string FormattedRead => ReadValue?.ToString().PadLeft(10, '0');

        public byte? ExtendedEndpointType => (Endpoint as ISupportExtendedTypes)?.ExtendedType;

        public string Tampers
        {
            get
            {
                var reading = (Endpoint as ISupportConsumption)?.Reading;
                // Yields null when there is no reading or its packet type is not a bubble-up
                // packet. Otherwise it decodes the tamper flags and keeps only nonzero entries as
                // "Name value"; for example, {A:0, B:2} gives "B 2".
                if (reading == null || !reading.PacketType.IsBubbleUpPacket())
                {
                    return null;
                }
                var tampers = ChoiceConnectEndpoint.DecodeBubbleUpTampers(Endpoint.EndpointType, reading.PacketType, reading.PhysicalTamper, reading.EncoderTamper, Endpoint.DeviceClass);
                return string.Join(", ", tampers.Where(tamper => tamper.Value != 0).Select(tamper => tamper.Key + " " + tamper.Value));
            }
        }

        bool m_ExpandDetailsFlag;
        public bool ExpandDetailsFlag
        {
            get => m_ExpandDetailsFlag;
            set => Set(ref m_ExpandDetailsFlag, value);
        }

        public ICommand ExpandDetailsCommand { get; }

        public ImageSource ToggleList => ImageSourceHelper.FromFile("upArrowBig.png");
    }
}
