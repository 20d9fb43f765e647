/*
 * Applies what the radio, a wand or an FSU reports to a MeterSession and writes the result to the
 * repository. Every read path sets the reading and read-code fields, then calls
 * ApplyReadStatistics, increments ReadAttempts, calls UpdateMeterSession and finally Refresh,
 * which sends a ReadValueChangedEvent. IdentifyTampers turns tamper bytes into alert texts by
 * comparing them with the session's previous tamper values, and ListAlerts recomputes those texts.
 * SaveTwoWayResponse matches a two-way reply to its pending MeterSessionAdvancedAMR request,
 * processes it once, builds interval, leak or demand rows on the session, and works out an
 * interval start read. Replies that carry intervals are returned to the caller instead of being
 * saved here.
 */
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Galrivan.Mobile.Field.Common.CoreApplication.Wand;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Collections.Generic;
using System.Linq;
using PacketType = Galrivan.Mobile.Radio.PacketType;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// The reads and two-way answers applied to a meter session (the work the meter-session view
    /// does for its own session, here for any session the radio hears).
    /// </summary>
    public partial class MeterSessionHelper
    {
        /// <summary>
        /// The repository persists sessions and related rows, the app settings supply the
        /// collector's device ID and user name, and the statistics manager supplies the read order
        /// and elapsed time.
        /// </summary>
        private readonly IRepository m_Repository;
        private readonly IAppSettings m_AppSettings;
        private readonly IRouteStatisticsManager m_RouteStatisticsManager;

        public MeterSessionHelper(IRepository repository, IAppSettings appSettings, IRouteStatisticsManager routeStatisticsManager)
        {
            m_Repository = repository;
            m_AppSettings = appSettings;
            m_RouteStatisticsManager = routeStatisticsManager;
        }

        #region IMeterSessionHelper
        /// <summary>
        /// Records an FSU result on the session and persists it.
        /// </summary>
        public void SaveFSURead(RFReadStatus readStatus, MeterSession ms)
        {
            // Only Processed overwrites the reading fields and the read code. Any other status
            // records just the RF status.
            if (readStatus == RFReadStatus.Processed)
            {
                ms.RawRead = "Processed";
                ms.MeterValue = "Processed";
                ms.RFReadStatus = RFReadStatus.Processed;
                SetReadCode(ReadCodeType.FSURead, ms);
            }
            else
            {
                ms.RFReadStatus = readStatus;
            }

            // Statistics are applied before the update so that the read order and elapsed time are
            // saved in the same write.
            ApplyReadStatistics(ms);
            ms.ReadAttempts++;
            m_Repository.UpdateMeterSession(ms);
            // Refresh only sends the message; the session has already been saved.
            Refresh(ms);
        }

        /// <summary>
        /// Records a wand reading; validateRead is not read here.
        /// </summary>
        public void SaveWandReading(bool deviceIdMissmatch, WandReading wandData, bool validateRead, MeterSession ms)
        {
            // The raw read is left-padded to ten digits, so "1234" becomes "0000001234".
            ms.RawRead = wandData.Reading.PadLeft(10, '0');
            ms.WandCorruptionInd = 0; //Reset wand corruption indicator for every read

            // When both digit errors are present, the ID error takes precedence.
            if (wandData.IdDigitTypeError)
            {
                ms.WandCorruptionInd = 1;
            }
            else if (wandData.ReadDigitTypeError)
            {
                ms.WandCorruptionInd = 2;
            }

            // The meter value shown is the wand's formatted reading, not the padded raw one.
            ms.MeterValue = wandData.FormattedReading;

            // A session whose ReadCondition is anything other than None counts this read as one
            // more validation failure.
            if (ms.ReadCondition != ReadConditionType.None)
            {
                ms.CurrentValidationFailureCount += 1;
            }

            // This tests the read code from before this read, so it must run before SetReadCode
            // overwrites it.
            if (ms.ReadCode == ReadCodeType.Optical)
            {
                ms.SkipCode = string.Empty;
            }

            // A wand read always stamps the collector, user and current time, since Wand is not
            // Missed.
            SetReadCode(ReadCodeType.Wand, ms);

            // The new device ID is stored only on a mismatch.
            if (deviceIdMissmatch)
            {
                ms.ChangedWandDeviceId = wandData.DeviceID;
            }

            ApplyReadStatistics(ms);
            ms.ReadAttempts++;
            m_Repository.UpdateMeterSession(ms);
            Refresh(ms);
        }

        /// <summary>
        /// Only publishes a message and does not persist anything.
        /// </summary>
        public void Refresh(MeterSession ms)
        {
            // A typed value on a session still unread is a dirty read.
            Messenger.Default.Send(new ReadValueChangedEvent
            {
                IsReadDirty = !string.IsNullOrEmpty(ms.MeterValue) && ms.ReadCode == ReadCodeType.Missed
            });
        }

        /// <summary>
        /// Records one radio read; latitude and longitude may be null, and a non-empty SkipCode
        /// marks the session skipped after the reading is applied.
        /// </summary>
        public void SaveRadioRead(ChoiceConnectEndpoint endpointRead, RFReadStatus radioReadStatus, RadioCommandMode radioMode, double? latitude, double? longitude, bool isBeaconMsg, MeterSession ms, string SkipCode = "")
        {
            Logger.Default?.Debug(string.Format("SaveRadioRead: {0}", endpointRead.EndpointId));
            // Continuous mode (drive-by) gets its own read code; every other mode is a walk-by read.
            var newReadCode = radioMode == RadioCommandMode.Continuous ? ReadCodeType.DriveBy : ReadCodeType.WalkBy;
            // Endpoints that do not support consumption give null here, so the reading stays empty
            // and no packet type, read code or collection time is recorded for them.
            ISupportConsumption sCommRead = endpointRead as ISupportConsumption;
            string reading = string.Empty;
            if (sCommRead != null)
            {
                reading = sCommRead.Reading.Read.ToString();
            }

            // Null when the endpoint has no extended type.
            ms.ExtendedEndpointTypeReceived = (endpointRead as ISupportExtendedTypes)?.ExtendedType;
            // A beacon leaves the reading fields untouched; in targeted or continuous mode it
            // skips the session with QZ, and ForceSkipReading saves it before the common tail
            // below saves it again.
            if (isBeaconMsg)
            {
                // A beacon forces the QZ skip only in targeted or continuous mode.
                if (radioMode == RadioCommandMode.TargetedRead || radioMode == RadioCommandMode.Continuous)
                {
                    ForceSkipReading("QZ", ms);
                }
            }
            else
            {
                // An unauthenticated SCM+ packet replaces the value with placeholders and stores
                // the packet instead of a reading.
                if (sCommRead != null && sCommRead.Reading.PacketType == PacketType.Unauthenticated_Scm_Plus)
                {
                    // The placeholder has one "?" per dial; the packet is kept as a bad-auth record.
                    ms.MeterValue = string.Concat(Enumerable.Repeat("?", ms.NumberDials));
                    var badAuthResponse = new BadAuthResponse();
                    badAuthResponse.ResponseType = BadAuthorizationResponseType.SCMRead;
                    badAuthResponse.RouteId = ms.RouteId;
                    badAuthResponse.MeterSessionId = ms.Id;
                    badAuthResponse.ResponseData = sCommRead.Reading.RawRead.Data;
                    if (badAuthResponse.ResponseData != null)
                    {
                        badAuthResponse.ResponseDataLength = badAuthResponse.ResponseData.Length;
                    }
                    // Apart from MeterValue, the reading fields of the session are left as they
                    // were.
                    m_Repository.InsertBadAuthResponse(badAuthResponse);
                }
                else
                {
                    if (endpointRead.EndpointType == EndpointType.Electric100TCP || endpointRead.EndpointType == EndpointType.Electric200TCP)
                    {
                        // Only the first advanced AMR row of this session whose associated
                        // endpoint matches the session's endpoint is marked Success.
                        MeterSessionAdvancedAMR meterSessionAdvAMR = m_Repository.GetMeterSessionAdvancedAMRByMeterSessionId(ms.Id).Where(item => item.AssociatedEndpointId == ms.EndpointId).FirstOrDefault();
                        if (meterSessionAdvAMR != null)
                        {
                            meterSessionAdvAMR.StatusCode = AdvAMRStatusCode.Success;
                            m_Repository.UpdateMeterSessionAdvancedAMR(meterSessionAdvAMR);
                        }

                        // TCP endpoints receive a fixed tamper value in both fields.
                        ms.Tamper1 = 0x10;
                        ms.Tamper2 = 0x10;
                    }
                    else if (sCommRead != null)
                    {
                        // Consumption-capable endpoints store their physical and encoder tamper
                        // bytes as the session's tamper values.
                        ms.Tamper1 = sCommRead.Reading.PhysicalTamper;
                        ms.Tamper2 = sCommRead.Reading.EncoderTamper;

                        // The tamper list is compared against the session's previous tamper
                        // values, not against the Tamper fields just written.
                        var tampers = IdentifyTampers(endpointRead.EndpointType, ms.ExtendedEndpointTypeReceived, sCommRead.Reading.PacketType, sCommRead.Reading.PhysicalTamper, sCommRead.Reading.EncoderTamper, ms, endpointRead.DeviceClass);
                        // HasTamper and Alerts are replaced on every such read, so an alert list
                        // from an earlier read is dropped.
                        ms.HasTamper = tampers.Count > 0;
                        ms.Alerts = string.Join(Environment.NewLine, tampers);
                    }

                    //Raw reads will have "." removed in ConvertWalkByRead
                    ms.RawRead = reading.PadLeft(10, '0');
                    ms.MeterValue = string.Empty;
                    // The conversion gets the unpadded reading, e.g. "1234", while RawRead holds
                    // "0000001234".
                    ms.MeterValue = WalkByController.ConvertWalkByRead(ms, reading, endpointRead.EndpointType);
                    if (ms.ReadCondition != ReadConditionType.None)
                    {
                        ms.CurrentValidationFailureCount += 1;
                    }
                }

                // As in the wand path, a session that was read optically loses its skip code.
                if (ms.ReadCode == ReadCodeType.Optical)
                {
                    ms.SkipCode = string.Empty;
                }

                ms.TypeOfEndpoint = endpointRead.EndpointType;
                if (ms.ExtendedEndpointTypeReceived == 80 ||
                    ms.ExtendedEndpointTypeReceived == 112)
                {
                    // The lower 4 bits: a 100TCP pistol is 0x50 (80), a 200TCP pistol 0x70 (112).
                    EndpointType type = (EndpointType)(255);
                    // Worked values: 80 & 15 = 0 and 112 & 15 = 0, so both parse the string "0",
                    // which is EndpointType.None.
                    Enum.TryParse((Convert.ToByte(ms.ExtendedEndpointTypeReceived) & 15).ToString(), out type);
                    ms.TypeOfEndpoint = type;
                }

                // The collector and user are stamped on every non-beacon radio read, even one
                // without consumption data.
                ms.DataCollectorID = m_AppSettings.DeviceId;
                ms.DataCollectorUserID = m_AppSettings.UserName;
                ms.ReadLatitude = latitude;
                ms.ReadLongitude = longitude;

                // Packet type, read code and collection time are recorded only for
                // consumption-capable reads.
                if (sCommRead != null)
                {
                    ms.RfPacketType = sCommRead.Reading.PacketType;
                    SetReadCode(newReadCode, radioReadStatus, sCommRead.Reading.CollectionTime, ms);
                }
            }
            // This runs for beacons too, after the reading fields, so the session ends up Skipped
            // with the given code.
            if (!string.IsNullOrEmpty(SkipCode))
            {
                SkipTamperMeter(SkipCode, ms);
            }
            // ReadAttempts goes up on every radio read, beacons included.
            ApplyReadStatistics(ms);
            ms.ReadAttempts++;
            m_Repository.UpdateMeterSession(ms);
            Refresh(ms);
        }

        /// <summary>
        /// Turns the tamper bytes into a list of alert texts. The bytes are decoded with the
        /// extended type when there is one, then tested per base endpoint type, either as a change
        /// from the previous tamper byte (sometimes masked) or as being equal to 1.
        /// </summary>
        public List<string> IdentifyTampers(EndpointType endpointBaseType, byte? extendedType, PacketType packetType, byte Tamper1, byte tamper2, MeterSession ms, DeviceClass DeviceClass = DeviceClass.None)
        {
            List<string> newTampers = new List<string>();

            // Nonce update and forget-me packets never produce alerts.
            if (ms.NotifyOnTamperDetection && packetType != PacketType.UpdateNonce && packetType != PacketType.ForgetMe)
            {
                byte tmpt;
                // The extended type only chooses how the bytes are decoded; the switch below is on
                // the base type.
                EndpointType typeOfEndpoint = extendedType.HasValue ? (EndpointType)extendedType.Value : endpointBaseType;
                Dictionary<TamperType, byte> tampers = ChoiceConnectEndpoint.DecodeBubbleUpTampers(typeOfEndpoint, packetType, Tamper1, tamper2, DeviceClass);
                // An alert is added only when the decoder returned that tamper type and the test
                // holds; absent types are skipped silently.
                Action<TamperType, Func<byte, bool>, string> check = (tamperType, raised, text) =>
                {
                    if (tampers.TryGetValue(tamperType, out tmpt) && raised(tmpt))
                    {
                        newTampers.Add(text);
                    }
                };
                switch (endpointBaseType)
                {
                    case EndpointType.SmartPointSolidStateElectric:
                        // A change-based alert fires on any difference from the whole previous
                        // byte.
                        check(TamperType.TiltTamper, t => t != ms.PreviousTamper1, Resources.Tamper_Tilt);
                        check(TamperType.MagneticTamper, t => t != ms.PreviousTamper2, Resources.Tamper_MagneticDetached);
                        break;
                    case EndpointType.SmartPointGas:
                        check(TamperType.TiltTamper, t => t != ms.PreviousTamper1, Resources.Tamper_Tilt);
                        check(TamperType.CutCable, t => t != ms.PreviousTamper2, Resources.Tamper_Detached);
                        break;
                    case EndpointType.SmartPointSolidStateWater:
                    case EndpointType.SmartPointPulseOutputModule:
                    case EndpointType.SmartPointPulseWithNAN:
                        check(TamperType.InversionTamper, t => t != ms.PreviousTamper1, Resources.Tamper_Inversion);
                        check(TamperType.RemovalTamper, t => t != ms.PreviousTamper2, Resources.Tamper_Removal);
                        break;
                    case EndpointType.SiEchoTransmitter:
                        check(TamperType.LastGoodRead, t => t == 1, Resources.Tamper_LastGoodRead);
                        check(TamperType.LowBattery, t => t == 1, Resources.Tamper_Battery);
                        check(TamperType.CutCable, t => t == 1, Resources.Tamper_Detached);
                        check(TamperType.LeakDetected, t => t == 1, Resources.Tamper_Leak);
                        check(TamperType.ReverseFlow, t => t == 1, Resources.Tamper_ReverseFlow);
                        break;
                    case EndpointType.MaverickEChip:
                        // The masks compare only part of the previous byte; for example, a
                        // previous value of 0x07 masked with 3 gives 3, so a decoded value of 3
                        // raises no inversion alert.
                        check(TamperType.InversionTamper, t => t != (ms.PreviousTamper1 & 3), Resources.Tamper_Inversion);
                        check(TamperType.RemovalTamper, t => t != (ms.PreviousTamper2 & 3), Resources.Tamper_Removal);
                        check(TamperType.RegisterCommunicationError, t => t == 1, Resources.Tamper_CommError);
                        check(TamperType.FatalMeterError, t => t == 1, Resources.Tamper_FatalError);
                        check(TamperType.NonFatalMeterError, t => t == 1, Resources.Tamper_NonFatalError);
                        if (extendedType == 110 || extendedType == 142)
                        {
                            // The mask 24 keeps only the bits worth 8 and 16; a previous value of
                            // 0x1A gives 24.
                            check(TamperType.MagneticTamper, t => t != (ms.PreviousTamper1 & 24), Resources.Tamper_Magnetic);
                        }
                        break;
                    case EndpointType.None://0
                    case EndpointType.ContentionEventEndpoint://12
                        // The extended type is nullable; null and any code not listed fall through
                        // to the default case.
                        switch (extendedType)
                        {
                            //CHIRP MODULE AND LIGHT GREEN 2WM (the extended type codes on air)
                            case 112: // ChirpWLPulse2WM
                            case 124: // ChirpWLPulseWithEcho
                            case 156: // ChirpWLPulseWithTamper
                            case 188: // Transmit2WLPulseWithEcho
                            case 252: // TransmitWLPulseWithTamper
                                // The mask 7 keeps the low three bits of each previous byte.
                                check(TamperType.TiltTamper, t => t != (ms.PreviousTamper1 & 7), Resources.Tamper_Tilt);
                                check(TamperType.MagneticTamper, t => t != (ms.PreviousTamper2 & 7), Resources.Tamper_Magnetic);
                                check(TamperType.LowBattery, t => t == 1, Resources.Tamper_Battery);
                                break;
                            //MIU & MIU C
                            case 80: // MiuTransmitterWL
                            case 220: // MiuCTransmitterWL
                                check(TamperType.CutCable, t => t == 1, Resources.Tamper_Detached);
                                check(TamperType.AirInPipe, t => t == 1, Resources.Tamper_AirInPipe);
                                check(TamperType.HighTempAlarm, t => t == 1, Resources.Tamper_HighTemp);
                                check(TamperType.HighFlowAlarm, t => t == 1, Resources.Tamper_HighFlow);
                                check(TamperType.LowBattery, t => t == 1, Resources.Tamper_Battery);
                                check(TamperType.MagneticTamper, t => t != (ms.PreviousTamper2 & 3), Resources.Tamper_Magnetic);
                                check(TamperType.ValveOverrideState, t => t == 1, Resources.Tamper_ValveOverride);
                                break;
                            // No or unknown extended type: tilt and magnetic against the whole previous bytes.
                            default:
                                check(TamperType.TiltTamper, t => t != ms.PreviousTamper1, Resources.Tamper_Tilt);
                                check(TamperType.MagneticTamper, t => t != ms.PreviousTamper2, Resources.Tamper_Magnetic);
                                break;
                        }
                        break;
                    case EndpointType.Endpoint60W://13
                        check(TamperType.ReverseFlow, t => t == 1, Resources.Tamper_ReverseFlow);
                        check(TamperType.LeakDetected, t => t == 1, Resources.Tamper_Leak);
                        check(TamperType.CutCable, t => t != ms.PreviousTamper2, Resources.Tamper_Detached);
                        break;
                    // Any other base type produces no alerts.
                    default:
                        break;
                }
            }
            return newTampers;
        }

        /// <summary>
        /// Returns false without changing anything when the request is unknown, already failed with
        /// CommsError, or already answered; otherwise it returns true and sets the out values.
        /// </summary>
        public bool SaveTwoWayResponse(string AdvAmrId, TwoWayResponse twoWayResponse, MeterSession ms, out bool intervalsNeedSaved, out MeterSessionAdvancedAMR msAAMRNeedsSaved)
        {
            Logger.Default?.Warn(String.Format("MeterSessionHelper-SaveTwoWayResponse {0} {1}", twoWayResponse.EndpointID,
                twoWayResponse.Request.CmdType.ToString()));

            intervalsNeedSaved = false;
            msAAMRNeedsSaved = null;
            // SingleOrDefault throws when more than one row of the session has this ID.
            MeterSessionAdvancedAMR advAMR = m_Repository.GetMeterSessionAdvancedAMRByMeterSessionId(ms.Id).SingleOrDefault(item => item.Id == AdvAmrId);

            if (advAMR == null)
            {
                Logger.Default?.Warn(String.Format("Request for two way response not found: {0} {1}", twoWayResponse.EndpointID,
                    twoWayResponse.Request.CmdType.ToString()));
                return false;
            }

            // A request already marked CommsError rejects any later reply.
            if (advAMR.StatusCode == AdvAMRStatusCode.CommsError)
            {
                Logger.Default?.Debug("SA replay");
                return false;
            }

            // Any response command type other than NoResponse means a reply was already stored, so
            // a repeat is ignored.
            if (advAMR.ResponseCommandType != AdvancedAMRCommandIdType.NoResponse) //Already processed
            {
                Logger.Default?.Warn(String.Format("Two way request is already processed: {0} {1} has {2}", twoWayResponse.EndpointID,
                    twoWayResponse.Request.CmdType.ToString(), advAMR.ResponseCommandType.ToString()));
                return false;
            }

            // The rows a reply added that belong to this request and this session.
            List<T> ofThisRequest<T>(List<T> rows) where T : IRouteTableExtended =>
                rows.Where(response => response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList();
            // This lets the generic secure, pass/fail and unsupported replies still record leak
            // sensor outputs for a leak sensor request.
            bool isLeakSensorRequest = twoWayResponse.Request.CmdType == TwoWayCmdListRec.TwoWayCommandType.ReadLeakSensor100W;

            // A reply type with no case leaves the request unchanged; it is still saved below and
            // true is returned, but ManageActiveMSAdvancedAMRList is not called because the
            // response type stays NoResponse.
            switch (twoWayResponse)
            {
                case Mimo100GResponse mimo:
                    ProcessMIMOResponse(advAMR, mimo, mimo.MimoReading, mimo.MimoReadingDateTime, mimo.Tamper1, mimo.Tamper2);
                    intervalsNeedSaved = true;
                    break;
                case TwentyFourHourly100GResponse hourly:
                    ProcessIntervalsResponse(advAMR, hourly, hourly.Intervals, hourly.EndpointBaseType, AdvancedAMRCommandIdType.TwentyFourHour, ms);
                    intervalsNeedSaved = true;
                    break;
                case FortyDaily100GResponse daily:
                    ProcessIntervalsResponse(advAMR, daily, daily.Intervals, daily.EndpointBaseType, AdvancedAMRCommandIdType.FortyDay, ms);
                    intervalsNeedSaved = true;
                    break;
                case TableRead100GResponse table:
                    ProcessIntervalsResponse(advAMR, table, table.Intervals, table.EndpointBaseType, AdvancedAMRCommandIdType.TableRead, ms);
                    intervalsNeedSaved = true;
                    break;
                case Emimo100WResponse emimo:
                    ProcessEMIMOResponse(advAMR, emimo);
                    intervalsNeedSaved = true;
                    break;
                case TwentyFourHourly100WResponse hourly:
                    ProcessIntervalsResponse(advAMR, hourly, hourly.Intervals, hourly.EndpointBaseType, AdvancedAMRCommandIdType.TwentyFourHour, ms);
                    intervalsNeedSaved = true;
                    break;
                case FortyDaily100WResponse daily:
                    ProcessIntervalsResponse(advAMR, daily, daily.Intervals, daily.EndpointBaseType, AdvancedAMRCommandIdType.FortyDay, ms);
                    intervalsNeedSaved = true;
                    break;
                case TableRead100WResponse table:
                    ProcessIntervalsResponse(advAMR, table, table.Intervals, table.EndpointBaseType, AdvancedAMRCommandIdType.TableRead, ms);
                    intervalsNeedSaved = true;
                    break;
                case EventLog100WResponse eventLog:
                    ProcessEventLog100WResponse(advAMR, eventLog, ms);
                    // Only this request's event log rows are inserted, so rows on the session from
                    // other requests are not written again.
                    m_Repository.InsertEndpointEventLogs(ofThisRequest(ms.EndpointEventLogs));
                    break;
                case TwentyDayLeakSensor100WResponse leakSensor:
                    ProcessLeakSensor100WResponse(advAMR, leakSensor, ms);
                    m_Repository.InsertLeakSensorOutputReadings(ofThisRequest(ms.LeakSensorOutputReadings));
                    m_Repository.InsertLeakSensorOutputs(ofThisRequest(ms.LeakSensorOutputs));
                    break;
                //Centron Bridge Tables
                case MimoCentronBridgeResponse mimo:
                    ProcessMIMOResponse(advAMR, mimo, mimo.MimoReading, mimo.MimoReadingDateTime, mimo.Tamper1, mimo.Tamper2);
                    intervalsNeedSaved = true;
                    break;
                case TwentyFourHourlyCentronBridgeResponse hourly:
                    ProcessIntervalsResponse(advAMR, hourly, hourly.Intervals, hourly.EndpointBaseType, AdvancedAMRCommandIdType.TwentyFourHour, ms);
                    intervalsNeedSaved = true;
                    break;
                case FortyDailyCentronBridgeResponse daily:
                    ProcessIntervalsResponse(advAMR, daily, daily.Intervals, daily.EndpointBaseType, AdvancedAMRCommandIdType.FortyDay, ms);
                    intervalsNeedSaved = true;
                    break;
                case TableReadCentronBridgeResponse table:
                    ProcessIntervalsResponse(advAMR, table, table.Intervals, table.EndpointBaseType, AdvancedAMRCommandIdType.TableRead, ms);
                    intervalsNeedSaved = true;
                    break;
                case ChannelizedEmimoCentronBridgeResponse emimo:
                    // The channelized EMIMO bridge reply goes through the MIMO processing.
                    ProcessMIMOResponse(advAMR, emimo, emimo.ChannelizedEmimoReading, emimo.ChannelizedEmimoReadingDateTime, emimo.Tamper1, emimo.Tamper2);
                    // The energy type is set after the MIMO processing, which does not touch it.
                    advAMR.EnergyType = emimo.EnergyType;
                    intervalsNeedSaved = true;
                    break;
                case TableReadChannelIntervalsCentronBridgeResponse table:
                    ProcessTableReadIntervalsResponse(advAMR, table, ms);
                    intervalsNeedSaved = true;
                    break;
                case SecureResponse secureResponse:
                    {
                        AdvancedAMRCommandIdType responseCommandType = AdvancedAMRCommandIdType.SecurePassFail;
                        //Handle bad auth as a special case
                        if (secureResponse.PassFailCode == PassFailErrorCode.EndpointCannotAuthenticateCommand) //40
                        {
                            // The request is recorded as an unauthenticated secure reply, and the
                            // packet is kept as a bad-auth row linked to the request.
                            responseCommandType = AdvancedAMRCommandIdType.UnauthenticatedSecure;
                            var badAuthResponse = new BadAuthResponse();
                            badAuthResponse.RequestSequenceNumber = secureResponse.Request.SeqNum;
                            badAuthResponse.ResponseType = BadAuthorizationResponseType.AAMR;
                            SetRouteRecordIndexes(badAuthResponse, advAMR);
                            badAuthResponse.ResponseData = secureResponse.PacketData;
                            if (secureResponse.PacketData != null)
                            {
                                badAuthResponse.ResponseDataLength = secureResponse.PacketData.Length;
                            }
                            m_Repository.InsertBadAuthResponses(new List<BadAuthResponse> { badAuthResponse });
                        }
                        else if (isLeakSensorRequest)
                        {
                            ProcessLeakSensor100WResponse(advAMR, secureResponse, ms);
                            m_Repository.InsertLeakSensorOutputs(ofThisRequest(ms.LeakSensorOutputs));
                        }

                        // These fields are set for every secure reply, whether it was a bad-auth
                        // reply, a leak sensor reply or neither.
                        advAMR.EndpointTypeResponse = (int)secureResponse.EndpointType;
                        advAMR.CollectionDateTimeOffset = secureResponse.CollectionTimeUTC.ToLocalTime();
                        advAMR.ResponseCommandType = responseCommandType;
                        // Valid at the transport level; the command's outcome is the command status.
                        advAMR.StatusCode = AdvAMRStatusCode.Valid;
                        advAMR.CommandStatusCode = secureResponse.PassFailCode;
                        advAMR.ErrorInfoData = secureResponse.ErrorInfoData;
                        break;
                    }
                case PassFailResponse passFailResponse:
                    if (isLeakSensorRequest)
                    {
                        ProcessLeakSensor100WResponse(advAMR, passFailResponse, ms);
                        m_Repository.InsertLeakSensorOutputs(ofThisRequest(ms.LeakSensorOutputs));
                    }
                    if (advAMR.RequestType == AdvancedAMRRequestTypes.ResetDemand)
                    {
                        // A demand reset request that gets a pass/fail reply also records demand
                        // results for this request.
                        ProcessFailedDemandResetResponse(advAMR, passFailResponse, ms);
                        m_Repository.InsertDemandResults(ofThisRequest(ms.DemandResults));
                    }
                    advAMR.EndpointTypeResponse = (int)passFailResponse.EndpointType;
                    advAMR.CollectionDateTimeOffset = passFailResponse.CollectionTimeUTC.ToLocalTime();
                    advAMR.ResponseCommandType = AdvancedAMRCommandIdType.PassFail;
                    // A pass/fail reply leaves StatusCode at None; the outcome is the command status.
                    advAMR.StatusCode = AdvAMRStatusCode.None;
                    advAMR.CommandStatusCode = passFailResponse.PassFailCode;
                    break;
                case UnsupportedCommandResponse unsupported:
                    if (isLeakSensorRequest)
                    {
                        ProcessLeakSensor100WResponse(advAMR, unsupported, ms);
                        m_Repository.InsertLeakSensorOutputs(ofThisRequest(ms.LeakSensorOutputs));
                    }
                    advAMR.EndpointTypeResponse = (int)unsupported.EndpointType;
                    advAMR.CollectionDateTimeOffset = unsupported.CollectionTimeUTC.ToLocalTime();
                    advAMR.ResponseCommandType = AdvancedAMRCommandIdType.UnsupportedCommand;
                    // Whatever the reply holds, the command status is forced to
                    // CommandNotSupported.
                    advAMR.StatusCode = AdvAMRStatusCode.Unknown;
                    advAMR.CommandStatusCode = PassFailErrorCode.CommandNotSupported;
                    break;
                //Begin Centron Bridge two way results
                case DemandResetCentronBridgeResponse demandReset:
                    // Demand results from the bridge are inserted at once, filtered to this
                    // request.
                    ProcessDemandResetResponse(advAMR, demandReset, ms);
                    m_Repository.InsertDemandResults(ofThisRequest(ms.DemandResults));
                    break;
                case OpenWayLeakSensor100WResponse openWayLeakSensor:
                    ProcessOpenWayLeakSensorResponse(advAMR, openWayLeakSensor, ms);
                    m_Repository.InsertLeakSensorOutputReadings(ofThisRequest(ms.LeakSensorOutputReadings));
                    m_Repository.InsertLeakSensorOutputs(ofThisRequest(ms.LeakSensorOutputs));
                    break;
            }

            if (!intervalsNeedSaved)
            {
                // Replies without interval data are saved at once; interval replies are handed
                // back so the request and its intervals can be written together.
                m_Repository.UpdateMeterSessionAdvancedAMR(advAMR);
            }
            else
            {
                // The caller must save this request together with the intervals; it is not written
                // here.
                msAAMRNeedsSaved = advAMR;
            }

            if (advAMR.ResponseCommandType != AdvancedAMRCommandIdType.NoResponse)
            {
                // Passes the request ID to AMRTwoWayHelper.ManageActiveMSAdvancedAMRList once the
                // reply has been recorded.
                AMRTwoWayHelper.Instance.ManageActiveMSAdvancedAMRList(advAMR.Id);
            }

            return true;
        }

        /// <summary>
        /// A read order of 0 means none has been assigned yet, while MarkedElapsedTime is added on
        /// every call, so each save adds to ElapsedTime again.
        /// </summary>
        public void ApplyReadStatistics(MeterSession ms)
        {
            // A session that already has a read order keeps it.
            if (ms.ReadOrder == 0)
            {
                ms.ReadOrder = m_RouteStatisticsManager.NextReadOrderValue(ms.RouteId);
            }
            ms.ElapsedTime += m_RouteStatisticsManager.MarkedElapsedTime;
        }

        public void ForceSkipReading(string SkipCode, MeterSession ms)
        {
            // Unlike Skip alone, this persists the session immediately.
            Skip(SkipCode, ms);
            m_Repository.UpdateMeterSession(ms);
        }

        public void Skip(string SkipCode, MeterSession ms)
        {
            Logger.Default?.Info("Skipped meter session " + (ms?.Id ?? "null"), null);

            // Statistics and the Skipped read code are applied before the skip code is written;
            // nothing here is persisted.
            ApplyReadStatistics(ms);
            SetReadCode(ReadCodeType.Skipped, ms);
            ms.DataCollectorID = m_AppSettings.DeviceId;
            ms.DataCollectorUserID = m_AppSettings.UserName;
            ms.ReadDateTime = DateTimeOffset.Now;
            ms.SkipCode = SkipCode;
        }

        public string ListAlerts(MeterSession ms)
        {
            // Builds a section with the read condition's description, then a tamper section with
            // one " - " line per alert, or " - " followed by the no-tamper text.
            string msg = Environment.NewLine +
                Resources.AlertsDialog_ReadConditionSectionTitle + Environment.NewLine + " - " + EnumHelper.GetEnumDescription<ReadConditionType>(ms.ReadCondition) + Environment.NewLine + Environment.NewLine +
                Resources.AlertsDialog_TamperSectionTitle + Environment.NewLine;

            if (ms.HasTamper)
            {
                // The alert texts are recomputed from the stored tamper bytes instead of being
                // read from Alerts, so they are compared with the session's current previous
                // tamper values.
                var tampers = IdentifyTampers(ms.TypeOfEndpoint, ms.ExtendedEndpointTypeReceived, ms.RfPacketType,
                    (byte)ms.Tamper1, (byte)ms.Tamper2, ms, (DeviceClass)ms.DeviceClass);
                foreach (string tamper in tampers)
                {
                    msg = msg + " - " + tamper + Environment.NewLine;
                }
            }
            else
            {
                msg = msg + " - " + Resources.Tamper_None;
            }
            return msg;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Missed changes only the code, leaving the collector, user and read time as they were;
        /// every other code stamps all three with the current time.
        /// </summary>
        private void SetReadCode(ReadCodeType readCode, MeterSession ms)
        {
            if (readCode != ReadCodeType.Missed)
            {
                ms.DataCollectorID = m_AppSettings.DeviceId;
                ms.DataCollectorUserID = m_AppSettings.UserName;
                ms.ReadDateTime = DateTimeOffset.Now;
            }
            ms.ReadCode = readCode;
        }

        /// <summary>
        /// The radio variant always stamps, using the packet's collection time instead of the
        /// current time, and also records the RF status.
        /// </summary>
        private void SetReadCode(ReadCodeType readCode, RFReadStatus radioReadStatus, DateTime collectionTime, MeterSession ms)
        {
            ms.DataCollectorID = m_AppSettings.DeviceId;
            ms.DataCollectorUserID = m_AppSettings.UserName;
            // Radio reads carry their own collection time.
            ms.ReadDateTime = collectionTime.ToLocalTime();
            ms.ReadCode = readCode;
            ms.RFReadStatus = radioReadStatus;
        }

        /// <summary>
        /// Skips the session of an electric meter with a tamper.
        /// </summary>
        private void SkipTamperMeter(string skipCode, MeterSession ms)
        {
            // Unlike Skip, this sets ReadCode directly and logs that the skip is for an electric
            // meter with a tamper.
            Logger.Default?.Info("Skipped meter session " + (ms?.Id ?? "null") + " for electric meter with tamper", null);

            ApplyReadStatistics(ms);
            ms.DataCollectorID = m_AppSettings.DeviceId;
            ms.DataCollectorUserID = m_AppSettings.UserName;
            ms.ReadDateTime = DateTimeOffset.Now;
            ms.ReadCode = ReadCodeType.Skipped;
            ms.SkipCode = skipCode;
        }

        private void ProcessMIMOResponse(MeterSessionAdvancedAMR advAMR, TwoWayResponse response, uint reading, DateTime readingDateTime, uint tamper1, uint tamper2)
        {
            // uint.MaxValue from the endpoint is stored as the raw read "-1".
            SetMIMOResponseStatus(advAMR, response, reading == uint.MaxValue ? (-1).ToString() : reading.ToString(), AdvancedAMRCommandIdType.MIMO);
            // The endpoint's own reading time is stored as given, next to the collection time set
            // by SetMIMOResponseStatus.
            advAMR.ReadingDateTimeUTC = readingDateTime;
            advAMR.Tamper1 = (int)tamper1;
            advAMR.Tamper2 = (int)tamper2;
        }

        private void ProcessEMIMOResponse(MeterSessionAdvancedAMR advAMR, Emimo100WResponse emimoResponse)
        {
            // As with MIMO, uint.MaxValue is stored as the raw read "-1".
            SetMIMOResponseStatus(advAMR, emimoResponse,
                emimoResponse.EmimoReading == uint.MaxValue ? (-1).ToString() : emimoResponse.EmimoReading.ToString(),
                AdvancedAMRCommandIdType.ExtendedMIMO);
            // A reading time other than the one requested fails the command's check.
            if (advAMR.RequestedDateTimeUTC != null && emimoResponse.EmimoReadingDateTime != advAMR.RequestedDateTimeUTC.GetValueOrDefault())
            {
                // The status was set to Success just above, so a reading time other than the
                // requested one overrides it here.
                advAMR.CommandStatusCode = PassFailErrorCode.CRC32_incorrect;
            }
            advAMR.ReadingDateTimeUTC = emimoResponse.EmimoReadingDateTime;
            advAMR.BcdReading = emimoResponse.RequestedReading;
            // The high byte goes to Tamper1 and the low byte to Tamper2; for example, 0x1234 gives
            // 0x12 and 0x34.
            advAMR.Tamper1 = emimoResponse.Tamper >> 0x08;
            advAMR.Tamper2 = emimoResponse.Tamper & 0xFF;
        }

        private void SetMIMOResponseStatus(MeterSessionAdvancedAMR advAMR, TwoWayResponse response, string rawRead,
            AdvancedAMRCommandIdType responseType)
        {
            // Shared by the MIMO and EMIMO paths: the reply is marked successful at both the
            // transport and the command level.
            advAMR.RawRead = rawRead;
            advAMR.CollectionDateTimeOffset = response.CollectionTimeUTC.ToLocalTime();
            advAMR.StatusCode = AdvAMRStatusCode.Success;
            advAMR.CommandStatusCode = PassFailErrorCode.Success;
            advAMR.ResponseCommandType = responseType;
            advAMR.EndpointTypeResponse = (int)response.EndpointType;
        }

        /// <summary>
        /// An hourly, daily or table read: the intervals, newest first, become the session's
        /// advanced AMR reads, and the interval start read is worked out from them.
        /// </summary>
        private void ProcessIntervalsResponse<T>(MeterSessionAdvancedAMR advAMR, TwoWayResponse response, IList<T> intervals,
            byte endpointBaseType, AdvancedAMRCommandIdType commandType, MeterSession ms) where T : IntervalRead
        {
            // Every caller passes an interval reply; this direct cast throws for any other kind.
            var intervalResponse = (IIntervalResponse)response;
            SetResponseValuesAndStatus(advAMR, response, (int)response.EndpointType, response.CollectionTimeUTC, commandType, ms);
            // Reads from any earlier reply held on the session are discarded before the new
            // intervals are added.
            ms.AdvancedAMRReads.Clear();

            // The list is walked backwards, so its last interval becomes index 0 of the session's
            // reads.
            for (int i = intervals.Count - 1; i >= 0; i--)
            {
                AddIntervalRead(advAMR, endpointBaseType, intervals[i], intervals[i].ReadDateTime, ms);
            }

            // When no interval produced a row, the raw read becomes "-1".
            if (!ms.AdvancedAMRReads.Any())
            {
                advAMR.RawRead = (-1).ToString();
            }

            // Runs even when no rows were added; with no reads it finds no reference and clears
            // the start read.
            SetFormattedIntervalStartReadFromAMR(advAMR, endpointBaseType,
                intervalResponse.ActualConsumptionMultiplier, intervalResponse.IntervalType, ms);
        }

        /// <summary>
        /// The values every answer sets on its request; an interval answer also gives the historic
        /// reading, rollover dials, pressure compensation and multiplier.
        /// </summary>
        private void SetResponseValuesAndStatus(MeterSessionAdvancedAMR advAMR, TwoWayResponse response, int endpointType,
            DateTime collectionDateTime, AdvancedAMRCommandIdType commandType, MeterSession ms)
        {
            advAMR.ResponseCommandType = commandType;
            advAMR.EndpointTypeResponse = endpointType;
            advAMR.CollectionDateTimeOffset = collectionDateTime.ToLocalTime();
            if (response is IIntervalResponse intervalResponse)
            {
                // uint.MaxValue from the endpoint becomes "-1", the same way as in the MIMO
                // replies.
                advAMR.RawRead = intervalResponse.HistoricReading == uint.MaxValue
                    ? (-1).ToString()
                    : intervalResponse.HistoricReading.ToString();
                advAMR.ReadingDateTimeUTC = intervalResponse.HistoricReadingDateTime;
                // RolloverDials is computed from the endpoint type set above.
                advAMR.RolloverDials = WalkByController.ConvertRolloverCodeToRolloverDials((int)intervalResponse.RolloverCode, advAMR.EndpointTypeResponse);
                switch (intervalResponse)
                {
                    case IIntervalResponse100S interval100S:
                        advAMR.PressureCompensation = interval100S.PressureCompensation;
                        break;
                    case IIntervalResponseCentronBridge intervalBridge:
                        // Phase 1 bridges get pressure compensation 10000 and all other bridges get 1.
                        advAMR.PressureCompensation = intervalBridge.IsPhase1 ? 10000u : 1u;
                        advAMR.EnergyType = intervalBridge.EnergyType;
                        break;
                }
                // The consumption multiplier is stored as a double for the pulse count.
                advAMR.MultiplierPulseCount = Convert.ToDouble(intervalResponse.ConsumptionMultiplier);
            }

            // For our handheld, we are hard-coding these to success
            advAMR.StatusCode = AdvAMRStatusCode.Success;
            advAMR.CommandStatusCode = PassFailErrorCode.Success;

            // Tamper bits
            // These will not be available in Meter State Vector
            advAMR.Tamper1 = ms.Tamper1;
            advAMR.Tamper2 = ms.Tamper2;
        }

        /// <summary>
        /// Adds a leak sensor reading row linked to its output and its request; the row is only
        /// added to the session's list, and inserting it is up to the caller.
        /// </summary>
        private void AddLeakSensorRecord(MeterSessionAdvancedAMR advAMR, LeakSensorOutput lso, LeakSensorReading reading, int index, MeterSession ms)
        {
            LeakSensorOutputReading lsor = new LeakSensorOutputReading();
            SetRouteRecordIndexes(lsor, advAMR);
            lsor.LeakSensorOutputId = lso.Id;
            // The reading and its information bytes are stored as longs.
            lsor.Reading = (long)reading.Reading;
            lsor.ReadingInfo = (long)reading.InformationBytes;
            lsor.ReadingIndex = index;
            ms.LeakSensorOutputReadings.Add(lsor);
        }

        private bool AddIntervalRead<T>(MeterSessionAdvancedAMR advAMR, byte endpointBaseType, T intervalRead, DateTime requestOriginalDateTimeUTC, MeterSession ms) where T : IntervalRead
        {
            // Only Data_Before_Error intervals are skipped; every other status gets a row.
            if (intervalRead.IntervalStatus == IntervalStatus.Data_Before_Error)
            {
                return false;
            }
            AdvancedAMRRead airead = new AdvancedAMRRead();

            SetRouteRecordIndexes(airead, advAMR);
            airead.IntervalStatus = (int)intervalRead.IntervalStatus;
            //Metrix needs a DateTime with the Kind of UTC to represent a valid time of day
            //for Individual Launch Pad. As we are passing back a DateTime with kind
            //unspecified, just set the Kind to UTC.
            requestOriginalDateTimeUTC = new DateTime(requestOriginalDateTimeUTC.Ticks, DateTimeKind.Utc);
            // The offset is local time minus UTC; for example, 12:00 UTC in a UTC-5 zone gives
            // 07:00 with an offset of -5 hours.
            airead.IntervalReadDateTime = new DateTimeOffset(requestOriginalDateTimeUTC.ToLocalTime().Ticks, requestOriginalDateTimeUTC.ToLocalTime() - requestOriginalDateTimeUTC);
            // Some interval kinds do not tell whether the time changed; they are stored as false.
            try
            {
                airead.TimeChangedDuringInterval = intervalRead.TimeChangedDuringInterval;
            }
            catch (NotSupportedException nex)
            {
                airead.TimeChangedDuringInterval = false;
                Logger.Default?.Warn("Time change during interval not supported.", nex);
            }
            airead.IntervalConsumption = intervalRead.PulseCount;
            airead.CalculatedIntervalUsage = intervalRead.Consumption;
            // Nullable ToString gives an empty string when there is no value.
            airead.RawRead = intervalRead.RawRead.ToString();

            // A bad status or a missing raw value stores empty strings; the status is kept.
            if (intervalRead.IntervalStatus.IsBadInterval() || !intervalRead.RawRead.HasValue)
            {
                airead.RawRead = string.Empty;
                airead.ReadFormatted = string.Empty;
            }
            else
            {
                // Good intervals are formatted with the request's settings and the reply's base
                // endpoint type.
                airead.ReadFormatted = WalkByController.ConvertIntervalRead(ms, (EndpointType)endpointBaseType,
                    advAMR, intervalRead.RawRead.ToString());
            }
            // The row is linked to the request so that it can be saved with it.
            airead.MeterSessionAdvAMRId = advAMR.Id;
            ms.AdvancedAMRReads.Add(airead);
            return true;
        }

        /// <summary>
        /// sets the formatted interval start read from reads gathered by AMR
        /// </summary>
        private void SetFormattedIntervalStartReadFromAMR(MeterSessionAdvancedAMR msAMR, byte endpointBaseType, decimal actualConsumptionMultiplier, IntervalType intervalType, MeterSession ms)
        {
            // The walk below changes the session's read rows in place, including their statuses
            // and raw values.
            var reads = ms.AdvancedAMRReads;
            #region Preproccess intervals, change bad interval statuses whenever it is valid to do so
            // Walks the reads from the last index down to 0. A good read that has only good reads
            // after it becomes the reference. A run of good reads broken by a changed-time or
            // changed-consumption read is marked MeterRolloverGain or MeterRolloverLoss, or
            // CalculatedInterval when the run before it was good. Any other bad status resets the
            // run.
            bool nextIsGood = true;
            // Worked example with statuses at indices 3, 2, 1, 0 of Success, Success, TimeChanged,
            // Success: index 3 and then index 2 become the reference, index 1 sets nextIsBad, and
            // at index 0 row 2 is relabelled CalculatedInterval while index 0 becomes the
            // reference.
            bool nextIsBad = false;
            int lastGoodIndex = -1;
            int referenceIndex = -1;
            for (int i = reads.Count - 1; i >= 0; i--)
            {
                if (reads[i].IntervalStatus == (int)IntervalStatus.Success)
                {
                    if (nextIsBad)
                    {
                        // The relabelled row is the good read just before the changed run in walk
                        // order, not the current one.
                        reads[lastGoodIndex].IntervalStatus = nextIsGood ? (int)IntervalStatus.CalculatedInterval : (int)IntervalStatus.MeterRolloverLoss;
                        nextIsBad = false;
                    }
                    lastGoodIndex = i;
                    if (nextIsGood)
                    {
                        referenceIndex = i;
                    }
                    else
                    {
                        // A good read before a bad read: nothing later takes it as a usable value.
                        reads[i].IntervalStatus = (int)IntervalStatus.MeterRolloverGain;
                        reads[i].RawRead = string.Empty;
                        reads[i].ReadFormatted = string.Empty;
                    }
                }
                else if (reads[i].IntervalStatus == (int)IntervalStatus.GoodInterval_TimeChanged ||
                    reads[i].IntervalStatus == (int)IntervalStatus.GoodInterval_ConsumptionChanged
                    || reads[i].IntervalStatus == (int)IntervalStatus.GoodInterval_ConsumptionTimeChanged)
                {
                    //the data is still good so the new read could be calculated using the previous read
                    if (lastGoodIndex != -1)
                    {
                        nextIsBad = true;
                        // A changed-time or changed-consumption read keeps its own status; only
                        // the neighbouring good read is relabelled.
                        continue;
                    }
                    // A changed read with no good read seen just before it breaks the run like any
                    // other bad status.
                    nextIsGood = false;
                    nextIsBad = false;
                    lastGoodIndex = -1;
                }
                else
                {
                    nextIsGood = false;
                    nextIsBad = false;
                    lastGoodIndex = -1;
                }
            }
            #endregion

            // The reference was relabelled CalculatedInterval during the walk: its own stored
            // values are the start read.
            if (referenceIndex >= 0 && reads[referenceIndex].IntervalStatus == (int)IntervalStatus.CalculatedInterval)
            {
                msAMR.FormattedIntervalStartRead = reads[referenceIndex].ReadFormatted;
                msAMR.RawIntervalStartRead = reads[referenceIndex].RawRead;
                msAMR.StartingDateTimeUTC = reads[referenceIndex].IntervalReadDateTime?.DateTime;
            }
            else if (referenceIndex >= 0)
            {
                //a good read to reference and calculate from is available
                long currentRead = (long)(reads.GetRange(referenceIndex, reads.Count - referenceIndex).Sum(f => f.IntervalConsumption) * actualConsumptionMultiplier);
                // Worked example: consumption of 300 from the reference to the end times a
                // multiplier of 1 against a stored read of 5000 gives a start of 4700; a stored
                // "-1" parses to -1.
                long storedMeterSessionStart = Convert.ToInt64(msAMR.RawRead);
                // For example, 4 rollover dials give a capacity of 10000.
                int dialCapacity = (int)Math.Pow(10, msAMR.RolloverDials);

                long calculatedRead = 0;
                if (currentRead > storedMeterSessionStart)
                {
                    //we have wrapped since the interval found
                    calculatedRead = currentRead - storedMeterSessionStart;
                    // Worked example: a current read of 500 against a stored read of 200 gives
                    // 300, and 10000 - 300 = 9700 on a four-dial meter.
                    calculatedRead = dialCapacity - (calculatedRead % dialCapacity);
                }
                else
                {
                    calculatedRead = storedMeterSessionStart - currentRead;
                }

                string newStartRead = calculatedRead.ToString();
                // The raw start read is formatted the same way as each interval's reading.
                msAMR.FormattedIntervalStartRead = WalkByController.ConvertIntervalRead(ms, (EndpointType)endpointBaseType, msAMR, newStartRead);
                msAMR.RawIntervalStartRead = newStartRead;

                //set the starting time, calculated by subtracting the interval rate
                TimeSpan r = new TimeSpan(0, 0, 0);
                // Interval types not listed keep a zero span, so the start time is the reference
                // read's own time.
                switch (intervalType)
                {
                    case IntervalType.Hourly:
                        r = new TimeSpan(1, 0, 0);
                        break;
                    case IntervalType.Daily:
                        r = new TimeSpan(1, 0, 0, 0);
                        break;
                    case IntervalType.FifteenMinute:
                        r = new TimeSpan(0, 15, 0);
                        break;
                }
                // The value is local time despite the property's UTC name.
                msAMR.StartingDateTimeUTC = reads[referenceIndex].IntervalReadDateTime?.Subtract(r).LocalDateTime;
            }
            else
            {
                //no good reads available
                msAMR.FormattedIntervalStartRead = string.Empty;
                msAMR.RawIntervalStartRead = string.Empty;
                msAMR.StartingDateTimeUTC = null;
            }
        }

        private void SetRouteRecordIndexes(IRouteTableExtended routeRecord, MeterSessionAdvancedAMR advAMR)
        {
            // The ofThisRequest filter in SaveTwoWayResponse depends on MeterSessionAdvAMRId and
            // MeterSessionId being copied here.
            routeRecord.RouteId = advAMR.RouteId;
            routeRecord.MeterSessionAdvAMRId = advAMR.Id;
            routeRecord.MeterSessionId = advAMR.MeterSessionId;
        }
        #endregion
    }
}
