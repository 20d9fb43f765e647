using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Galrivan.Mobile.Pnapi;
using Galrivan.Mobile.Radio.Communication.SRead.Properties;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.CheckProgram
{
   /// <summary>
   /// Holds the Check and Program parameters. Can be used to Program an endpoint or to simulate
   /// the response from an actual Check endpoint call.<br />
   /// In most cases this is built from Check endpoint response to modify parameter values.
   /// </summary>
   public class ProgramParams : INotifyPropertyChanged
   {
      #region Constructors...

      /// <summary>
      /// Creates a program command with default settings for 
      /// TxBursts = 8, TxDelay = 5.
      /// </summary>
      public ProgramParams()
      {
         // These defaults are written straight to the command, which bypasses the
         // IsEngineeringExperimentMode check that the TransmitBursts and PostTransmitDelay setters
         // enforce.
         PnapiProgramCommand = new PnapiCmd();
         PnapiProgramCommand.Command = REG_COMMANDS.PNAPI_CMD_EPPROGRAM;
         PnapiProgramCommand.TxBursts = 8;
         PnapiProgramCommand.PostTxDelay = 5;
      } // ProgramParams


      /// <summary>
      /// Holds the check result, originally used for generating a program.
      /// </summary>
      public ProgramParams(PnapiCmd pnapiCmd)
      {
         // A null argument is replaced with a fresh command. Unlike the parameterless constructor,
         // this path sets no Command, TxBursts or PostTxDelay. A non-null argument is kept by
         // reference, so every setter here also changes the caller's command object.
         PnapiProgramCommand = pnapiCmd == null ? new PnapiCmd() : pnapiCmd;
      } // ProgramParams

      #endregion

      #region Public Properties

      /// <summary>
      /// Pnapi command.
      /// </summary>
      public PnapiCmd PnapiProgramCommand { get; }

      /// <summary>
      /// This flag gates the TransmitBursts and PostTransmitDelay setters. It raises no change
      /// notification, so a view bound to it is not told when it flips.
      /// </summary>
      public bool IsEngineeringExperimentMode { get; set; }

      /// <summary>
      /// Endpoint ERT Serial Number, usually a 10 digit number starting with 0700
      /// that is printed on the side of an ERT, also known as EpId.
      /// </summary>
      public uint EndpointId
      {
         get { return PnapiProgramCommand.EpId; }
         set
         {
            PnapiProgramCommand.EpId = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// Endpoint Type of from the type definitions in this header file
      /// </summary>
      public EndpointType EndpointType
      {
         get
         {
            EndpointType epType;

            // Enum.TryParse accepts any numeric string that fits the enum's underlying type, even
            // one with no named member. An undefined number therefore comes back as that raw
            // value. Unknown is returned only when parsing fails.
            if (Enum.TryParse<EndpointType>(Convert.ToString((PnapiProgramCommand.EpType)), out epType))
            {
               return epType;
            }

            //return unknown
            return EndpointType.Unknown;
         }
         // Changing the type can change every Is...Supported answer, so each one is raised by name
         // here. A new Is...Supported property must be added to this list, or a bound view will
         // not refresh it. The string must equal the property name exactly, because nothing checks
         // it at compile time.
         set
         {
            // The enum is stored as its integer value, so the getter below must map it back.
            PnapiProgramCommand.EpType = (int)value;
            OnPropertyChanged();
            OnPropertyChanged("IsEpDeviceClassSupported");
            OnPropertyChanged("IsApplicationFieldSupported");
            OnPropertyChanged("IsAuditModeSupported");
            OnPropertyChanged("IsBatteryGaugeTripPointSupported");
            OnPropertyChanged("IsBubbleUpPeriodSupported");
            OnPropertyChanged("IsCountHiDebounceSupported");
            OnPropertyChanged("IsCountLoDebounceSupported");
            OnPropertyChanged("IsCountRateSupported");
            OnPropertyChanged("IsCountSampleRateSupported");
            OnPropertyChanged("IsCountSampleWidthSupported");
            OnPropertyChanged("IsCutOrientationSupported");
            OnPropertyChanged("IsCutPeriodSupported");
            OnPropertyChanged("IsCutThresholdSupported");
            OnPropertyChanged("IsDefPgmRxFreqSupported");
            OnPropertyChanged("IsDefaultPktTypeSupported");
            OnPropertyChanged("IsExtBupPktTypeSupported");
            OnPropertyChanged("IsEncoderDriverTypeSupported");
            OnPropertyChanged("IsERTConsumptionSupported");
            OnPropertyChanged("IsHiDebounceSampleRateSupported");
            OnPropertyChanged("IsHopConfigurationSupported");
            OnPropertyChanged("IsLeakPeriodSupported");
            OnPropertyChanged("IsLeakThresholdSupported");
            OnPropertyChanged("IsLockTypeSupported");
            OnPropertyChanged("IsLoDebounceSampleRateSupported");
            OnPropertyChanged("IsLowerHalfBandOffsetSupported");
            OnPropertyChanged("IsLsBupConfigureSupported");
            OnPropertyChanged("IsMobileHighPowerBubbleUpRateSupported");
            OnPropertyChanged("IsNetBupMultiplierSupported");
            OnPropertyChanged("IsNetBupSkipSupported");
            OnPropertyChanged("IsNetConfigureFieldSupported");
            OnPropertyChanged("IsPrescalarSupported");
            OnPropertyChanged("IsPressureCompSupported");
            OnPropertyChanged("IsRelativeTimeRefSupported");
            OnPropertyChanged("IsResetCutIndicationSupported");
            OnPropertyChanged("IsResetLeakIndicationSupported");
            OnPropertyChanged("IsResetReverseIndicationSupported");
            OnPropertyChanged("IsResetMagneticTamperSupported");
            OnPropertyChanged("IsResetTiltTamperCntSupported");
            OnPropertyChanged("IsResetUtilityIdSupported");
            OnPropertyChanged("IsReversePeriodSupported");
            OnPropertyChanged("IsReverseThresholdSupported");
            OnPropertyChanged("IsRfOutputPwrSupported");
            OnPropertyChanged("IsRolloverSupported");
            OnPropertyChanged("IsRightSizingAutoScaleSupported");
            OnPropertyChanged("IsRightSizingIntervalScaleSupported");
            OnPropertyChanged("IsRightSizingRecordingIntervalSupported");
            OnPropertyChanged("IsTransmitConfigurationSupported");
            OnPropertyChanged("IsUpperHalfBandOffsetSupported");
            OnPropertyChanged("IsUtilityIdSupported");
            OnPropertyChanged("IsTiltDebounceSupported");
            OnPropertyChanged("IsEcrLatencySupported");

            OnPropertyChanged("IsTransmitBurstsSupported");
            OnPropertyChanged("IsPostTransmitDelaySupported");
            OnPropertyChanged("IsWakeupToneToProgramSupported");
            OnPropertyChanged("IsResetErtTypeSupported");

            OnPropertyChanged("IsKhFactorSupported");
            OnPropertyChanged("IsReverseRotationTamperSupported");
            OnPropertyChanged("IsPulseInitTamperSupported");
            OnPropertyChanged("IsResetPwrOutCntSupported");
            OnPropertyChanged("IsResetDisplacementSupported");
            OnPropertyChanged("IsRegModeSupported");
            OnPropertyChanged("IsNumMarksSupported");
            OnPropertyChanged("IsIdmIntervalsSupported");
            OnPropertyChanged("IsIdmPeriodSupported");
            OnPropertyChanged("IsLeakSensorEnableSupported");
            OnPropertyChanged("IsAntennaControlSupported");
            OnPropertyChanged("IsRightSizingRunDaysSupported");
            OnPropertyChanged("IsRightSizingDelayDaysSupported");
            OnPropertyChanged("IsRightSizingManualLimitSupported");
            OnPropertyChanged("IsDeviceTypeSupported");
            OnPropertyChanged("IsDeviceIdSupported");
            OnPropertyChanged("IsProverPulseWeightSupported");
            OnPropertyChanged("IsProverPulseWidthSupported");
            OnPropertyChanged("IsProverMaximumTimeSupported");
            OnPropertyChanged("IsProverStationModeSupported");
            OnPropertyChanged("IsProverFlowRateUnitSupported");
            OnPropertyChanged("IsProverFlowRateCheckSupported");
            OnPropertyChanged("IsProverPercentCheckSupported");
            OnPropertyChanged("IsProverFlowRateOpenSupported");
            OnPropertyChanged("IsProverPercentOpenSupported");
            OnPropertyChanged("IsProverSetModeSupported");
            OnPropertyChanged("IsDisplayDigitsRightSupported");
            OnPropertyChanged("IsCutDebounceSupported");
            OnPropertyChanged("IsEnableQuietModeSupported");
            OnPropertyChanged("IsEnableOffModeSupported");
            OnPropertyChanged("IsReadLatencySupported");
            OnPropertyChanged("IsProgramFactoryModeSupported");
            OnPropertyChanged("IsNewUtilityIdSupported");
            OnPropertyChanged("IsPA1CodeSupported");
            OnPropertyChanged("IsQuickHopPA1CodeSupported");
            OnPropertyChanged("IsQuickHopLoChannelSupported");
            OnPropertyChanged("IsQuickHopHiChannelSupported");
         }
      }

      /// <summary>
      /// This value is read and written directly on the command, with no engineering-mode gate.
      /// </summary>
      public bool ResetErtType
      {
         get { return PnapiProgramCommand.ResetErtType; }
         set
         {
            PnapiProgramCommand.ResetErtType = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// Is the ResetErtType field supported.
      /// </summary>
      public bool IsResetErtTypeSupported
      {
         get { return IsProgramParamSupported("ResetErtType"); }
      }

      /// <summary>
      /// Is the ReadLatency field supported.
      /// </summary>
      public bool IsReadLatencySupported
      {
         get { return IsProgramParamSupported("ReadLatency"); }
      }

      /// <summary>
      /// Is the EnableQuietMode field supported.
      /// </summary>
      public bool IsEnableQuietModeSupported
      {
         get { return IsProgramParamSupported("EnableQuietMode"); }
      }

      /// <summary>
      /// Is the CutDebounce field supported.
      /// </summary>
      public bool IsCutDebounceSupported
      {
         get { return IsProgramParamSupported("CutDebounce"); }
      }

      /// <summary>
      /// Is the EnableOffMode field supported.
      /// </summary>
      public bool IsEnableOffModeSupported
      {
         get { return IsProgramParamSupported("EnableOffMode"); }
      }

      /// <summary>
      /// Is the ProgramFactoryMode field supported.
      /// </summary>
      public bool IsProgramFactoryModeSupported
      {
         get { return IsProgramParamSupported("ProgramFactoryMode"); }
      }

      /// <summary>
      /// Reset the utility id to the factory default value.
      /// <para>Supported on all endpoint types.</para>
      /// </summary>
      public bool ResetUtilityId
      {
         get { return PnapiProgramCommand.ResetUtilityId; }
         set
         {
            PnapiProgramCommand.ResetUtilityId = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// Is the ResetUtilityId field supported.
      /// </summary>
      public bool IsResetUtilityIdSupported
      {
         get { return IsProgramParamSupported("ResetUtilityId"); }
      }

      /// <summary>
      /// Asset management information set by serial command.
      /// <para>Supported on all endpoint types.</para>
      /// </summary>
      public UInt16 UtilityId
      {
         get { return PnapiProgramCommand.UtilityId; }
         set
         {
            PnapiProgramCommand.UtilityId = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// Does the program param support UtilityId.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is utility identifier supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsUtilityIdSupported
      {
         get { return IsProgramParamSupported("UtilityId"); }
      }

      /// <summary>
      /// Two byte application field supplied by SCM sends.
      /// <para>Supported on all endpoint types.</para>
      /// </summary>
      public UInt16? ApplicationField
      {
         // Null means the application field is not set.
         get { return PnapiProgramCommand.ApplicationField; }
         set
         {

            PnapiProgramCommand.ApplicationField = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// Does the program param support Application field.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is application field supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsApplicationFieldSupported
      {
         get { return IsProgramParamSupported("ApplicationField"); }
      }

      /// <summary>
      /// Lock type as specified by COMMON_LOCKTYPE.
      /// <para>Supported on 100W, 100G, Himark, and Ekster endpoint types.</para>
      /// If no value has been explicitly set, the value is stored as null 
      /// and the ProgramCommand's lock type won't be set.
      /// </summary>
      public LockType? LockType
      {
         get 
         {
            // Null means no lock type was chosen. It is passed through as null so the command's
            // lock type stays unset, instead of being turned into a default.
            if(PnapiProgramCommand.LockType == null)
               return null;

            LockType lockType;

            // As with EndpointType, a numeric string that fits the enum parses even when no member
            // is defined for it. NoValueFound is returned only when parsing fails.
            if (Enum.TryParse<LockType>(Convert.ToString((PnapiProgramCommand.LockType)), out lockType))
            {
               return lockType;
            }

            //return unknown
            return global::Galrivan.Mobile.Radio.SRead.LockType.NoValueFound; 
         }
         set 
         { 
            // A null value stays null through the cast, which clears the stored lock type.
            PnapiProgramCommand.LockType = (byte?)value; 
            OnPropertyChanged(); 
         }
      }

      /// <summary>
      /// Does the program param support LockType.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is lock type supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsLockTypeSupported
      {
         get { return IsProgramParamSupported("LockType"); }
      }


      /// <summary>
      /// Temperature compensation constant.
      /// <para>Supported on 100W, EKster, and Ekster AMR endpoint types.</para>
      /// </summary>
      public uint? PressureComp
      {
         get { return PnapiProgramCommand.PressureComp; }
         set 
         { 
            PnapiProgramCommand.PressureComp = value; 
            OnPropertyChanged(); 
         }
      }

      /// <summary>
      /// Does the program param support Pressure Compensation.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is pressure compensation supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsPressureCompSupported
      {
         get { return IsProgramParamSupported("PressureComp"); }
      }

      /// <summary>
      /// KH Factor programming field
      /// <para>Supported on all Ekster endpoint types.</para>
      /// </summary>
      public uint? KhFactor
      {
         get { return PnapiProgramCommand.KhFactor; }
         set { PnapiProgramCommand.KhFactor = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support KH Factor.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is kh factor supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsKhFactorSupported
      {
         get { return IsProgramParamSupported("KhFactor"); }
      }

      /// <summary>
      /// Target number of counts per hour for 100W 5G endpoints, typical counting interval. 
      /// <para>Supported on 100W, 100G, Himark, e-Pulser, and Ekster AMR endpoint types.</para>
      /// </summary>
      public byte? CountRate
      {
         get { return PnapiProgramCommand.CntRate; }
         set { PnapiProgramCommand.CntRate = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Count Rate.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is count rate supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsCountRateSupported
      {
         get { return IsProgramParamSupported("CountRate"); }
      }

      /// <summary>
      /// Management interval counting factor. Modulus value used to determine if ERT response contains management information.
      /// <para>Supported on 100W, 100G, Himark, and e-Pulser endpoint types.</para>
      /// </summary>
      public byte? Rollover
      {
         get { return PnapiProgramCommand.Rollover; }
         set { PnapiProgramCommand.Rollover = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Rollover.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is rollover supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsRolloverSupported
      {
         get { return IsProgramParamSupported("Rollover"); }
      }

      /// <summary>
      /// Bubble Up Period in hours.
      /// <para>Supported on 100W, 100G, 100T, 100NL, e-Pulser, and Ratino endpoint types.</para>
      /// </summary>
      public byte? BubbleUpPeriod
      {
         get { return PnapiProgramCommand.BubbleUpPeriod; }
         set { PnapiProgramCommand.BubbleUpPeriod = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Bubble Up Period.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is bubble up period supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsBubbleUpPeriodSupported
      {
         get { return IsProgramParamSupported("BubbleUpPeriod"); }
      }

      /// <summary>
      /// Define rate for high power bubble ups.
      /// <para>Supported on 100W, 100G, and 100NL endpoint types.</para>
      /// </summary>
      public byte? MobileHighPowerBubbleUpRate
      {
         get { return PnapiProgramCommand.MobileHiPwrBup; }
         set { PnapiProgramCommand.MobileHiPwrBup = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Mobile High Power Bubble Up Rate.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is mobile high power bubble up rate supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsMobileHighPowerBubbleUpRateSupported
      {
         get { return IsProgramParamSupported("MobileHighPowerBubbleUpRate"); }
      }

      /// <summary>
      /// Define High Debounce Counts in integer format.
      /// <para>Supported on 100W, 100G, 100NL, Himark, and Ekster endpoint types.</para>
      /// </summary>
      public byte? CountHiDebounce
      {
         get { return PnapiProgramCommand.CntHiDebounce; }
         set { PnapiProgramCommand.CntHiDebounce = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support High Debounce Counts.
      /// </summary>
      public bool IsCountHiDebounceSupported
      {
         get { return IsProgramParamSupported("CountHiDebounce"); }
      }

      /// <summary>
      /// Define Low Debounce Counts in integer format.
      /// <para>Supported on 100W, 100G, 100NL, Himark, and Ekster endpoint types.</para>
      /// </summary>
      public byte? CountLoDebounce
      {
         get { return PnapiProgramCommand.CntLoDebounce; }
         set { PnapiProgramCommand.CntLoDebounce = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Low Debounce Counts.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is count lo debounce supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsCountLoDebounceSupported
      {
         get { return IsProgramParamSupported("CountLoDebounce"); }
      }


      /// <summary>
      /// Number of high cycles required to determining valid high signal.
      /// <para>Supported on 100W5, 100W5 TX, 100W5AD, 100W5 Tilt, 100W5NL, 100W5NL TX, 100W5NL AD, and 100W5NL Tilt endpoint types.</para>
      /// </summary>
      public ushort? HiDebounceSampleRate
      {
         get { return PnapiProgramCommand.HiDebounceSampleRate; }
         set { PnapiProgramCommand.HiDebounceSampleRate = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support High Debounce Sample Rate.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is hi debounce sample rate supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsHiDebounceSampleRateSupported
      {
         get { return IsProgramParamSupported("HiDebounceSampleRate"); }
      }

      /// <summary>
      /// Number of low cycles required to determining valid low signal.
      /// <para>Supported on 100W5, 100W5 TX, 100W5AD, 100W5 Tilt, 100W5NL, 100W5NL TX, 100W5NL AD, and 100W5NL Tilt endpoint types.</para>
      /// </summary>
      public ushort? LoDebounceSampleRate
      {
         get { return PnapiProgramCommand.LoDebounceSampleRate; }
         set { PnapiProgramCommand.LoDebounceSampleRate = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Low Debounce Sample Rate.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is lo debounce sample rate supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsLoDebounceSampleRateSupported
      {
         get { return IsProgramParamSupported("LoDebounceSampleRate"); }
      }

      /// <summary>
      /// Tilt signal required for 10G and 24HZ blanks.
      /// <para>Supported on 100W, 100W5 TX, and 100W5NL TX endpoint types.</para>
      /// </summary>
      public byte? TiltDebounce
      {
         get { return PnapiProgramCommand.TiltDebounce; }
         set { PnapiProgramCommand.TiltDebounce = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Tilt Debounce.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is tilt debounce supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsTiltDebounceSupported
      {
         get { return IsProgramParamSupported("TiltDebounce"); }
      }

      /// <summary>
      /// ERT internal increment used to determine battery consumption.
      /// <para>Supported on 100W, 100G, Himark, e-Pulser, and Ekster AMR endpoint types.</para>
      /// </summary>
      public int? ERTConsumption
      {
         get { return PnapiProgramCommand.ErtConsumption; }
         set { PnapiProgramCommand.ErtConsumption = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support ERT Consumption.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is ert consumption supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsERTConsumptionSupported
      {
         get { return IsProgramParamSupported("ERTConsumption"); }
      }

      /// <summary>
      /// Retry rate for ECR.
      /// <para>Supported on 100W, 100T, and 100W TX endpoint types.</para>
      /// If no value has been explicitly set, the value is stored as null and the ProgramCommand's value won't be set.
      /// </summary>
      public EcrLatencyType? EcrLatency
      {
         get 
         {
            // Null means no ECR latency was chosen, and it is returned as null rather than
            // NoValueFound.
            if(PnapiProgramCommand.EcrLatency == null)
               return null;

            EcrLatencyType ecrLatencyType;

            if (Enum.TryParse<EcrLatencyType>(Convert.ToString((PnapiProgramCommand.EcrLatency)), out ecrLatencyType))
            {
               return ecrLatencyType;
            }

            //return unknown
            return EcrLatencyType.NoValueFound; 
         }
         // The enum is stored as a nullable byte, so null clears the field.
         set 
         { PnapiProgramCommand.EcrLatency = (byte?)value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Ecr Latency.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is ecr latency supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsEcrLatencySupported
      {
         get { return IsProgramParamSupported("EcrLatency"); }
      }

      /// <summary>
      /// Current ERT Tx power setting.
      /// <para>Supported on 100W and 100NL endpoint types.</para>
      /// </summary>
      public byte? RfOutputPwr
      {
         get { return PnapiProgramCommand.RfOutputPwr; }
         set { PnapiProgramCommand.RfOutputPwr = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Rf Output Pwr.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is rf output power supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsRfOutputPwrSupported
      {
         get { return IsProgramParamSupported("RfOutputPwr"); }
      }

      /// <summary>
      /// Lower tuning frequency offset. Defined in units of 50 Hz.
      /// <para>Supported on Intelis AMR endpoint types.</para>
      /// </summary>
      public int? LowerHalfBandOffset
      {
         get { return PnapiProgramCommand.LowerHalfBandOffset; }
         set { PnapiProgramCommand.LowerHalfBandOffset = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Lower Half Band Offset.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is lower half band offset supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsLowerHalfBandOffsetSupported
      {
         get { return IsProgramParamSupported("LowerHalfBandOffset"); }
      }

      /// <summary>
      /// Upper tuning frequency offset. Defined in units of 50 Hz.
      /// <para>Supported on Intelis AMR endpoint types.</para>
      /// </summary>
      public int? UpperHalfBandOffset
      {
         get { return PnapiProgramCommand.UpperHalfBandOffset; }
         set { PnapiProgramCommand.UpperHalfBandOffset = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Upper Half Band Offset.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is upper half band offset supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsUpperHalfBandOffsetSupported
      {
         get { return IsProgramParamSupported("UpperHalfBandOffset"); }
      }

      /// <summary>
      /// True if ERT is to operate in Audit Mode.
      /// <para>Supported on 100W and 100G endpoint types.</para>
      /// </summary>
      public bool AuditMode
      {
         get { return PnapiProgramCommand.AuditMode; }
         set { PnapiProgramCommand.AuditMode = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Audit Mode.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is audit mode supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsAuditModeSupported
      {
         get { return IsProgramParamSupported("AuditMode"); }
      }

      /// <summary>
      /// Values between 20-80 are valid. If programmed to 0, will use default value of 20.
      /// <para>Supported on 100W, 100G, and 100NL endpoint types.</para>
      /// </summary>
      public byte? BatteryGaugeTripPoint
      {
         get { return PnapiProgramCommand.BatteryGaugeTripPoint; }
         set { PnapiProgramCommand.BatteryGaugeTripPoint = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Battery Tripped Gauge Point.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is battery gauge trip point supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsBatteryGaugeTripPointSupported
      {
         get { return IsProgramParamSupported("BatteryGaugeTripPoint"); }
      }

      /// <summary>
      /// Controls period of time between counter update samples.
      /// <para>Supported on 100W, 100W5, 100W5 TX, 100W5AD, 100W5 Tilt, 100W5NL, 100W5NL TX, 100W5NL AD, and 100W5NL Tilt endpoint types.</para>
      /// </summary>
      public ushort? CountSampleRate
      {
         get { return PnapiProgramCommand.CntSampleRate; }
         set { PnapiProgramCommand.CntSampleRate = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Count Sample Rate.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is count sample rate supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsCountSampleRateSupported
      {
         get { return IsProgramParamSupported("CountSampleRate"); }
      }

      /// <summary>
      /// Cut wire orientation bits.
      /// <para>Supported on 100W5, 100W5 TX, 100W5AD, 100W5NL, 100W5NL TX, 100W5NL AD, and Hi-mark-100 endpoint types.</para>
      /// </summary>
      public byte? CutOrientation
      {
         get { return PnapiProgramCommand.CutOrientation; }
         set { PnapiProgramCommand.CutOrientation = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Cut Orientation.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is cut orientation supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsCutOrientationSupported
      {
         get { return IsProgramParamSupported("CutOrientation"); }
      }

      /// <summary>
      /// Threshold above the mid-threshold level which is considered a cut wire state.
      /// <para>Supported on 100W5, 100W5 TX, 100W5AD, 100W5NL, 100W5NL TX, 100W5NL AD, and Hi-mark-100 endpoint types.</para>
      /// </summary>
      public byte? CutThreshold
      {
         get { return PnapiProgramCommand.CutThreshold; }
         set { PnapiProgramCommand.CutThreshold = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Cut Threshold.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is cut threshold supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsCutThresholdSupported
      {
         get { return IsProgramParamSupported("CutThreshold"); }
      }

      /// <summary>
      /// This value is passed straight through to the command, and null leaves it unset.
      /// </summary>
      public byte? CountSampleWidth
      {
         get { return PnapiProgramCommand.CntSampleWidth; }
         set { PnapiProgramCommand.CntSampleWidth = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Count Sample Width.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is count sample width supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsCountSampleWidthSupported
      {
         get { return IsProgramParamSupported("CountSampleWidth"); }
      }

      /// <summary>
      /// Threshold above mid-threshold level which is considered a reverse flow state.
      /// <para>Supported on 100W5, 100W5 TX, 100W5AD, 100W5NL, 100W5NL TX, 100W5NL AD, and Hi-mark-100 endpoint types.</para>
      /// </summary>
      public byte? ReverseThreshold
      {
         get { return PnapiProgramCommand.ReverseThreshold; }
         set { PnapiProgramCommand.ReverseThreshold = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Reverse Threshold.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is reverse threshold supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsReverseThresholdSupported
      {
         get { return IsProgramParamSupported("ReverseThreshold"); }
      }

      /// <summary>
      /// Default ERT packet type.
      /// <para>Supported on 100W5, 100W5 TX, and 100W5NL endpoint types.</para>
      /// </summary>
      public byte? DefaultPktType
      {
         get { return PnapiProgramCommand.DefaultPktType; }
         set { PnapiProgramCommand.DefaultPktType = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Default Packet Type.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is default pkt type supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsDefaultPktTypeSupported
      {
         get { return IsProgramParamSupported("DefaultPktType"); }
      }

      /// <summary>
      /// Extended Bubble Up packet type.
      /// <para>Supported on 100W5, 100W5 TX, and 100W5NL endpoint types.</para>
      /// </summary>
      public byte? ExtBupPktType
      {
         get { return PnapiProgramCommand.ExtBupPktType; }
         set { PnapiProgramCommand.ExtBupPktType = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Extended Packet Type.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is ext bup pkt type supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsExtBupPktTypeSupported
      {
         get { return IsProgramParamSupported("ExtBupPktType"); }
      }

      /// <summary>
      /// Reverse flow detection period in seconds.
      /// <para>Supported on 100W5, 100W5 TX, 100W5AD, 100W5NL, 100W5NL TX, 100W5NL AD, and Hi-mark-100 endpoint types.</para>
      /// </summary>
      public ushort? ReversePeriod
      {
         get { return PnapiProgramCommand.ReversePeriod; }
         set { PnapiProgramCommand.ReversePeriod = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Reverse Period.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is reverse period supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsReversePeriodSupported
      {
         get { return IsProgramParamSupported("ReversePeriod"); }
      }

      /// <summary>
      /// Parameters that control the Net configuration from SCM to ERT are set using this field.
      /// <para>Supported on 100W, 100W5, 100W5 TX, 100W5NL, and Hi-mark-100 endpoint types.</para>
      /// </summary>
      public ushort? NetConfigureField
      {
         get { return PnapiProgramCommand.NetConfigureField; }
         set { PnapiProgramCommand.NetConfigureField = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Net Configure Field.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is net configure field supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsNetConfigureFieldSupported
      {
         get { return IsProgramParamSupported("NetConfigureField"); }
      }

      /// <summary>
      /// Leak timer programming value.
      /// <para>Supported on 100W5 and 100W5 TX endpoints.</para>
      /// </summary>
      public ushort? LeakPeriod
      {
         get { return PnapiProgramCommand.LeakPeriod; }
         set { PnapiProgramCommand.LeakPeriod = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Leak Period.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is leak period supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsLeakPeriodSupported
      {
         get { return IsProgramParamSupported("LeakPeriod"); }
      }

      /// <summary>
      /// Leak threshold level.
      /// <para>Supported on 100W5 and 100W5 TX endpoints.</para>
      /// </summary>
      public byte? LeakThreshold
      {
         get { return PnapiProgramCommand.LeakThreshold; }
         set { PnapiProgramCommand.LeakThreshold = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Leak Threshold.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is leak threshold supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsLeakThresholdSupported
      {
         get { return IsProgramParamSupported("LeakThreshold"); }
      }

      /// <summary>
      /// Link statt bubble up selection.
      /// <para>Supported on 100W5, 100W5 TX, 100W5NL, and Hi-mark-100 endpoint types.</para>
      /// </summary>
      public byte? LsBupConfigure
      {
         get { return PnapiProgramCommand.LsBupConfigure; }
         set { PnapiProgramCommand.LsBupConfigure = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Ls Bup Configure.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is ls bup configure supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsLsBupConfigureSupported
      {
         get { return IsProgramParamSupported("LsBupConfigure"); }
      }

      /// <summary>
      /// Link statt bubble up selection.
      /// <para>Supported on 100G and e-Pulser endpoint types.</para>
      /// </summary>
      public byte? HopConfiguration
      {
         get { return PnapiProgramCommand.HopConfiguration; }
         set { PnapiProgramCommand.HopConfiguration = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Hop Configuration.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is hop configuration supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsHopConfigurationSupported
      {
         get { return IsProgramParamSupported("HopConfiguration"); }
      }

      /// <summary>
      /// Cut timer programming value.
      /// <para>Supported on 100W5, 100W5 TX, and 100W5NL endpoint types.</para>
      /// </summary>
      public ushort? CutPeriod
      {
         get { return PnapiProgramCommand.CutPeriod; }
         set { PnapiProgramCommand.CutPeriod = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Cut Period.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is cut period supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsCutPeriodSupported
      {
         get { return IsProgramParamSupported("CutPeriod"); }
      }

      /// <summary>
      /// Relative time reference.
      /// <para>Supported on 100W, 100W5, 100G, e-Pulser, 100W5 TX, 100W5NL, 100W5NL TX, and Ekster endpoint types.</para>
      /// </summary>
      public int? RelativeTimeRef
      {
         get { return PnapiProgramCommand.RelativeTimeRef; }
         set { PnapiProgramCommand.RelativeTimeRef = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Rel Time Reference.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is rel time reference supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsRelativeTimeRefSupported
      {
         get { return IsProgramParamSupported("RelativeTimeRef"); }
      }

      /// <summary>
      /// Pulse encoder driver type.
      /// <para>Supported on e-Pulser endpoint types.</para>
      /// </summary>
      public byte? EncoderDriverType
      {
         get { return PnapiProgramCommand.EncoderDriverType; }
         set { PnapiProgramCommand.EncoderDriverType = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Encoder Driver Type.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is encoder driver type supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsEncoderDriverTypeSupported
      {
         get { return IsProgramParamSupported("EncoderDriverType"); }
      }

      /// <summary>
      /// Pulser input weight.
      /// <para>Supported on 100W, 100W5, 100NL, 100W5 TX, 100W5NL TX, e-Pulser, and Himark endpoint types.</para>
      /// </summary>
      public byte? Prescalar
      {
         get { return PnapiProgramCommand.Prescaler; }
         set { PnapiProgramCommand.Prescaler = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support the Prescalar.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is prescalar supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsPrescalarSupported
      {
         get { return IsProgramParamSupported("Prescalar"); }
      }

      /// <summary>
      /// Transmit Configuration.
      /// <para>Supported on 100W, 100T, and 100W TX endpoint types.</para>
      /// </summary>
      public TXCONFIG TransmitConfiguration
      {
         get { return PnapiProgramCommand.TransmitConfiguration; }
         set { PnapiProgramCommand.TransmitConfiguration = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Transmit Configuration.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is transmit configuration supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsTransmitConfigurationSupported
      {
         get { return IsProgramParamSupported("TransmitConfiguration"); }
      }

      /// <summary>
      /// Transmit Burst enumeration.
      /// <para>Supported on 100G, 100W5, and 100W5NL endpoint types.</para>
      /// <para>Requires that IsEngineeringExperimentMode is true.</para>
      /// </summary>
      public UInt16? TransmitBursts
      {
         get { return PnapiProgramCommand.TxBursts; }
         set { 
            // Without engineering mode the write is refused with an exception and the stored value
            // stays unchanged. Reading the value is always allowed.
            if(IsEngineeringExperimentMode)
            {
               PnapiProgramCommand.TxBursts = value; 
               OnPropertyChanged(); 
            }
            else
               throw new InvalidOperationException(string.Format(Resources.ProgramParams_Error_Param_0_must_be_enabled_to_change_1_field, "IsEngineeringExperimentMode", "TransmitBursts"));
         }
      }

      /// <summary>
      /// Does the program param support Transmit Bursts.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is transmit bursts supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsTransmitBurstsSupported
      {
         get { return IsProgramParamSupported("TransmitBursts"); }
      }

      /// <summary>
      /// Post Transmit Delay.
      /// <para>Supported on 100G, 100W5, and 100W5NL endpoint types.</para>
      /// <para>Requires that IsEngineeringExperimentMode is true.</para>
      /// </summary>
      public UInt16? PostTransmitDelay
      {
         get { return PnapiProgramCommand.PostTxDelay; }
         set { 
            // This uses the same gate as TransmitBursts: outside engineering mode the setter
            // throws and leaves PostTxDelay untouched.
            if(IsEngineeringExperimentMode)
            {
               PnapiProgramCommand.PostTxDelay = value; 
               OnPropertyChanged(); 
            }
            else
               throw new InvalidOperationException(string.Format(Resources.ProgramParams_Error_Param_0_must_be_enabled_to_change_1_field, "IsEngineeringExperimentMode", "PostTransmitDelay"));
         }
      }

      /// <summary>
      /// Does the program param support Post Transmit Delay.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is post transmit delay supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsPostTransmitDelaySupported
      {
         get { return IsProgramParamSupported("PostTransmitDelay"); }
      }

      /// <summary>
      /// Net bubble up skip.
      /// <para>Supported on 100W, 100T, and 100W TX endpoint types.</para>
      /// </summary>
      public byte? NetBupSkip
      {
         get { return PnapiProgramCommand.NetBupSkip; }
         set { PnapiProgramCommand.NetBupSkip = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Net Bup Skip.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is net bup skip supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsNetBupSkipSupported
      {
         get { return IsProgramParamSupported("NetBupSkip"); }
      }

      /// <summary>
      /// Net up bubble time multiplier.
      /// <para>Supported on 100W and 100NL endpoint types.</para>
      /// </summary>
      public byte? NetBupMultiplier
      {
         get { return PnapiProgramCommand.NetBupMultiplier; }
         set { PnapiProgramCommand.NetBupMultiplier = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Net Bup Multiplier.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is net bup multiplier supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsNetBupMultiplierSupported
      {
         get { return IsProgramParamSupported("NetBupMultiplier"); }
      }

      /// <summary>
      /// True if Right Sizing will run only once within the first scale interval.
      /// <para>Supported on 100W, 100W5, 100MR, 100W5 TX, 100G, Himark, and e-Pulser endpoint types.</para>
      /// </summary>
      public bool? RightSizingAutoScale
      {
         get { return PnapiProgramCommand.RsAutoScale; }
         set { PnapiProgramCommand.RsAutoScale = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Right Sizing Auto Scale.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is right sizing auto scale supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsRightSizingAutoScaleSupported
      {
         get { return IsProgramParamSupported("RightSizingAutoScale"); }
      }

      /// <summary>
      /// True if RS Interval will be scaled using the formula (RS Interval) * (sample rate/60)
      /// <para>Supported on 100W, 100W5, 100MR, 100W5 TX, 100G, Himark, and e-Pulser endpoint types.</para>
      /// </summary>
      public bool? RightSizingIntervalScale
      {
         get { return PnapiProgramCommand.RsIntervalScale; }
         set { PnapiProgramCommand.RsIntervalScale = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Right Sizing Interval Scale.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is right sizing interval scale supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsRightSizingIntervalScaleSupported
      {
         get { return IsProgramParamSupported("RightSizingIntervalScale"); }
      }

      /// <summary>
      /// Hourly recording interval of right-sizing in number of days. 0 disables right-sizing.
      /// <para>Supported on 100W, 100W5, 100MR, 100G, 100W5 TX, Himark, and e-Pulser endpoint types.</para>
      /// </summary>
      public byte? RightSizingRecordingInterval
      {
         get { return PnapiProgramCommand.RsRecordingInterval; }
         set { PnapiProgramCommand.RsRecordingInterval = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Right Sizing Recording Interval.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is right sizing recording interval supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsRightSizingRecordingIntervalSupported
      {
         get { return IsProgramParamSupported("RightSizingRecordingInterval"); }
      }

      /// <summary>
      /// This value is passed straight through to the command, and null leaves it unset.
      /// </summary>
      public int? DefPgmRxFreq
      {
         get { return PnapiProgramCommand.DefPgmRxFreq; }
         set { PnapiProgramCommand.DefPgmRxFreq = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Default Program Receive Frequency.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is definition program receipt frequency supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsDefPgmRxFreqSupported
      {
         get { return IsProgramParamSupported("DefPgmRxFreq"); }
      }

      /// <summary>
      /// True to reset leak wire cut indication.
      /// <para>Supported on 100W5 and 100W5 TX endpoint types.</para>
      /// </summary>
      public bool ResetLeakIndication
      {
         get { return PnapiProgramCommand.ResetLeakIndication; }
         set { PnapiProgramCommand.ResetLeakIndication = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Reset Leak Indication.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is reset leak indication supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsResetLeakIndicationSupported
      {
         get { return IsProgramParamSupported("ResetLeakIndication"); }
      }

      /// <summary>
      /// True to reset cut wire indication.
      /// <para>Supported on 100W5, 100W5 TX, 100W5NL, and Hi-mark endpoint types. On Hi-mark, resets the cut wire indication flag</para>
      /// </summary>
      public bool ResetCutIndication
      {
         get { return PnapiProgramCommand.ResetCutIndication; }
         set { PnapiProgramCommand.ResetCutIndication = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Reset Cut Indication.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is reset cut indication supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsResetCutIndicationSupported
      {
         get { return IsProgramParamSupported("ResetCutIndication"); }
      }

      /// <summary>
      /// True to reset reverse flow indication.
      /// <para>Supported on 100W5, 100W5 TX, and 100W5NL endpoint types.</para>
      /// </summary>
      public bool ResetReverseIndication
      {
         get { return PnapiProgramCommand.ResetReverseIndication; }
         set { PnapiProgramCommand.ResetReverseIndication = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Reset Reverse Indication.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is reset reverse indication supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsResetReverseIndicationSupported
      {
         get { return IsProgramParamSupported("ResetReverseIndication"); }
      }

      /// <summary>
      /// Enables Magnet detection on the endpoint.
      /// <para>Supported on 100T, Ratino, 100W TX, and 100W5 TX endpoint types.</para>
      /// </summary>
      public bool ResetMagneticTamper
      {
         get { return PnapiProgramCommand.ResetMagTamper; }
         set { PnapiProgramCommand.ResetMagTamper = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Reset Magnetic Tamper.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is reset magnetic tamper supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsResetMagneticTamperSupported
      {
         get { return IsProgramParamSupported("ResetMagneticTamper"); }
      }

      /// <summary>
      /// 1 = resets ERT tilt tamper counter
      /// <para>Supported on 100T, Ratino, 100W TX, 100W5 TX, and Hi-mark 100 endpoint types.</para>
      /// </summary>
      public bool ResetTiltTamperCnt
      {
         get { return PnapiProgramCommand.ResetTiltTamperCnt; }
         set { PnapiProgramCommand.ResetTiltTamperCnt = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Reset Tilt Tamper Counter.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is reset tilt tamper count supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsResetTiltTamperCntSupported
      {
         get { return IsProgramParamSupported("ResetTiltTamperCnt"); }
      }

      /// <summary>
      /// Enable reverse rotation tamper detection.
      /// <para>Supported on e-Pulser endpoint types.</para>
      /// </summary>
      public bool? ReverseRotationTamper
      {
         get { return PnapiProgramCommand.RevRotTamper; }
         set { PnapiProgramCommand.RevRotTamper = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Reverse Rotation Tamper.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is reverse rotation tamper supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsReverseRotationTamperSupported
      {
         get { return IsProgramParamSupported("ReverseRotationTamper"); }
      }

      /// <summary>
      /// Enable pulse initialization tamper detection.
      /// <para>Supported on e-Pulser endpoint types.</para>
      /// </summary>
      public bool? PulseInitTamper
      {
         get { return PnapiProgramCommand.PulseInitTamper; }
         set { PnapiProgramCommand.PulseInitTamper = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Pulse Init Tamper.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is pulse tamper supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsPulseInitTamperSupported
      {
         get { return IsProgramParamSupported("PulseInitTamper"); }
      }

      /// <summary>
      /// Resets the pwr out count.
      /// <para>Supported on e-Pulser endpoint types.</para>
      /// </summary>
      public bool ResetPwrOutCnt
      {
         get { return PnapiProgramCommand.ResetPwrOutCnt; }
         set { PnapiProgramCommand.ResetPwrOutCnt = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Reset Pwr Out Count.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is reset power out count supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsResetPwrOutCntSupported
      {
         get { return IsProgramParamSupported("ResetPwrOutCnt"); }
      }

      /// <summary>
      /// Resets the displacement.
      /// <para>Supported on e-Pulser endpoint types.</para>
      /// </summary>
      public bool ResetDisplacement
      {
         get { return PnapiProgramCommand.ResetDisplacement; }
         set { PnapiProgramCommand.ResetDisplacement = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Reset Displacement.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is reset displacement supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsResetDisplacementSupported
      {
         get { return IsProgramParamSupported("ResetDisplacement"); }
      }

      /// <summary>
      /// Register mode.
      /// <para>Supported on e-Pulser endpoint types.</para>
      /// </summary>
      public byte? RegMode
      {
         get { return PnapiProgramCommand.RegMode; }
         set { PnapiProgramCommand.RegMode = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Reg Mode.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is reg mode supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsRegModeSupported
      {
         get { return IsProgramParamSupported("RegMode"); }
      }

      /// <summary>
      /// Number of marks per revolution.
      /// <para>Supported on 100G endpoint types.</para>
      /// </summary>
      public byte? NumMarks
      {
         get { return PnapiProgramCommand.NumMarks; }
         set { PnapiProgramCommand.NumMarks = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Num Marks.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is number marks supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsNumMarksSupported
      {
         get { return IsProgramParamSupported("NumMarks"); }
      }

      /// <summary>
      /// Number of Alternating Intervals in the IDM period.
      /// <para>Supported on e-Pulser endpoint types.</para>
      /// </summary>
      public byte? IdmIntervals
      {
         get { return PnapiProgramCommand.IdmIntervals; }
         set { PnapiProgramCommand.IdmIntervals = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support GALRIVAN Demand Meter Interval.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is demand meter intervals supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsIdmIntervalsSupported
      {
         get { return IsProgramParamSupported("IdmIntervals"); }
      }

      /// <summary>
      /// The GALRIVAN Demand Meter (IDM) Period: High Sample Interval, Low Sample Interval, or alternating(0xC0).
      /// <para>Supported on e-Pulser endpoint types.</para>
      /// </summary>
      public byte? IdmPeriod
      {
         get { return PnapiProgramCommand.IdmPeriod; }
         set { PnapiProgramCommand.IdmPeriod = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support GALRIVAN Demand Meter Period.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is demand meter period supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsIdmPeriodSupported
      {
         get { return IsProgramParamSupported("IdmPeriod"); }
      }

      /// <summary>
      /// Which wakeup tone should the ERT be programmed to accept.
      /// <para>Supported on Ekster AMR endpoint types.</para>
      /// </summary>
      public WakeupTone? WakeupToneToProgram
      {
         get
         {
            // Null means no wake-up tone was chosen, which is different from WakeupTone.None. None
            // is returned only when a stored value fails to parse.
            if (PnapiProgramCommand.WakeupTone == null )
            {
               return null;
            }

            WakeupTone status;
            if (Enum.TryParse<WakeupTone>(Convert.ToString((PnapiProgramCommand.WakeupTone)), out status))
            {
               return status;
            }

            //return unknown
            return WakeupTone.None;
         }

         // The enum is stored as a nullable ushort, and null clears the field.
         set 
         { PnapiProgramCommand.WakeupTone = (ushort?)value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Wake-Up Tone To Program.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is wakeup tone to program supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsWakeupToneToProgramSupported
      {
         get { return IsProgramParamSupported("WakeupToneToProgram"); }
      }

      /// <summary>
      /// LS transitions programming field.
      /// <para>Supported on 100W5, 100W5 TX, and 100W5NL endpoint types.</para>
      /// </summary>
      public byte? LeakSensorEnable
      {
         get { return PnapiProgramCommand.LsEnable; }
         set { PnapiProgramCommand.LsEnable = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Leak Sensor Enable.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is leak sensor enable supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsLeakSensorEnableSupported
      {
         get { return IsProgramParamSupported("LeakSensorEnable"); }
      }

      /// <summary>
      /// Antenna control setting for the ERT.
      /// <para>Supported on 100T, Ratino, and 100W TX endpoint types.</para>
      /// </summary>
      public byte? AntennaControl
      {
         get { return PnapiProgramCommand.AntennaControl; }
         set { PnapiProgramCommand.AntennaControl = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Antenna Control.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is antenna control supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsAntennaControlSupported
      {
         get { return IsProgramParamSupported("AntennaControl"); }
      }

      /// <summary>
      /// Right sizing run days per Month.
      /// <para>Supported on Ekster AMR endpoint types.</para>
      /// </summary>
      public byte? RightSizingRunDays
      {
         get { return PnapiProgramCommand.RsRunDays; }
         set { PnapiProgramCommand.RsRunDays = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Right Sizing Run Days.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is right sizing run days supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsRightSizingRunDaysSupported
      {
         get { return IsProgramParamSupported("RightSizingRunDays"); }
      }

      /// <summary>
      /// The number of days to delay before starting right sizing.
      /// <para>Supported on Ekster AMR endpoint types.</para>
      /// </summary>
      public byte? RightSizingDelayDays
      {
         get { return PnapiProgramCommand.RsDelayDays; }
         set { PnapiProgramCommand.RsDelayDays = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Right Sizing Delay Days.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is right sizing delay days supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsRightSizingDelayDaysSupported
      {
         get { return IsProgramParamSupported("RightSizingDelayDays"); }
      }

      /// <summary>
      /// Manual Limit for right sizing in kWh.
      /// <para>Supported on Ekster AMR endpoint types.</para>
      /// </summary>
      public ushort? RightSizingManualLimit
      {
         get { return PnapiProgramCommand.RsManualLimit; }
         set { PnapiProgramCommand.RsManualLimit = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Right Sizing Manual Limit.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is right sizing manual limit supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsRightSizingManualLimitSupported
      {
         get { return IsProgramParamSupported("RightSizingManualLimit"); }
      }

      /// <summary>
      /// Endpoint device class/endpoint configuration setting.
      /// <para>Supported on 100MR endpoint types.</para>
      /// </summary>
      public int? EpDeviceClass
      {
         get { return PnapiProgramCommand.EpDeviceClass; }
         set { PnapiProgramCommand.EpDeviceClass = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Endpoint Device Class.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is endpoint device class supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsEpDeviceClassSupported
      {
         get { return IsProgramParamSupported("EpDeviceClass"); }
      }

      /// <summary>
      /// Device id (Ekster-specific).
      /// <para>Supported on 100T and Ratino endpoint types.</para>
      /// </summary>
      public uint? DeviceId
      {
         get { return PnapiProgramCommand.DeviceId; }
         set { PnapiProgramCommand.DeviceId = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Device Id.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is device identifier supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsDeviceIdSupported
      {
         get { return IsProgramParamSupported("DeviceId"); }
      }

      /// <summary>
      /// Device type (Ekster-specific).
      /// <para>Supported on 100T and Ratino endpoint types.</para>
      /// </summary>
      public UInt16? DeviceType
      {
         get { return PnapiProgramCommand.DeviceType; }
         set { PnapiProgramCommand.DeviceType = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Device Type.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is device type supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsDeviceTypeSupported
      {
         get { return IsProgramParamSupported("DeviceType"); }
      }

      /// <summary>
      /// The weight of each anti-fraud pulse in 0.01 Hg ft3.
      /// <para>Supported on 100G endpoint types.</para>
      /// </summary>
      public UInt16? ProverPulseWeight
      {
         get { return PnapiProgramCommand.PROVER_PulseWeight; }
         set { PnapiProgramCommand.PROVER_PulseWeight = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Prover Pulse Weight.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is prover pulse weight supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsProverPulseWeightSupported
      {
         get { return IsProgramParamSupported("ProverPulseWeight"); }
      }

      /// <summary>
      /// The width of each anti-fraud pulse in tenths of seconds.
      /// <para>Supported on 100G endpoint types.</para>
      /// </summary>
      public UInt16? ProverPulseWidth
      {
         get { return PnapiProgramCommand.PROVER_PulseWidth; }
         set { PnapiProgramCommand.PROVER_PulseWidth = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Prover Pulse Width.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is prover pulse width supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsProverPulseWidthSupported
      {
         get { return IsProgramParamSupported("ProverPulseWidth"); }
      }

      /// <summary>
      /// Watchdog timer for prover.
      /// <para>Supported on 100G endpoint types.</para>
      /// </summary>
      public UInt16? ProverMaximumTime
      {
         get { return PnapiProgramCommand.PROVER_MaximumTime; }
         set { PnapiProgramCommand.PROVER_MaximumTime = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Prover Maximum Time.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is prover maximum time supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsProverMaximumTimeSupported
      {
         get { return IsProgramParamSupported("ProverMaximumTime"); }
      }

      /// <summary>
      /// Station mode settings.
      /// <para>Supported on 100G endpoint types.</para>
      /// </summary>
      public UInt16? ProverStationMode
      {
         get { return PnapiProgramCommand.PROVER_StationMode; }
         set { PnapiProgramCommand.PROVER_StationMode = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Prover Station Mode.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is prover station mode supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsProverStationModeSupported
      {
         get { return IsProgramParamSupported("ProverStationMode"); }
      }

      /// <summary>
      /// The units for the three flow rate fields in the station programming command: FlowRateUnit, FlowRateCheck, and FlowRateOpen.<br />
      /// This is essentially the type of program to be performed and must be one of the values below.<br />
      /// Use PROVER_FLOW_UNITS_REV_BASED for natural gas programming. No flow constraints.<br />
      /// Use PROVER_FLOW_UNITS_PERCENT_OPEN to set flow rate based on a flow percentage.<br />
      /// Use PROVER_FLOW_UNITS_RATE_BASED to set flow rate based upon a specific rate.
      /// <para>Supported on 100G endpoint types.</para>
      /// </summary>
      public UInt16? ProverFlowRateUnit
      {
         get { return PnapiProgramCommand.PROVER_FlowRateUnit; }
         set { PnapiProgramCommand.PROVER_FlowRateUnit = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Prover Flow Rate Unit.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is prover flow rate unit supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsProverFlowRateUnitSupported
      {
         get { return IsProgramParamSupported("ProverFlowRateUnit"); }
      }

      /// <summary>
      /// Flow rate to switch from high to low.
      /// <para>Supported on 100G endpoint types.</para>
      /// </summary>
      public UInt16? ProverFlowRateCheck
      {
         get { return PnapiProgramCommand.PROVER_FlowRateCheck; }
         set { PnapiProgramCommand.PROVER_FlowRateCheck = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Prover Flow Rate Check.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is prover flow rate check supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsProverFlowRateCheckSupported
      {
         get { return IsProgramParamSupported("ProverFlowRateCheck"); }
      }

      /// <summary>
      /// Flow percent to switch from high to low.
      /// <para>Supported on 100G endpoint types.</para>
      /// </summary>
      public UInt16? ProverPercentCheck
      {
         get { return PnapiProgramCommand.PROVER_PercentCheck; }
         set { PnapiProgramCommand.PROVER_PercentCheck = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Prover Percent Check.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is prover percent check supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsProverPercentCheckSupported
      {
         get { return IsProgramParamSupported("ProverPercentCheck"); }
      }

      /// <summary>
      /// Flow rate to open valve.
      /// <para>Supported on 100G endpoint types.</para>
      /// </summary>
      public UInt16? ProverFlowRateOpen
      {
         get { return PnapiProgramCommand.PROVER_FlowRateOpen; }
         set { PnapiProgramCommand.PROVER_FlowRateOpen = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Prover Flow Rate Open.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is prover flow rate open supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsProverFlowRateOpenSupported
      {
         get { return IsProgramParamSupported("ProverFlowRateOpen"); }
      }

      /// <summary>
      /// Flow percent to open valve.
      /// <para>Supported on 100G endpoint types.</para>
      /// </summary>
      public UInt16? ProverPercentOpen
      {
         get { return PnapiProgramCommand.PROVER_PercentOpen; }
         set { PnapiProgramCommand.PROVER_PercentOpen = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Prover Percent Open.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is prover percent open supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsProverPercentOpenSupported
      {
         get { return IsProgramParamSupported("ProverPercentOpen"); }
      }

      /// <summary>
      /// Probing of Gage and Temperature.
      /// <para>Supported on 100G endpoint types.</para>
      /// </summary>
      public UInt16? ProverSetMode
      {
         get { return PnapiProgramCommand.PROVER_SetMode; }
         set { PnapiProgramCommand.PROVER_SetMode = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Prover Set Mode.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is prover set mode supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsProverSetModeSupported
      {
         get { return IsProgramParamSupported("ProverSetMode"); }
      }

      /// <summary>
      /// Right adjust the number of digits.
      /// <para>Supported on 100G endpoint types.</para>
      /// </summary>
      public UInt16? DisplayDigitsRight
      {
         get { return PnapiProgramCommand.DisplayDigitsRight; }
         set { PnapiProgramCommand.DisplayDigitsRight = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Display Digits To The Right.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is display digits right supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsDisplayDigitsRightSupported
      {
         get { return IsProgramParamSupported("DisplayDigitsRight"); }
      }

      /// <summary>
      /// Lowest assertion time for wire cut detection.
      /// <para>Supported on 100W TX endpoint types.</para>
      /// </summary>
      public UInt16? CutDebounce
      {
         get { return PnapiProgramCommand.CutDebounce; }
         set { PnapiProgramCommand.CutDebounce = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// True to enable ERT off mode.
      /// <para>Supported on 100G, 100W TX, and 100NL endpoint types.</para>
      /// </summary>
      public bool EnableOffMode
      {
         get { return PnapiProgramCommand.EnableOffMode; }
         set { PnapiProgramCommand.EnableOffMode = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// True to enable quiet mode (transmit only when triggered by the mobile unit).
      /// <para>Supported on 100G, 100W TX, and 100NL endpoint types.</para>
      /// </summary>
      public bool EnableQuietMode
      {
         get { return PnapiProgramCommand.EnableQuietMode; }
         set { PnapiProgramCommand.EnableQuietMode = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Time between each reader request in tenths of seconds.
      /// <para>Supported on 100W TX, 100G, and 100W 5G endpoint types.</para>
      /// </summary>
      public UInt16? ReadLatency
      {
         get { return PnapiProgramCommand.ReadLatency; }
         set { PnapiProgramCommand.ReadLatency = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// True to format memory, false otherwise.
      /// <para>Supported on all endpoint types.</para>
      /// </summary>
      public bool? ProgramFactoryMode
      {
         get { return PnapiProgramCommand.FactoryMode; }
         set { PnapiProgramCommand.FactoryMode = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Is NewUtilityId supported
      /// </summary>
      public bool IsNewUtilityIdSupported
      {
         get { return IsProgramParamSupported("NewUtilityId"); }
      }

      /// <summary>
      /// If supported this is a field for setting the new Utility Id of the ERT, 
      /// once this is set the ERT communication will use this id. 
      /// It will still respond to ResetUtilityId.
      /// <para>Supported on Ekster AMR endpoint types.</para>
      /// </summary>
      public UInt16? NewUtilityId
      {
         get { return PnapiProgramCommand.NewUtilityId; }
         set { PnapiProgramCommand.NewUtilityId = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support PA1 Code.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is ramp1 code supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsPA1CodeSupported
      {
         get { return IsProgramParamSupported("PA1Code"); }
      }

      /// <summary>
      /// PA1 code to program into endpoint.
      /// <para>Supported on 100NL endpoint types.</para>
      /// </summary>
      public byte? PA1Code
      {
         get { return PnapiProgramCommand.PA1Code; }
         set { PnapiProgramCommand.PA1Code = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Quick Hop PA1 Code.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is quick hop ramp1 code supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsQuickHopPA1CodeSupported
      {
         get { return IsProgramParamSupported("QuickHopPA1Code"); }
      }

      /// <summary>
      /// PA1 Code for this EP to use for quick hop frequencies.
      /// <para>Supported on 100NL endpoint types.</para>
      /// </summary>
      public byte? QuickHopPA1Code
      {
         get { return PnapiProgramCommand.QuickHopPA1Code; }
         set { PnapiProgramCommand.QuickHopPA1Code = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Quick Hop Lo Channel.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is quick hop lo channel supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsQuickHopLoChannelSupported
      {
         get { return IsProgramParamSupported("QuickHopLoChannel"); }
      }

      /// <summary>
      /// Low Hop quick hop offset (0-49)
      /// <para>Supported on 100NL endpoint types.</para>
      /// </summary>
      public byte? QuickHopLoChannel
      {
         get { return PnapiProgramCommand.QuickHopLoChannel; }
         set { PnapiProgramCommand.QuickHopLoChannel = value; OnPropertyChanged(); }
      }

      /// <summary>
      /// Does the program param support Quick Hop Hi Channel.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [is quick hop hi channel supported]; otherwise, <c>false</c>.
      /// </value>
      public bool IsQuickHopHiChannelSupported
      {
         get { return IsProgramParamSupported("QuickHopHiChannel"); }
      }

      /// <summary>
      /// Hi Hop quickhop offset (16-64)
      /// <para>Supported on 100NL endpoint types.</para>
      /// </summary>
      public byte? QuickHopHiChannel
      {
         get { return PnapiProgramCommand.QuickHopHiChannel; }
         set { PnapiProgramCommand.QuickHopHiChannel = value; OnPropertyChanged(); }
      } 
      #endregion

      #region INotifyPropertyChanged

      /// <summary>
      /// Occurs when a property value changes.
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged;

      /// <summary>
      /// Raises the <see cref="E:PropertyChanged" /> event.
      /// </summary>
      /// <param name="propertyName">Name of the property.</param>
      public void OnPropertyChanged([CallerMemberName] String propertyName = "")
      {
         // When no one has subscribed, nothing is raised. Called with no argument,
         // CallerMemberName supplies the name of the property whose setter made the call.
         if (PropertyChanged != null)
         {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
         }
      }

      #endregion

      /// <summary>
      /// Checks the EndpointType to see if a program param is supported.
      /// </summary>
      /// <param name="paramName">Name of the param.</param>
      /// <returns></returns>
      public bool IsProgramParamSupported(string paramName)
      {
         // This answer follows the current EndpointType, so it can change whenever EndpointType is
         // set.
         return IsProgramParamSupported(paramName, EndpointType);
      }

      /// <summary>
      /// Is the given endpoint type supported, given the integer value of (EndpointType)
      /// <para>An endpoint is supported if it is in the SRead table.</para>
      /// </summary>
      /// <param name="endpointType">The integer value of EndpointType</param>
      /// <returns>true if the given enumerated value is supported, false if not</returns>
      public static bool IsEndpointTypeSupported(int endpointType)
      {
         // This list is separate from the one in CreateFrom. For example, CreateFrom accepts
         // _100HUB, which is not named here, so the two must be kept in step by hand.
         return (PnapiUtils.TYPE_ANY_100W(endpointType) || PnapiUtils.TYPE_ANY_100G(endpointType) ||
              PnapiUtils.TYPE_ANY_INTELIS_GAS(endpointType) || endpointType == ((int)EndpointType.Himark) ||
              endpointType == ((int)EndpointType._100MR) || endpointType == ((int)EndpointType._100MRX) || 
              endpointType == ((int)EndpointType.Ekster) || endpointType == ((int)EndpointType.EksterAmi) ||
              endpointType == ((int)EndpointType.e_Pulser) || endpointType == ((int)EndpointType._100T) ||
              endpointType == ((int)EndpointType.Ratino) || endpointType == ((int)EndpointType._100NL)); 
      }

      /// <summary>
      /// Is the given endpoint type supported, given the integer value of (EndpointType)
      /// <para>An endpoint is supported if it is in the SRead table.</para>
      /// </summary>
      /// <param name="endpointType">The integer value of EndpointType</param>
      /// <returns>true if the given enumerated value is supported, false if not</returns>
      public static bool IsEndpointTypeSupported(EndpointType endpointType)
      {
         // The enum is converted to its integer value so both overloads use the same test.
         return IsEndpointTypeSupported((int)endpointType);
      }

      /// <summary>
      /// Check to if a program param is supported based on the endpoint type of the current parameters
      /// </summary>
      /// <param name="paramName">if this parameter is supported or not</param>
      /// <param name="EndpointType">EP Type used to determine which params are suppored</param>
      /// <returns></returns>
      public static bool IsProgramParamSupported(string paramName, EndpointType EndpointType)
      {
         // The branches are tried in order and the first matching predicate decides the whole
         // answer. A type matched by an earlier predicate never reaches a later list, even if it
         // is also named there. Names are compared as exact, case-sensitive strings, so they must
         // match the literals passed by the Is...Supported getters above.
         if (PnapiUtils.TYPE_ANY_100W((int)EndpointType))
         {
            switch (paramName)
            {
               case "AntennaControl":
               case "BubbleUpPeriod":
               case "CutOrientation":
               case "ERTConsumption":
               case "LsBupConfigure":
               case "DefaultPktType":
               case "ResetUtilityId":
               case "ApplicationField":
               case "CountSampleWidth":
               case "HopConfiguration":
               case "LeakSensorEnable":
               case "NetBupMultiplier":
               case "ReverseThreshold":
               case "AuditMode":
               case "CountRate":
               case "CutPeriod":
               case "Prescalar":
               case "UtilityId":
               case "BatteryGaugeTripPoint":
               case "TransmitConfiguration":
               case "CountHiDebounce":
               case "CountLoDebounce":
               case "CountSampleRate":
               case "RelativeTimeRef":
               case "CutThreshold":
               case "DefPgmRxFreq":
               case "PressureComp":
               case "TiltDebounce":
               case "EncoderDriverType":
               case "NetConfigureField":
               case "HiDebounceSampleRate":
               case "LoDebounceSampleRate":
               case "RightSizingAutoScale":
               case "LeakPeriod":
               case "NetBupSkip":
               case "LeakThreshold":
               case "ExtBupPktType":
               case "ReversePeriod":
               case "LockType":
               case "Rollover":
               case "LowerHalfBandOffset":
               case "ResetLeakIndication":
               case "ResetMagneticTamper":
               case "UpperHalfBandOffset":
               case "MobileHighPowerBubbleUpRate":
               case "ResetCutIndication":
               case "ResetTiltTamperCnt":
               case "ProgramFactoryMode":
               case "ResetReverseIndication":
               case "RfOutputPwr":
               case "RightSizingIntervalScale":
               case "RightSizingRecordingInterval":
                  return true;

               default:
                  return false;
            }
         }
         else if (PnapiUtils.TYPE_ANY_100G((int)EndpointType) || EndpointType == EndpointType.Himark 
                     || PnapiUtils.TYPE_ANY_INTELIS_GAS((int)EndpointType))
         {
            switch (paramName)
            {
               case "AuditMode":
               case "CountRate":
               case "UtilityId":
               case "BatteryGaugeTripPoint":
               case "TransmitConfiguration":
               case "BubbleUpPeriod":
               case "DefaultPktType":
               case "ERTConsumption":
               case "ResetUtilityId":
               case "ExtBupPktType":
               case "ProverSetMode":
               case "LockType":
               case "Rollover":
               case "LowerHalfBandOffset":
               case "ResetMagneticTamper":
               case "UpperHalfBandOffset":
               case "ProverFlowRateCheck":
               case "NetBupMultiplier":
               case "ProverPulseWidth":
               case "NetBupSkip":
               case "NetConfigureField":
               case "ProverPulseWeight":
               case "ProverMaximumTime":
               case "ProverStationMode":
               case "ProverPercentOpen":
               case "PressureComp":
               case "TiltDebounce":
               case "RelativeTimeRef":
               case "ResetTiltTamperCnt":
               case "ProgramFactoryMode":
               case "ProverFlowRateUnit":
               case "ProverPercentCheck":
               case "ProverFlowRateOpen":
               case "DisplayDigitsRight":
               case "RfOutputPwr":
                  return true;

               default:
                  return false;
            }

         }
         else if (PnapiUtils.TYPE_ANY_100T((int)EndpointType))
         {
            switch (paramName)
            {
               case "AuditMode":
               case "UtilityId":
               case "BubbleUpPeriod":
               case "DefaultPktType":
               case "ResetUtilityId":
               case "DeviceId":
               case "LockType":
               case "DeviceType":
               case "NetBupSkip":
               case "EpDeviceClass":
               case "LowerHalfBandOffset":
               case "ResetMagneticTamper":
               case "UpperHalfBandOffset":
               case "NetBupMultiplier":
               case "NetConfigureField":
               case "RelativeTimeRef":
               case "ResetTiltTamperCnt":
               case "ProgramFactoryMode":
               case "RfOutputPwr":
               case "TransmitConfiguration":
               case "TiltDebounce":
                  return true;

               default:
                  return false;
            }
         }
         else if (EndpointType == EndpointType._100MRX)
         {
            switch (paramName)
            {
               case "ResetMagneticTamper":
               case "WakeupToneToProgram":
               case "ResetTiltTamperCnt":
               case "BubbleUpPeriod":
               case "TransmitBursts":
               case "ERTConsumption":
               case "ResetUtilityId":
               case "LockType":
               case "Rollover":
               case "TiltDebounce":
               case "PressureComp":
               case "ResetErtType":
               case "PostTransmitDelay":
               case "CountRate":
               case "UtilityId":
               case "EcrLatency":
               case "CountHiDebounce":
               case "CountLoDebounce":
                  return true;

               default:
                  return false;
            }
         }
         else if (EndpointType == EndpointType._100T)
         {
            switch (paramName)
            {
               case "EcrLatency":
               case "CountHiDebounce":
               case "CountLoDebounce":
               case "ERTConsumption":
               case "BubbleUpPeriod":
               case "TransmitBursts":
               case "ResetUtilityId":
               case "ResetCutIndication":
               case "ResetTiltTamperCnt":
               case "CountRate":
               case "UtilityId":
               case "PressureComp":
               case "TiltDebounce":
               case "ResetErtType":
               case "Rollover":
               case "LockType":
               case "PostTransmitDelay":
               case "WakeupToneToProgram":
                  return true;

               default:
                  return false;
            }
         }
         else if (EndpointType == EndpointType.Ekster || EndpointType == EndpointType.EksterAmi ||
                  EndpointType == EndpointType.e_Pulser)
         {
            switch (paramName)
            {
               case "ERTConsumption":
               case "TransmitBursts":
               case "ResetUtilityId":
               case "ResetPwrOutCnt":
               case "ResetCutIndication":
               case "ResetTiltTamperCnt":
               case "NumMarks":
               case "KhFactor":
               case "Rollover":
               case "LockType":
               case "ReverseRotationTamper":
               case "PulseInitTamper":
               case "RegMode":
               case "TiltDebounce":
               case "ResetErtType":
               case "PostTransmitDelay":
               case "ResetDisplacement":
               case "WakeupToneToProgram":
               case "UtilityId":
                  return true;

               // On Ekster and EksterAmi, any name not listed above is unsupported. On e_Pulser,
               // three extra names are also allowed.
               default:
                  if (EndpointType == EndpointType.e_Pulser)
                  {
                     if ((paramName == "BubbleUpPeriod")
                        || (paramName == "IdmIntervals")
                        || (paramName == "IdmPeriod"))
                        return true;
                     else
                        return false;
                  }
                  else
                     return false;
            }
         }
         else if (EndpointType == EndpointType._100NL)
         {
            switch (paramName)
            {
               case "UtilityId":
               case "CountRate":
               case "ERTConsumption":
               case "BubbleUpPeriod":
               case "CutOrientation":
               case "PressureComp":
               case "NewUtilityId":
               case "Rollover":
               case "LockType":
               case "CountHiDebounce":
               case "QuickHopPA1Code":
               case "CountLoDebounce":
               case "CountSampleRate":
               case "EnableQuietMode":
               case "HiDebounceSampleRate":
               case "LoDebounceSampleRate":
               case "LeakPeriod":
               case "LeakThreshold":
               case "ReversePeriod":
               case "EnableOffMode":
               case "CountSampleWidth":
               case "ResetReverseIndication":
               case "ResetLeakIndication":
               case "ResetCutIndication":
               case "ReadLatency":
               case "CutDebounce":
               case "PA1Code":
               case "QuickHopLoChannel":
               case "QuickHopHiChannel":
                  return true;

               default:
                  return false;
            }
         }
         // Any type that matches no branch reports every parameter as unsupported, including
         // Unknown.
         return false;
      } // IsProgramParamSupported

      /// <summary>
      /// Creates a ProgramResult object from a EndpointInfo.
      /// </summary>
      /// <param name="endpointInfo">The endpoint information.</param>
      /// <returns>The Program Result</returns>
      /// <exception cref="ArgumentException()">When the EndpointType is unsupported.</exception>
      public static ProgramParams CreateFrom(CheckResponse endpointInfo)
      {
         // Only the endpoint id and type are copied from the check response. Every other setting
         // keeps the parameterless constructor's defaults, including TxBursts 8 and PostTxDelay 5,
         // or stays null.
         ProgramParams newProgramParams = null;

         //hub/repeater 
         if (PnapiUtils.TYPE_ANY_100W((int)endpointInfo.EndpointType) ||
               PnapiUtils.TYPE_ANY_100G((int)endpointInfo.EndpointType) ||
               (PnapiUtils.TYPE_ANY_INTELIS_GAS((int)endpointInfo.EndpointType)) ||
               endpointInfo.EndpointType == EndpointType.Himark ||
               endpointInfo.EndpointType == EndpointType._100HUB ||
               endpointInfo.EndpointType == EndpointType.e_Pulser ||
               endpointInfo.EndpointType == EndpointType._100T ||
               endpointInfo.EndpointType == EndpointType.Ratino ||
               endpointInfo.EndpointType == EndpointType.Ekster ||
               endpointInfo.EndpointType == EndpointType.EksterAmi ||
               endpointInfo.EndpointType == EndpointType._100MR ||
               endpointInfo.EndpointType == EndpointType._100MRX ||
                  //required for endpoint configuration toolbox.
               endpointInfo.EndpointType == EndpointType._100NL)
         {
            newProgramParams = new ProgramParams();
         }
         else
         {
            // Any type not listed above is rejected here, before any ProgramParams is returned.
            throw new ArgumentException(Resources.ProgramParams_Error_Unsupported_EndpointType, "EndpointType");
         }

         newProgramParams.EndpointId = endpointInfo.EndpointId;
         // Setting the type goes through the property setter, so all Is...Supported notifications
         // fire. No one can be subscribed yet at this point.
         newProgramParams.EndpointType = endpointInfo.EndpointType;

         return newProgramParams;

      }

      /// <summary>
      /// Determines whether [is pulser endpoint100 w] [the specified encoder driver type].
      /// </summary>
      /// <param name="encoderDriverType">Type of the encoder driver.</param>
      /// <returns>
      ///   <c>true</c> if [is pulser endpoint100 w] [the specified encoder driver type]; otherwise, <c>false</c>.
      /// </returns>
      public static bool IsPulserEndpoint100W(byte? encoderDriverType)
      {
         // Lifted nullable comparisons give false when the argument is null, so a null driver type
         // is never treated as a pulser. Both bounds are inclusive, so 16, 17, 18, 19 and 20
         // return true.
         return (encoderDriverType >= 16 &&
              encoderDriverType <= 20);
      }

      /// <summary>
      /// Calculates the relative time reference.
      /// </summary>
      /// <returns>UTC time in seconds divided by 2</returns>
      public static int GetRelativeTimeReference()
      {
         // The value counts from UTC midnight rather than local midnight, so a daylight-saving
         // change on the device never moves it. It resets to 0 at each UTC midnight.
         DateTime now = DateTime.UtcNow;  //We use UTC here not local since all timezones are the same, and local time DST periodically changes the relative time.
         // Seconds since UTC midnight are halved with integer division, so the result runs from 0
         // to 43199 and an odd second rounds down. For example, 13:45:30 gives (13*60+45)*60+30 =
         // 49530 seconds, and 49530/2 = 24765.
         return (((now.Hour * 60) + now.Minute) * 60 + now.Second) / 2;
      }
   }
}
