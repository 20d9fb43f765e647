/*
 * Turns the two raw tamper bytes from an endpoint reading into a list of localized alert messages.
 * IdentifyTampers first decodes the bytes with ChoiceConnectEndpoint.DecodeBubbleUpTampers into a
 * map from tamper type to value. It then picks which entries to check by the base endpoint type,
 * and for some types by device class or extended type. Most checks fall into one of two kinds. One
 * kind raises a message only when the decoded value differs from Model.PreviousTamper1 or
 * Model.PreviousTamper2, sometimes after masking that byte. The other kind raises a message
 * whenever the value is 1; one check raises on any value above zero. The previous-tamper fields
 * are only read here, never written.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.SRead;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.Communication.SRead;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public partial class MeterSessionViewModel : ViewModelBase<MeterSession>
    {
        #region Identifying Tamper States
        /// <summary>
        /// identifies the tamper messages based upon the passed in type
        /// based upon the previous tamper state -> if different raise a message
        /// </summary>
        public List<string> IdentifyTampers(EndpointType endpointBaseType, byte? extendedType, PacketType packetType, byte tamper1, byte tamper2 , DeviceClass deviceClass = default(DeviceClass))
        {
            // The list starts empty and is returned as it is when notification is off, the packet
            // is skipped or no check fires, so callers always get a list rather than null.
            List<string> newTampers = new List<string>();

            // UpdateNonce and ForgetMe packets are excluded here, so no tamper decoding or
            // comparison happens for them even when tamper notification is enabled.
            if (Model.NotifyOnTamperDetection && packetType != PacketType.UpdateNonce && packetType != PacketType.ForgetMe)
            {
                // A single out variable is reused by every TryGetValue below; each lookup
                // overwrites it, so each comparison sees only the value from its own lookup.
                byte tmpt;
                // When an extended type is present it replaces the base type, but only for
                // decoding; the switch below still branches on endpointBaseType. For example, a
                // base type of None with an extended value decodes with the extended type yet
                // enters the None/Contention case, which then switches on the extended value.
                EndpointType typeOfEndpoint = extendedType.HasValue ? (EndpointType)extendedType.Value : endpointBaseType;
                // Every check below is guarded by TryGetValue, so a tamper type the decoder did
                // not return for this endpoint is silently skipped instead of throwing.
                Dictionary<TamperType, byte> choiceConnectTampers = ChoiceConnectEndpoint.DecodeBubbleUpTampers(typeOfEndpoint, packetType, tamper1, tamper2, deviceClass);
                switch (endpointBaseType)
                {
                    // Change-based checks: tilt is compared with the previous first byte and
                    // magnetic with the previous second byte, unmasked. For example, with
                    // PreviousTamper1 of 0 a decoded tilt of 1 adds a message, while a decoded 0
                    // adds nothing.
                    case EndpointType.SmartPointSolidStateElectric:
                        if (choiceConnectTampers.TryGetValue(TamperType.TiltTamper, out tmpt) &&
                            tmpt != Model.PreviousTamper1)
                        {
                            newTampers.Add(Resources.Tamper_Tilt);
                        }
                        if (choiceConnectTampers.TryGetValue(TamperType.MagneticTamper, out tmpt) &&
                            tmpt != Model.PreviousTamper2)
                        {
                            newTampers.Add(Resources.Tamper_MagneticDetached);
                        }
                        break;
                    // Same change-based pattern as electric, but the second byte is compared with
                    // the cut-cable value and reported as detached.
                    case EndpointType.SmartPointGas:
                        if (choiceConnectTampers.TryGetValue(TamperType.TiltTamper, out tmpt) &&
                            tmpt != Model.PreviousTamper1)
                        {
                            newTampers.Add(Resources.Tamper_Tilt);
                        }
                        if (choiceConnectTampers.TryGetValue(TamperType.CutCable, out tmpt) &&
                            tmpt != Model.PreviousTamper2)
                        {
                            newTampers.Add(Resources.Tamper_Detached);
                        }
                        break;
                    // These three types share one set of checks: inversion against the previous
                    // first byte and removal against the previous second byte, both unmasked.
                    case EndpointType.SmartPointSolidStateWater:
                    case EndpointType.SmartPointPulseOutputModule:
                    case EndpointType.SmartPointPulseWithNAN:
                        if (choiceConnectTampers.TryGetValue(TamperType.InversionTamper, out tmpt) &&
                            tmpt != Model.PreviousTamper1)
                        {
                            newTampers.Add(Resources.Tamper_Inversion);
                        }
                        if (choiceConnectTampers.TryGetValue(TamperType.RemovalTamper, out tmpt) &&
                            tmpt != Model.PreviousTamper2)
                        {
                            newTampers.Add(Resources.Tamper_Removal);
                        }
                        break;
                    case EndpointType.ChirpModule:
                        // For Chirp modules the result depends on deviceClass; callers that omit
                        // it pass default(DeviceClass), which lands in whichever case matches that
                        // value or in the default case.
                        switch (deviceClass)
                        {
                            // ChirpLan devices produce no tamper messages at all.
                            case DeviceClass.ChirpLan:
                                {
                                    break;
                                }
                            case DeviceClass.RfLan:
                                {
                                    // Magnetic is compared with PreviousTamper1 masked by 24,
                                    // which keeps only bits 3 and 4, so the decoded value must sit
                                    // in those same bit positions to count as unchanged. For
                                    // example, a previous byte of 26 masks to 24: a decoded 24
                                    // adds nothing, while a decoded 8 adds a magnetic message.
                                    if (choiceConnectTampers.TryGetValue(TamperType.MagneticTamper, out tmpt) &&
                                        (tmpt != (Model.PreviousTamper1 & 24)))
                                    {
                                        newTampers.Add(Resources.Tamper_Magnetic);
                                    }
                                    // Tilt uses the same previous byte as magnetic but keeps only
                                    // bits 0 and 1 (mask 3); a previous byte of 26 masks to 2.
                                    if (choiceConnectTampers.TryGetValue(TamperType.TiltTamper, out tmpt) &&
                                        (tmpt != (Model.PreviousTamper1 & 3)))
                                    {
                                        newTampers.Add(Resources.Tamper_Tilt);
                                    }
                                    // Cut cable and low battery are level-based: they are reported
                                    // on every call while the decoded value is 1, whatever the
                                    // previous state.
                                    if (choiceConnectTampers.TryGetValue(TamperType.CutCable, out tmpt) &&
                                        (tmpt == 1))
                                    {
                                        newTampers.Add(Resources.Tamper_Detached);
                                    }
                                    if (choiceConnectTampers.TryGetValue(TamperType.LowBattery, out tmpt) &&
                                        (tmpt == 1))
                                    {
                                        newTampers.Add(Resources.Tamper_Battery);
                                    }
                                    break;
                                }
                            // PulseLan treats cut cable as set for any nonzero value rather than
                            // only 1. Tilt is compared with the low three bits (mask 7) of the
                            // previous first byte.
                            case DeviceClass.PulseLan:
                                {
                                    if (choiceConnectTampers.TryGetValue(TamperType.LowBattery, out tmpt) &&
                                        (tmpt == 1))
                                    {
                                        newTampers.Add(Resources.Tamper_Battery);
                                    }
                                    if (choiceConnectTampers.TryGetValue(TamperType.CutCable, out tmpt) &&
                                        (tmpt > 0))
                                    {
                                        newTampers.Add(Resources.Tamper_Detached);
                                    }
                                    if (choiceConnectTampers.TryGetValue(TamperType.TiltTamper, out tmpt) &&
                                        (tmpt != (Model.PreviousTamper1 & 7)))
                                    {
                                        newTampers.Add(Resources.Tamper_Tilt);
                                    }
                                    break;
                                }
                            // Any other device class raises no messages for a Chirp module.
                            default:
                                {
                                    break;
                                }
                        }//end switch for ChirpModules
                        break;
                    // Every check for this type is level-based, so a condition that stays at 1 is
                    // reported again on every reading.
                    case EndpointType.SiEchoTransmitter:
                        if (choiceConnectTampers.TryGetValue(TamperType.LastGoodRead, out tmpt) &&
                            tmpt == 1)
                        {
                            newTampers.Add(Resources.Tamper_LastGoodRead);
                        }
                        if (choiceConnectTampers.TryGetValue(TamperType.LowBattery, out tmpt) &&
                            tmpt == 1)
                        {
                            newTampers.Add(Resources.Tamper_Battery);
                        }
                        if (choiceConnectTampers.TryGetValue(TamperType.CutCable, out tmpt) &&
                           tmpt == 1)
                        {
                            newTampers.Add(Resources.Tamper_Detached);
                        }
                        if (choiceConnectTampers.TryGetValue(TamperType.LeakDetected, out tmpt) &&
                            tmpt == 1)
                        {
                            newTampers.Add(Resources.Tamper_Leak);
                        }
                        if (choiceConnectTampers.TryGetValue(TamperType.ReverseFlow, out tmpt) &&
                            tmpt == 1)
                        {
                            newTampers.Add(Resources.Tamper_ReverseFlow);
                        }
                        break;
                    // Inversion and removal compare only the low two bits (mask 3) of the previous
                    // first and second bytes respectively. The three error flags are level-based.
                    case EndpointType.MaverickEChip:
                        {
                            //for maverick echip        
                            if (choiceConnectTampers.TryGetValue(TamperType.InversionTamper, out tmpt) &&
                                   tmpt != (Model.PreviousTamper1 & 3))
                            {
                                newTampers.Add(Resources.Tamper_Inversion);
                            }
                            if (choiceConnectTampers.TryGetValue(TamperType.RemovalTamper, out tmpt) &&
                                tmpt != (Model.PreviousTamper2 & 3))
                            {
                                newTampers.Add(Resources.Tamper_Removal);
                            }
                            if (choiceConnectTampers.TryGetValue(TamperType.RegisterCommunicationError, out tmpt) &&
                                tmpt == 1)
                            {
                                newTampers.Add(Resources.Tamper_CommError);
                            }
                            if (choiceConnectTampers.TryGetValue(TamperType.FatalMeterError, out tmpt) &&
                                tmpt == 1)
                            {
                                newTampers.Add(Resources.Tamper_FatalError);
                            }
                            if (choiceConnectTampers.TryGetValue(TamperType.NonFatalMeterError, out tmpt) &&
                                tmpt == 1)
                            {
                                newTampers.Add(Resources.Tamper_NonFatalError);
                            }
                            // extendedType is nullable, so when it is null both comparisons are
                            // false and the magnetic check is skipped. Otherwise the magnetic
                            // check runs only for extended values 110 or 142, masked like the RF
                            // LAN check with 24.
                            if (extendedType == 110 || extendedType == 142)
                            {
                                if (choiceConnectTampers.TryGetValue(TamperType.MagneticTamper, out tmpt) &&
                                    tmpt != (Model.PreviousTamper1 & 24))
                                {
                                    newTampers.Add(Resources.Tamper_Magnetic);
                                }
                            }
                            break;
                        }
                    case EndpointType.None://0
                    case EndpointType.ContentionEventEndpoint://12
                        {
                            // With an extended type, the checks depend on the extended value;
                            // without one, the same unmasked tilt/magnetic checks as the inner
                            // default case are used.
                            if (extendedType.HasValue)
                            {
                                switch (extendedType.Value)
                                {
                                    //CHIRP MODULE AND LIGHT GREEN 2WM
                                    //112 = 0X70,124 = 0X7C,156 = 0X9C,188 = 0XBC,252 = 0xFC
                                    case ((byte)EndpointType.ChirpWLPulse2WM):
                                    case ((byte)EndpointType.ChirpWLPulseWithEcho):
                                    case ((byte)EndpointType.ChirpWLPulseWithTamper):
                                    case ((byte)EndpointType.Transmit2WLPulseWithEcho):
                                    case ((byte)EndpointType.TransmitWLPulseWithTamper):
                                        // Tilt is compared with the low three bits (mask 7) of the
                                        // previous first byte, and magnetic with the low three
                                        // bits of the previous second byte. For example, a
                                        // previous second byte of 13 masks to 5, so a decoded
                                        // magnetic value of 5 adds nothing.
                                        if (choiceConnectTampers.TryGetValue(TamperType.TiltTamper, out tmpt) &&
                                            tmpt != (Model.PreviousTamper1 & 7))
                                        {
                                            newTampers.Add(Resources.Tamper_Tilt);
                                        }
                                        if (choiceConnectTampers.TryGetValue(TamperType.MagneticTamper, out tmpt) &&
                                            tmpt != (Model.PreviousTamper2 & 7))
                                        {
                                            newTampers.Add(Resources.Tamper_Magnetic);
                                        }
                                        if (choiceConnectTampers.TryGetValue(TamperType.LowBattery, out tmpt) &&
                                            tmpt == 1)
                                        {
                                            newTampers.Add(Resources.Tamper_Battery);
                                        }
                                        break;

                                    //MIU & MIU C
                                    //80 = 0X50, 220 = 0xDC
                                    case ((byte)EndpointType.MiuTransmitterWL):
                                    // For both MIU variants every check is level-based except
                                    // magnetic, which compares against the low two bits (mask 3)
                                    // of the previous second byte.
                                    case ((byte)EndpointType.MiuCTransmitterWL):
                                        if (choiceConnectTampers.TryGetValue(TamperType.CutCable, out tmpt) &&
                                            tmpt == 1)
                                        {
                                            newTampers.Add(Resources.Tamper_Detached);
                                        }
                                        if (choiceConnectTampers.TryGetValue(TamperType.AirInPipe, out tmpt) &&
                                            tmpt == 1)
                                        {
                                            newTampers.Add(Resources.Tamper_AirInPipe);
                                        }
                                        if (choiceConnectTampers.TryGetValue(TamperType.HighTempAlarm, out tmpt) &&
                                            tmpt == 1)
                                        {
                                            newTampers.Add(Resources.Tamper_HighTemp);
                                        }
                                        if (choiceConnectTampers.TryGetValue(TamperType.HighFlowAlarm, out tmpt) &&
                                            tmpt == 1)
                                        {
                                            newTampers.Add(Resources.Tamper_HighFlow);
                                        }
                                        if (choiceConnectTampers.TryGetValue(TamperType.LowBattery, out tmpt) &&
                                            tmpt == 1)
                                        {
                                            newTampers.Add(Resources.Tamper_Battery);
                                        }
                                        if (choiceConnectTampers.TryGetValue(TamperType.MagneticTamper, out tmpt) &&
                                            tmpt != (Model.PreviousTamper2 & 3))
                                        {
                                            newTampers.Add(Resources.Tamper_Magnetic);
                                        }
                                        if (choiceConnectTampers.TryGetValue(TamperType.ValveOverrideState, out tmpt) &&
                                            tmpt == 1)
                                        {
                                            newTampers.Add(Resources.Tamper_ValveOverride);
                                        }
                                        break;
                                    // Any other extended value uses unmasked change-based tilt and
                                    // magnetic checks against the two previous bytes.
                                    default:
                                        if (choiceConnectTampers.TryGetValue(TamperType.TiltTamper, out tmpt) &&
                                            tmpt != Model.PreviousTamper1)
                                        {
                                            newTampers.Add(Resources.Tamper_Tilt);
                                        }
                                        if (choiceConnectTampers.TryGetValue(TamperType.MagneticTamper, out tmpt) &&
                                            tmpt != Model.PreviousTamper2)
                                        {
                                            newTampers.Add(Resources.Tamper_Magnetic);
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // Identical to the default branch above, so a missing extended
                                // type behaves like an unrecognized one.
                                if (choiceConnectTampers.TryGetValue(TamperType.TiltTamper, out tmpt) &&
                                            tmpt != Model.PreviousTamper1)
                                {
                                    newTampers.Add(Resources.Tamper_Tilt);
                                }
                                if (choiceConnectTampers.TryGetValue(TamperType.MagneticTamper, out tmpt) &&
                                            tmpt != Model.PreviousTamper2)
                                {
                                    newTampers.Add(Resources.Tamper_Magnetic);
                                }
                            }
                            break;
                        }// end of none & contention 
                    // Reverse flow and leak are level-based. Cut cable is change-based against the
                    // unmasked previous second byte, unlike the other types, which report detached
                    // only when the value is 1.
                    case EndpointType.TransmitWaterWithPresence://13
                        {
                            if (choiceConnectTampers.TryGetValue(TamperType.ReverseFlow, out tmpt) &&
                           tmpt == 1)
                            {
                                newTampers.Add(Resources.Tamper_ReverseFlow);
                            }
                            if (choiceConnectTampers.TryGetValue(TamperType.LeakDetected, out tmpt) &&
                                tmpt == 1)
                            {
                                newTampers.Add(Resources.Tamper_Leak);
                            }
                            if (choiceConnectTampers.TryGetValue(TamperType.CutCable, out tmpt) &&
                                tmpt != Model.PreviousTamper2)
                            {
                                newTampers.Add(Resources.Tamper_Detached);
                            }
                            break;
                        }
                    // Endpoint types not listed above produce an empty list.
                    default:
                        break;
                }// switch end

            }
            // Messages appear in the order their checks ran within the chosen case, and a message
            // can appear only once per call.
            return newTampers;
        }
        #endregion


    }//Class End
} //Namespace End
