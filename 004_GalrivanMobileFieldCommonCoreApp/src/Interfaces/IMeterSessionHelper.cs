using System.Collections.Generic;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Helpers;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Wand;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    /// <summary>
    /// Applies reads from FSU, radio and device-id sources to a meter session.
    /// </summary>
    public interface IMeterSessionHelper
    {
        /// <summary>Saves the FSU read performed on the Meter, Customer and Meter Session / Advanced AMR.</summary>
        void SaveFSURead(RFReadStatus readStatus, MeterSession ms);

        /// <summary>Saves the Device ID read performed on the Advanced AMR.</summary>
        void SaveWandReading(bool deviceIdMissmatch, WandReading wandData, bool validateRead, MeterSession ms);

        /// <summary> Refresh from the database </summary>
        void Refresh(MeterSession ms);

        /// <summary>Saves the Radio information read performed on the Meter, Customer and Meter Session / Advanced AMR.</summary>
        void SaveRadioRead(ChoiceConnectEndpoint endpointRead, RFReadStatus radioReadStatus, RadioCommandMode radioMode, double? latitude, double? longitude, bool isBeaconMsg, MeterSession ms, string SkipCode = "");

        /// <summary>
        /// Maps the two tamper bytes to tamper names, which depend on endpoint type, extended type,
        /// packet type and device class.
        /// </summary>
        List<string> IdentifyTampers(EndpointType endpointBaseType, byte? extendedType, Galrivan.Mobile.Radio.PacketType packetType, byte Tamper1, byte tamper2, MeterSession ms, DeviceClass DeviceClass = DeviceClass.None);

        /// <summary>
        /// Out values tell the caller whether intervals and an advanced AMR record still need
        /// saving.
        /// </summary>
        bool SaveTwoWayResponse(string AdvAmrId, TwoWayResponse twoWayResponse, MeterSession ms, out bool intervalsNeedSaved, out MeterSessionAdvancedAMR msAAMRNeedsSaved);

        /// <summary>
        ///     Iterates through all possible reads and determines the best read for each field out of all the read sources (FSU,
        ///     Radio, DeviceID).  Then saves the "best" read for each field on the Meter, Customer and Meter Session / Advanced AMR
        ///     tables.</summary> <remarks>Called when pressing NEXT after a successful read, skip, NAN, etc.</remarks>
        void ApplyReadStatistics(MeterSession ms);

        /// <summary> Will save a skip record along with a skip code regardless of Read Method </summary>
        void ForceSkipReading(string SkipCode, MeterSession ms);

        /// <summary>
        /// Unlike ForceSkipReading, this skip may depend on the read method.
        /// </summary>
        void Skip(string SkipCode, MeterSession ms);

        /// <summary>
        /// Returns the session's alerts as text.
        /// </summary>
        string ListAlerts(MeterSession ms);
    }
}
