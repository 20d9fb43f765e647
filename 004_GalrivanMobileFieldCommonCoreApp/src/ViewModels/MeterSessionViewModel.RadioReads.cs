/*
 * Records meter reads taken by radio, wand and FSU into the session model. It also decides, from
 * the current read condition and the data-collector profile, what follow-up a read needs. Each
 * Save method writes the values, read code and related fields onto Model, then calls
 * ApplyReadStatistics, increments ReadAttempts and refreshes the view, in that order.
 * SaveRadioRead routes a read by beacon flag, packet type and endpoint type, calling
 * VerifyRIVARequests and the CP formatters along the way. The three Needs properties read the same
 * profile keys and differ only in the setting value they match.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Common;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Wand;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// Meters the session view model.
    /// </summary>
    public partial class MeterSessionViewModel : ViewModelBase<MeterSession>
    {
        /// <summary>
        /// True when the profile setting tied to the current read condition equals
        /// DialsOrNoUseOrInvalidOrInactive. Skip and NoDials share SkipsWithoutComments, Overflow
        /// and Underflow share HighReadsWithoutComments, and NotRead and Inactive each have their
        /// own key. Any other condition, or a setting absent from the profile (defaulting to None),
        /// gives false.
        /// </summary>
        public bool NeedsReadReentryWithMeterValidation
        {
            get
            {
                if ((Model.ReadCondition == ReadConditionType.Skip && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.SkipsWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.DialsOrNoUseOrInvalidOrInactive)
                  || (Model.ReadCondition == ReadConditionType.Overflow && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.HighReadsWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.DialsOrNoUseOrInvalidOrInactive)
                  || (Model.ReadCondition == ReadConditionType.NoDials && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.SkipsWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.DialsOrNoUseOrInvalidOrInactive)
                  || (Model.ReadCondition == ReadConditionType.Underflow && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.HighReadsWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.DialsOrNoUseOrInvalidOrInactive)
                  || (Model.ReadCondition == ReadConditionType.NotRead && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.NotReadWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.DialsOrNoUseOrInvalidOrInactive)
                  || (Model.ReadCondition == ReadConditionType.Inactive && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.InactivesWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.DialsOrNoUseOrInvalidOrInactive))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Uses the same condition-to-setting mapping as NeedsReadReentryWithMeterValidation but
        /// matches InvalidOrInactive. Because each of the three Needs properties compares against a
        /// different value, at most one of them is true for a given condition.
        /// </summary>
        public bool NeedsReadReentry
        {
            get
            {
                if ((Model.ReadCondition == ReadConditionType.Skip && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.SkipsWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.InvalidOrInactive)
                  || (Model.ReadCondition == ReadConditionType.Overflow && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.HighReadsWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.InvalidOrInactive)
                  || (Model.ReadCondition == ReadConditionType.NoDials && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.SkipsWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.InvalidOrInactive)
                  || (Model.ReadCondition == ReadConditionType.Underflow && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.HighReadsWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.InvalidOrInactive)
                  || (Model.ReadCondition == ReadConditionType.NotRead && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.NotReadWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.InvalidOrInactive)
                  || (Model.ReadCondition == ReadConditionType.Inactive && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.InactivesWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.InvalidOrInactive))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Matches DialsOrNoUseOrInvalid under the same mapping. For example, a Skip read with
        /// SkipsWithoutComments set to that value returns true here and false from both reentry
        /// properties.
        /// </summary>
        public bool NeedsValidationAckOnly
        {
            get
            {
                if ((Model.ReadCondition == ReadConditionType.Skip
                    && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.SkipsWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.DialsOrNoUseOrInvalid)

              || (Model.ReadCondition == ReadConditionType.Overflow
                    && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.HighReadsWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.DialsOrNoUseOrInvalid)

              || (Model.ReadCondition == ReadConditionType.NoDials
                    && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.SkipsWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.DialsOrNoUseOrInvalid)

              || (Model.ReadCondition == ReadConditionType.Underflow
                    && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.HighReadsWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.DialsOrNoUseOrInvalid)

              || (Model.ReadCondition == ReadConditionType.NotRead
                    && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.NotReadWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.DialsOrNoUseOrInvalid)

              || (Model.ReadCondition == ReadConditionType.Inactive
                    && DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.InactivesWithoutComments, AckHiLoOnNoUseInactiveType.None) == AckHiLoOnNoUseInactiveType.DialsOrNoUseOrInvalid))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Saves the FSU read.
        /// </summary>
        /// <param name="readStatus"></param>
        public void SaveFSURead(RFReadStatus readStatus)
        {
            // A processed FSU read has no dial value, so both RawRead and MeterValue hold the
            // literal "Processed" and the read code is set to match.
            if (readStatus == RFReadStatus.Processed)
            {
                Model.RawRead = "Processed";
                Model.MeterValue = "Processed";
                Model.RFReadStatus = RFReadStatus.Processed;
                SetReadCode(ReadCodeType.Processed);
            }
            else
            {
                // Other statuses only record the status; RawRead, MeterValue and ReadCode keep
                // whatever they already held.
                Model.RFReadStatus = readStatus;
            }

            ApplyReadStatistics();
            Model.ReadAttempts++;

            // Refresh is handed to ThreadHelper.RunOnMainThread here, whereas SaveWandReading and
            // SaveRadioRead call it directly.
            Galrivan.Mobile.Field.Common.CoreApplication.Helpers.ThreadHelper.RunOnMainThread(() =>
            {
                Refresh();
            });
        }

        /// <summary>
        /// Saves the wand reading.
        /// </summary>
        /// <param name="deviceIdMissmatch">if set to <c>true</c> [device identifier missmatch].</param>
        /// <param name="wandData">The wand data.</param>
        /// <param name="validateRead">if set to <c>true</c> [validate read].</param>
        public void SaveWandReading(bool deviceIdMissmatch, WandReading wandData, bool validateRead)
        {
            // Left-pads the wand digits to ten characters, e.g. "12345" becomes "0000012345"; a
            // reading already ten or more characters long is kept as is.
            Model.RawRead = wandData.Reading.PadLeft(10, '0');
            Model.WandCorruptionInd = 0; //Reset wand corruption indicator for every read

            // An ID digit error takes precedence: if both error flags are set the indicator is 1,
            // not 2.
            if (wandData.IdDigitTypeError)
            {
                Model.WandCorruptionInd = 1;
            }
            else if (wandData.ReadDigitTypeError)
            {
                Model.WandCorruptionInd = 2;
            }

            Model.MeterValue = wandData.FormattedReading;
            // Validation is optional here, but the failure count below is still incremented if
            // ReadCondition already holds a failing condition.
            if (validateRead)

            {
                Validate();
            }

            if (Model.ReadCondition != ReadConditionType.None && Model.ReadCondition != ReadConditionType.NonStandardRead)
            {
                Model.CurrentValidationFailureCount += 1;
            }

            // This check must run before SetReadCode replaces ReadCode with Wand; placed after it,
            // it would never see Optical.
            if (Model.ReadCode == ReadCodeType.Optical)
            {
                Model.SkipCode = string.Empty;
            }

            SetReadCode(ReadCodeType.Wand);

            // ChangedWandDeviceId is written only on a mismatch; otherwise it keeps its previous
            // value.
            if (deviceIdMissmatch)
            {
                Model.ChangedWandDeviceId = wandData.DeviceID;
            }

            // Statistics are applied before ReadAttempts is incremented, the same order every Save
            // method uses.
            ApplyReadStatistics();

            Model.ReadAttempts++;

            Refresh();
        }

        /// <summary>
        /// Converts an integer DC reading in thousandths to text, e.g. 12345 gives "12.345" and 5
        /// gives "00.005"; null gives an empty string.
        /// </summary>
        internal string CPFormattedDCRead(int? DcReading, bool useFCSIntervalFormatting = false)
        {
            if (DcReading == null)
            {
                return string.Empty;
            }
            else
            {
                string formattedDC = string.Empty;
                double doubleReading = (double)DcReading / (1000.0);
                // Negative values drop the leading zero pad, e.g. -1500 gives "-1.500", unless
                // useFCSIntervalFormatting forces "00.000", which gives "-01.500".
                if ((doubleReading >= 0) | useFCSIntervalFormatting)
                {
                    // ToString with a format uses the current culture, so the decimal separator
                    // follows the device locale.
                    formattedDC = doubleReading.ToString("00.000");
                }
                else
                {
                    formattedDC = doubleReading.ToString("0.000");
                }
                return formattedDC;
            }
        }

        /// <summary>
        /// Converts an integer AC reading in tenths, e.g. 2405 gives "240.5" and 5 gives "00.5";
        /// null gives an empty string.
        /// </summary>
        internal string CPFormattedAcRead(int? AcReading)
        {
            if (AcReading == null)
            {
                return string.Empty;
            }
            else
            {
                return ((double)AcReading / (10.0)).ToString("00.0");
            }
        }

        public void VerifyRIVARequests(ChoiceConnectEndpoint endpointRead)
        {
            // Endpoints that are neither 100TCP nor 200TCP electric and not residential
            // single-measurement have their advanced AMR requests marked for RIVA, but only when
            // contingency reads exist.
            if (endpointRead.EndpointType != EndpointType.Electric100TCP &&
                endpointRead.EndpointType != EndpointType.Electric200TCP &&
                endpointRead.MarketType != MarketType.ResidentialSingleMeasurement)
            {
                if (HasAnyContingencyReads)
                {
                    MarkAdvAMRRequestsForRIVAProcessing(RivaMarker.MarkRIVARequests);
                }
            }
            else
            {
                // This branch also covers non-TCP residential single-measurement endpoints, which
                // mark nothing; only TCP endpoints with unprocessed advanced AMRs get
                // MarkNoneRIVARequests.
                if ((endpointRead.EndpointType == EndpointType.Electric100TCP ||
                    endpointRead.EndpointType == EndpointType.Electric200TCP) && HasNotProcessedAAMRS)
                {
                    MarkAdvAMRRequestsForRIVAProcessing(RivaMarker.MarkNoneRIVARequests);
                }
            }
        }

        public void SaveRadioRead(ChoiceConnectEndpoint endpointRead, RFReadStatus radioReadStatus, RadioCommandMode radioMode, double? latitude, double? longitude, bool isBeaconMsg, string skipCode = "")
        {
            Logger.Default.Debug(string.Format("SaveRadioRead: {0}", endpointRead.EndpointId));
            // Continuous radio mode records the read as drive-by; every other mode records it as
            // walk-by.
            var newReadCode = radioMode == RadioCommandMode.Continuous ? ReadCodeType.DriveBy : ReadCodeType.WalkBy;
            // Endpoints that do not carry consumption leave reading empty and skip the tamper,
            // packet-type and read-code updates below.
            ISupportConsumption sCommRead = endpointRead as ISupportConsumption;
            string reading = string.Empty;
            if (sCommRead != null)
            {
                reading = sCommRead.Reading.Read.ToString();


                // An exact type comparison, so a subclass of Endpoint500G does not take this path.
                if (sCommRead.GetType() == typeof(Endpoint500G))
                {
                    Endpoint500G endpoint500G = sCommRead as Endpoint500G;
                    if (endpoint500G != null && endpoint500G.Reading.RawRead != null)
                    {
                        //S-4 meter is 2 and 5 EndpointSubType.....In both cases,two indexes are present....The primary index configuration value gives the preferred configuration  
                        if (endpoint500G.Reading.RawRead.EndpointSubtype == 2 || endpoint500G.Reading.RawRead.EndpointSubtype == 5)
                        {
                            // For subtypes 2 and 5, a primary index configuration of 1 selects the
                            // TC index read; any other value selects the NTC read.
                            if (endpoint500G.Reading.PrimaryIndexConfiguration == 1)
                            {
                                reading = endpoint500G.Reading.CurrentIndexTCRead.ToString();
                            }
                            else
                            {
                                reading = endpoint500G.Reading.CurrentIndexNTCRead.ToString();
                            }
                        }
                    }
                }
            }

            // Set before the beacon check, so beacon messages record the extended endpoint type
            // too.
            Model.ExtendedEndpointTypeReceived = GetExtendedEndpointTypeEndpoint(endpointRead);
            if (isBeaconMsg)
            {
                Galrivan.Mobile.Field.Common.CoreApplication.Data.WalkByRead.GetEndpointKey(endpointRead.EndpointId, endpointRead.MarketType);

                // A beacon in targeted or continuous mode forces skip code "QZ" unless contingency
                // reads exist. Beacons never reach the value, tamper, device-class and read-code
                // updates in the else branch.
                if ((radioMode == RadioCommandMode.TargetedRead || radioMode == RadioCommandMode.Continuous) && !HasAnyContingencyReads)
                {
                    ForceSkipReading("QZ");
                }
            }
            else
            {
                VerifyRIVARequests(endpointRead);

                if (sCommRead != null && sCommRead.Reading.PacketType == (int)MessageResponseType.PNSCM_UNAUTHENTICATED_SMART_CARD_MESSAGE)
                {
                    // One '?' per dial, e.g. six dials give "??????"; the 100G wireless case below
                    // always uses five.
                    Model.MeterValue = string.Concat(Enumerable.Repeat("?", Model.NumberDials));
                    ProcessUnAuthenticatedSCM(sCommRead.Reading.PacketData);
                }
                else if (sCommRead != null && sCommRead.Reading.PacketType == (int)MessageResponseType.PNMSG_100G_UNAUTHENTICATED_SCM && endpointRead.DeviceClass == ITRIS.Constants.DeviceClass.Wireless)
                {
                    Model.MeterValue = string.Concat(Enumerable.Repeat("?", 5));
                    ProcessUnAuthenticatedSCM(sCommRead.Reading.PacketData);
                }
                else
                {
                    if (endpointRead.EndpointType == EndpointType.Electric100TCP || endpointRead.EndpointType == EndpointType.Electric200TCP)
                    {
                        // The first advanced AMR whose AssociatedEndpointId equals the session's
                        // EndpointId is marked Success and saved; if none matches, nothing is
                        // persisted.
                        MeterSessionAdvancedAMR meterSessionAdvAMR = AdvancedAMRs.Where(item => item.AssociatedEndpointId == Model.EndpointId).FirstOrDefault();
                        if (meterSessionAdvAMR != null)
                        {
                            meterSessionAdvAMR.StatusCode = AdvAMRStatusCode.Success;
                            m_Repository.UpdateMeterSessionAdvancedAMR(meterSessionAdvAMR);
                        }

                        // TCP endpoints get fixed tamper bytes, and HasTamper is not recomputed on
                        // this path.
                        Model.Tamper1 = 0x10;
                        Model.Tamper2 = 0x10;
                    }
                    else if (sCommRead != null)
                    {
                        Model.Tamper1 = sCommRead.Reading.PhysicalTamper;
                        Model.Tamper2 = sCommRead.Reading.EncoderTamper;

                        var tampers = IdentifyTampers(endpointRead.EndpointType, Model.ExtendedEndpointTypeReceived, sCommRead.Reading.PacketType, sCommRead.Reading.PhysicalTamper, sCommRead.Reading.EncoderTamper, Model.DeviceClass);
                        // HasTamper is true when IdentifyTampers returns at least one entry.
                        Model.HasTamper = tampers.Count > 0;
                    }

                    // Wireless 100G electric AMR or BUS packets carry voltage data rather than a
                    // dial read, so they store DC and AC raw values instead of going through
                    // ConvertWalkByRead.
                    if (sCommRead != null
                        && (sCommRead.Reading.PacketType == (int)MessageResponseType.PNMSG_100G_ELEC_READING_AMR || sCommRead.Reading.PacketType == (int)MessageResponseType.PNMSG_100G_ELEC_READING_BUS)
                        && endpointRead.DeviceClass == ITRIS.Constants.DeviceClass.Wireless)
                    {
                        EndpointReading100TCP eprdg = sCommRead.Reading as EndpointReading100TCP;
                        if (eprdg != null && eprdg.Reading != null)
                        {
                            VoltageReading100TCP rdg = eprdg.Reading;

                            Model.RawRead = Convert.ToString(rdg.DcRawRead);
                            Model.RawSecondaryRead = Convert.ToString(rdg.AcRawRead);
                            // Marked NonStandardRead and not validated, so the failure count is
                            // not incremented for voltage reads.
                            Model.ReadCondition = ReadConditionType.NonStandardRead;
                            Model.MeterValue = CPFormattedDCRead(rdg.DcReading);
                        }
                    }
                    else
                    {
                        //Raw reads will have "." removed in ConvertWalkByRead
                        // read from radio is always 000000.000 and Meter Value is taken from Dials (FormattedRead)
                        Model.RawRead = reading.PadLeft(10, '0');
                        // Cleared first because ConvertWalkByRead receives the whole Model and so
                        // sees an empty MeterValue rather than the previous one.
                        Model.MeterValue = string.Empty;
                        Model.MeterValue = WalkByController.ConvertWalkByRead(Model, reading, endpointRead.EndpointType);
                        Validate();
                        // Any condition other than None or NonStandardRead left by Validate counts
                        // as one more validation failure.
                        if (Model.ReadCondition != ReadConditionType.None && Model.ReadCondition != ReadConditionType.NonStandardRead)
                        {
                            Model.CurrentValidationFailureCount += 1;
                        }
                    }
                }

                if (Model.ReadCode == ReadCodeType.Optical)
                {
                    Model.SkipCode = string.Empty;
                }

                // Extended types 142, 110 and 73 set DeviceClass as shown; type 73 with a device
                // class that is neither wireless nor wired, and any other extended type, leave
                // DeviceClass unchanged.
                if (Model.ExtendedEndpointTypeReceived == 142)
                {
                    Model.DeviceClass = FCSDeviceClass.MT_Watergy_Woltmann;
                }
                else if (Model.ExtendedEndpointTypeReceived == 110)
                {
                    Model.DeviceClass = FCSDeviceClass.MT_Watergy_iPERL;
                }
                else if (Model.ExtendedEndpointTypeReceived == 73)
                {
                    if (endpointRead.DeviceClass == ITRIS.Constants.DeviceClass.Wireless)
                    {
                        Model.DeviceClass = FCSDeviceClass.Handheld_Encoder_Water;
                    }
                    else if (endpointRead.DeviceClass == ITRIS.Constants.DeviceClass.Wired)
                    {
                        Model.DeviceClass = FCSDeviceClass.Handheld_Encoder_Electric;
                    }
                }

                Model.TypeOfEndpoint = endpointRead.EndpointType;
                if (Model.ExtendedEndpointTypeReceived == 80 ||
                    Model.ExtendedEndpointTypeReceived == 112)
                {
                    // We want the lower 4 bits - extended endpoint type for a 100TCP pistol it will be 0x50 / or 80 decimal.  
                    // For 200TCP pistol it will be 0x70 / or 112 decimal.
                    EndpointType type = (EndpointType)(255);
                    // Both 80 (0x50) and 112 (0x70) have low four bits of 0, so TryParse reads "0"
                    // and TypeOfEndpoint becomes the enum value 0.
                    Enum.TryParse((Convert.ToByte(Model.ExtendedEndpointTypeReceived) & 15).ToString(), out type);
                    Model.TypeOfEndpoint = type;
                }

                // Stamps the collector device, user and read coordinates; null coordinates are
                // stored as null.
                Model.DataCollectorID = m_appSetting.DeviceId;
                Model.DataCollectorUserID = m_appSetting.UserName;
                Model.ReadLatitude = latitude;
                Model.ReadLongitude = longitude;

                // The radio read code and collection time are set only for consumption endpoints;
                // other endpoints leave ReadCode as it was.
                if (sCommRead != null)
                {
                    Model.RfPacketType = sCommRead.Reading.PacketType;
                    SetReadCode(newReadCode, radioReadStatus, sCommRead.Reading.CollectionTime);
                }
            }
            // A caller-supplied skip code is applied after everything else, on both the beacon and
            // non-beacon paths.
            if (!string.IsNullOrEmpty(skipCode))
            {
                SkipTamperMeter(skipCode);
            }
            // Shared tail: statistics, then the attempt count, then the view refresh.
            ApplyReadStatistics();
            Model.ReadAttempts++;
            Refresh();
        }
    }
}
