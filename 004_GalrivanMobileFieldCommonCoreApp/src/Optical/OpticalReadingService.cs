using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Dialogs;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Optical;
using Galrivan.Mobile.Services.Optical;
using Galrivan.Mobile.Services.Reading;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Optical
{
    /// <summary>
    /// Optical probe reads of the current meter through the optical service: the meter session's
    /// OpticalRead record gives the probe its parameters; the return codes fill the record, and the
    /// reading the probe wrote into the route's HHF file (the meter's record at the record's
    /// IDRDataOffset) becomes the session's optical read. Progress and errors show in the optical
    /// progress dialog. Reads need the optical licence.
    /// </summary>
    public class OpticalReadingService : IOpticalReadingService
    {
        /// <summary>
        /// A channel line of the HHF file: "C,channel,reading".
        /// </summary>
        public const int HHF_READING_FIELD = 2;

        private readonly IRepository m_Repository;
        private readonly ICurrentModelManager m_CurrentModelManager;
        private readonly IAppSettings m_AppSettings;
        private readonly IOSSettings m_OSSettings;
        private readonly IDialogs m_Dialogs;
        private readonly ILicenseCheck m_LicenseCheck;
        private readonly IMeterSessionHelper m_MeterSessionHelper;
        private readonly IOpticalService m_OpticalService;

        public OpticalReadingService(IRepository repository, ICurrentModelManager currentModelManager, IAppSettings appSettings, IOSSettings osSettings,
            IDialogs dialogs, ILicenseCheck licenseCheck, IMeterSessionHelper meterSessionHelper, IOpticalService opticalService)
        {
            m_Repository = repository;
            m_CurrentModelManager = currentModelManager;
            m_AppSettings = appSettings;
            m_OSSettings = osSettings;
            m_Dialogs = dialogs;
            m_LicenseCheck = licenseCheck;
            m_MeterSessionHelper = meterSessionHelper;
            m_OpticalService = opticalService;
        }

        private MeterSessionInfoProxy Current => m_CurrentModelManager.CurrentMeterSessionInfo;

        /// <summary>
        /// The current meter session's optical read record (the probe's inputs and outputs).
        /// </summary>
        private OpticalRead CurrentOpticalRead => Current == null ? null : m_Repository.GetOpticalReadsByMeterSessionId(Current.MeterSessionId).FirstOrDefault();

        /// <summary>
        /// Reads the current meter with the probe. Without the optical licence, or with no optical
        /// read record for the session, nothing is read (Cancelled). After a successful read a meter
        /// marked for demand reset has its demand reset; after a failed one a meter that may be
        /// read by hand when the probe fails becomes a manual read meter.
        /// </summary>
        public async Task<OpticalReadingReturnType> ReadOpticalMeter()
        {
            if (!m_LicenseCheck.OpticalCheck)
            {
                Logger.Default?.Warn("Optical read refused: the optical probe is not licensed");
                await m_Dialogs.AlertAsync("The optical probe is not licensed on this device.", Resources.RouteDetailView_Button_ReadOptical);
                return OpticalReadingReturnType.Cancelled;
            }
            if (CurrentOpticalRead == null)
            {
                await m_Dialogs.AlertAsync("This meter has no optical read information.", Resources.RouteDetailView_Button_ReadOptical);
                return OpticalReadingReturnType.Cancelled;
            }

            await ProbeAndFillMeter();

            Meter meter = Current.Meter;
            if (CurrentOpticalRead.ErrorCode == "00")
            {
                if (meter.IsResetDemand)
                {
                    await OpticalResetDemand();
                }
                return OpticalReadingReturnType.Success;
            }
            if (meter.OpticalCanReadManual())
            {
                meter.IsOpticalReadManualMeter = true;
                Current.MeterSession.OverrideOpticalProbeToManual = true;
                m_Repository.UpdateMeterSession(Current.MeterSession);
                m_CurrentModelManager.UpdateMeterInformation(meter, Current.MeterSession);
            }
            return OpticalReadingReturnType.Failure;
        }

        /// <summary>
        /// Probes the current meter: the optical read record's parameters go to the optical
        /// service; its return codes and the meter's answers are stored on the record, and on
        /// success channel 1's reading is saved as the session's optical read and written back,
        /// formatted, into the HHF file.
        /// </summary>
        public async Task ProbeAndFillMeter()
        {
            MeterSessionInfoProxy info = Current;
            OpticalRead opticalRead = CurrentOpticalRead;
            MeterSession meterSession = info.MeterSession;
            OpticalProbeParameters parameters = BuildParameters(opticalRead, meterSession);
            parameters.VisualReadFlag = opticalRead.VisualReadFlag || !opticalRead.TOURegisterReadFlag;
            long offset = File.Exists(parameters.LoadProfileFileName) ? new FileInfo(parameters.LoadProfileFileName).Length : 0;

            IOpticalProgressDialog progress = m_Dialogs.OpticalProgress;
            progress.Show(Resources.RouteDetailView_Button_ReadOptical + " " + info.MeterNumber);
            progress.TimName = parameters.TIMName;
            progress.Collecting = meterSession.Prompt;
            progress.PercentComplete = 0;
            progress.Update(new OpticalProgressMessage("Probe the meter " + info.MeterNumber, OpticalProgressMessage.ProgressMessageType.Status));

            OpticalProbeParameters returned = await ProbeAsync(parameters, opticalRead, progress);
            progress.PercentComplete = 100;
            if (returned != null)
            {
                FillOpticalRead(opticalRead, returned);
                if (returned.ErrorCode == "00")
                {
                    opticalRead.IDRDataOffset = offset;
                    string reading = ReadHHFChannel(parameters.LoadProfileFileName, offset, 1);
                    SaveOpticalRead(info, reading);
                    WriteReadingIntoHHFFile(meterSession.MeterValue, info.MeterNumber, 1, HHF_READING_FIELD, offset);
                    progress.Update(new OpticalProgressMessage("Read " + meterSession.MeterValue, OpticalProgressMessage.ProgressMessageType.Info));
                }
                else
                {
                    progress.Update(new OpticalProgressMessage(OpticalProbeErrorDesc.GetErrorMessage(returned.ErrorCode), OpticalProgressMessage.ProgressMessageType.Error));
                }
                m_Repository.UpdateOpticalRead(opticalRead);
            }
            await progress.Finish();
        }

        /// <summary>
        /// Resets the current meter's demand through the probe (no reading); the reset's return
        /// code is stored on the optical read record, and a failure is shown.
        /// </summary>
        public async Task OpticalResetDemand()
        {
            OpticalRead opticalRead = CurrentOpticalRead;
            OpticalProbeParameters parameters = BuildParameters(opticalRead, Current.MeterSession);
            parameters.VisualReadFlag = false;
            parameters.TOURegisterReadFlag = false;
            parameters.StatusCheckFlag = false;
            parameters.ResetDemandFlag = true;
            try
            {
                OpticalProbeResult result = await m_OpticalService.ProbeMeter(parameters);
                opticalRead.ResetDemandReturnCode = result.Parameters.ResetDemandReturnCode;
                m_Repository.UpdateOpticalRead(opticalRead);
                if (result.Parameters.ErrorCode != "00")
                {
                    await m_Dialogs.AlertAsync(OpticalProbeErrorDesc.GetErrorMessage(result.Parameters.ErrorCode), "Demand Reset");
                }
            }
            catch (OpticalServiceConnectionException e)
            {
                Logger.Default?.Error("Optical demand reset: " + e.Message, e);
                await m_Dialogs.AlertAsync(e.Message, "Demand Reset");
            }
        }

        /// <summary>
        /// The reading is written at a field position and byte offset in the HHF file for the meter
        /// channel: in the meter's record starting at the offset, field hhfFieldPosition of the
        /// channel's line ("C,channel,reading") becomes the reading.
        /// </summary>
        public void WriteReadingIntoHHFFile(string formatedReading, string meterNumber, int channelNumber, int hhfFieldPosition, long hhfFileOffset)
        {
            string path = HHFFilePath(Current.RouteId);
            string text = File.ReadAllText(path);
            string[] lines = text.Substring((int)hhfFileOffset).Split(new[] { "\r\n" }, StringSplitOptions.None);
            for (int i = 1; i < lines.Length && !lines[i].StartsWith("H,"); i++)
            {
                string[] fields = lines[i].Split(',');
                if (fields[0] == "C" && fields[1] == channelNumber.ToString())
                {
                    fields[hhfFieldPosition] = formatedReading;
                    lines[i] = string.Join(",", fields);
                    File.WriteAllText(path, text.Substring(0, (int)hhfFileOffset) + string.Join("\r\n", lines));
                    Logger.Default?.Info(string.Format("Optical: reading {0} of meter {1} channel {2} written into {3}", formatedReading, meterNumber, channelNumber, path));
                    return;
                }
            }
            throw new InvalidDataException("The HHF file " + path + " has no channel " + channelNumber + " for meter " + meterNumber + " at offset " + hhfFileOffset);
        }

        private async Task<OpticalProbeParameters> ProbeAsync(OpticalProbeParameters parameters, OpticalRead opticalRead, IOpticalProgressDialog progress)
        {
            try
            {
                return (await m_OpticalService.ProbeMeter(parameters)).Parameters;
            }
            catch (OpticalServiceConnectionException e)
            {
                Logger.Default?.Error("Optical service: " + e.Message, e);
                progress.Update(new OpticalProgressMessage(e.Message, OpticalProgressMessage.ProgressMessageType.Error));
                opticalRead.OpticalProbeAttempts++;
                m_Repository.UpdateOpticalRead(opticalRead);
                return null;
            }
        }

        /// <summary>
        /// The probe's parameters from the optical read record: after a failed attempt a device id
        /// mismatch is ignored where the data collector allows it.
        /// </summary>
        private OpticalProbeParameters BuildParameters(OpticalRead opticalRead, MeterSession meterSession)
        {
            bool ignoreMismatch = opticalRead.MeterIdMismatchIndicator == 0 || (opticalRead.OpticalProbeAttempts > 0 &&
                m_Repository.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.OpticalProbe_AllowDeviceIDMismatchAfterFailureFlag));
            return new OpticalProbeParameters
            {
                RecorderID = opticalRead.InputRecorderId ?? string.Empty,
                DeviceID = opticalRead.InputDeviceId ?? string.Empty,
                MeterConfigID = opticalRead.MeterConfigId ?? string.Empty,
                TIMName = opticalRead.TIMName ?? string.Empty,
                PasswordID = opticalRead.Password ?? string.Empty,
                MeterIDMismatchIndicator = ignoreMismatch ? 'I' : 'P',
                DaisyChainFlag = opticalRead.DaisyChainFlag,
                DaylightSavingTimeFlag = opticalRead.DaylightSavingTimeFlag,
                CommunicationAddress = opticalRead.CommunicationAddress ?? string.Empty,
                TimeZoneAdjust = opticalRead.TimeZoneAdjust,
                ReadLoadProfileIndicator = opticalRead.ReadLoadProfieIndicator == LoadProfileType.None ? 'N' : 'Y',
                VisualReadFlag = opticalRead.VisualReadFlag,
                TOURegisterReadFlag = opticalRead.TOURegisterReadFlag,
                StatusCheckFlag = opticalRead.StatusCheckFlag,
                AutoSetTimeFlag = opticalRead.AutoSetTimeFlag,
                EncoderFlag = opticalRead.EncoderFlag,
                EncoderType = opticalRead.EncoderType ?? string.Empty,
                TIMConfigFileName = opticalRead.TIMConfigFileName ?? string.Empty,
                NumberOfChannels = opticalRead.NumberOfChannels,
                LastLoadProfileReadDateTime = opticalRead.LastLoadProfileReadDateTime ?? DateTime.MinValue,
                TIMLocal = opticalRead.TIMLocalData,
                ExpectedDeviceID = string.IsNullOrEmpty(opticalRead.ExpectedDeviceId) ? meterSession.DeviceID ?? string.Empty : opticalRead.ExpectedDeviceId,
                ReaderDateTime = DateTime.Now,
                Comport = m_AppSettings.OpticalProbeCommunicationsPort ?? string.Empty,
                LoadProfileFileName = HHFFilePath(meterSession.RouteId),
            };
        }

        private static void FillOpticalRead(OpticalRead opticalRead, OpticalProbeParameters returned)
        {
            opticalRead.OpticalProbeAttempts++;
            opticalRead.TIMNameReturned = returned.TIMName;
            opticalRead.OutputDeviceId = returned.DeviceID;
            opticalRead.OutputRecorderId = returned.RecorderID;
            opticalRead.NumberOfChannelsReturned = returned.NumberOfChannels;
            opticalRead.LocalSetupReturnCode = returned.LocalSetupReturnCode;
            opticalRead.OpenReturnCode = returned.OpenReturnCode;
            opticalRead.StatusCheckReturnCode = returned.StatusCheckReturnCode;
            opticalRead.ReadLoadProfileReturnCode = returned.ReadLoadProfileReturnCode;
            opticalRead.TOURegisterReadReturnCode = returned.TOURegisterReadReturnCode;
            opticalRead.RelayControlReturnCode = returned.RelayControlReturnCode;
            opticalRead.AutoTimeSetReturnCode = returned.AutoTimeSetReturnCode;
            opticalRead.StatusCodes = returned.StatusCodes;
            opticalRead.ErrorCode = returned.ErrorCode;
            opticalRead.DeviceDateTime = returned.DeviceDateTime == DateTime.MinValue ? (DateTime?)null : returned.DeviceDateTime;
            opticalRead.ReaderDateTime = returned.ReaderDateTime;
            opticalRead.MeterModelCode = returned.MeterModelCode;
            opticalRead.MeterCapabilities = returned.MeterCapabilities;
        }

        /// <summary>
        /// The probe's reading becomes the session's optical read, formatted to its dials and
        /// decimals and checked against its high/low limits.
        /// </summary>
        private void SaveOpticalRead(MeterSessionInfoProxy info, string reading)
        {
            MeterSession ms = info.MeterSession;
            ms.RawRead = reading.PadLeft(10, '0');
            ms.MeterValue = WalkByController.FormatPreviousReadWithDialsDecimals(reading, ms.NumberDials, ms.NumberDecimals);
            ms.ReadCondition = ReadValidator.GetReadConditionType(info.Meter, ms, ReadCalculator.ConvertRead(WalkByController.GetRawRead(ms.MeterValue)));
            if (ms.ReadCondition != ReadConditionType.None)
            {
                ms.CurrentValidationFailureCount += 1;
            }
            ms.ReadCode = ReadCodeType.Optical;
            ms.DataCollectorID = m_AppSettings.DeviceId;
            ms.DataCollectorUserID = m_AppSettings.UserName;
            ms.ReadDateTime = DateTimeOffset.Now;
            m_MeterSessionHelper.ApplyReadStatistics(ms);
            ms.ReadAttempts++;
            m_Repository.UpdateMeterSession(ms);
            m_CurrentModelManager.UpdateMeterInformation(info.Meter, ms);
        }

        /// <summary>
        /// The reading of a channel in the meter's record that starts at the offset.
        /// </summary>
        private static string ReadHHFChannel(string path, long offset, int channel)
        {
            string record = File.ReadAllText(path).Substring((int)offset);
            return record.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Skip(1)
                .Select(line => line.Split(','))
                .First(fields => fields[0] == "C" && fields[1] == channel.ToString())[HHF_READING_FIELD];
        }

        /// <summary>
        /// The route's HHF file, which the optical service appends each probed meter's record to.
        /// </summary>
        private string HHFFilePath(string routeId)
        {
            string folder = Path.Combine(m_OSSettings.DataPath, "Optical");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, routeId + ".hhf");
        }
    }
}
