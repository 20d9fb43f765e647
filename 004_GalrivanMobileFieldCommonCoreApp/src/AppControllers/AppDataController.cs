using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.AppControllers
{
    /// <summary>
    /// Class AppDataController.
    /// </summary>
    public class AppDataController
    {
        /// <summary>
        /// Private static lock to use to control singleton initialization.
        /// </summary>
        private static object m_ClassLock = new object();

        /// <summary>
        /// Private internal singleton instance.
        /// </summary>
        private static volatile AppDataController m_Instance = null;

        /// <summary>
        /// Holds the user name read from IAppSettings; it is set by Initialize and so is re-read on
        /// every RefreshData.
        /// </summary>
        private string m_CurrentUserName = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="AppDataController" /> class from being created.
        /// </summary>
        private AppDataController()
        {
            // Initialize resolves IRepository and IAppSettings from SimpleIoc, so both must be
            // registered before Instance is first touched, or construction fails.
            this.Initialize();
        }

        /// <summary>
        /// The Repository.
        /// </summary>
        private IRepository m_Repository;
        /// <summary>
        /// The Auto Comm Parameters.
        /// </summary>
        private AutoCommSessionParameters m_AutoCommParameters;

        /// <summary>
        /// The Data Collector Information.
        /// </summary>
        private DataCollector m_DataCollectorInfo;

        /// <summary>
        /// The End Point Translations.
        /// </summary>
        private List<EndpointTranslation> m_EndpointTranslations;
        /// <summary>
        /// The Instruction Location Codes.
        /// </summary>
        private List<InstructionLocationCode> m_InstructionLocationCodes;
        /// <summary>
        /// The List of Skip Codes.
        /// </summary>
        private List<SkipCode> m_SkipCodes;
        /// <summary>
        /// The List of Survey Codes.
        /// </summary>
        private List<SurveyCode> m_SurveyCodes;
        /// <summary>
        /// The List of Survey Response Codes.
        /// </summary>
        private List<SurveyResponseCode> m_SurveyResponseCodes;

        /// <summary>
        /// The Trouble Codes.
        /// </summary>
        private List<TroubleCode> m_TroubleCodes;

        /// <summary>
        /// The List of Wand Translations.
        /// </summary>
        private List<WandTranslation> m_WandTranslationCodes;

        /// <summary>
        /// The List of Meter Type Codes.
        /// </summary>
        private List<MeterTypeCode> m_MeterTypeCode;

        /// <summary>
        /// Gets a list of ReadItemLists.
        /// </summary>
        private List<ReadItemList> m_ReadItemList;

        /// <summary>
        /// Gets a list of ReadItems.
        /// </summary>
        private List<ReadItem> m_ReadItems;

        /// <summary>
        /// Gets a list of Handheld Parameters.
        /// </summary>
        private List<HandheldParameters> m_DataCollectorParameters;

        /// <summary>
        /// Loaded lazily like the other lists and cleared by RefreshData; it is read only through
        /// IsFeatureFlagEnabled.
        /// </summary>
        private List<FeatureFlag> m_FeatureFlags;

        /// <summary>
        /// Initialize.
        /// </summary>
        private void Initialize()
        {
            // This is re-run by RefreshData, so a repository re-registered in SimpleIoc after a
            // sync is picked up there.
            this.m_Repository = SimpleIoc.Default.GetInstance<IRepository>();

            // Get saved UserName otherwise on app reload everything has been wiped because it thinks the UserName has changed when it started to log in
            IAppSettings appSettings = SimpleIoc.Default.GetInstance<IAppSettings>();
            // The value comes from IAppSettings at construction and on every refresh, not from any
            // login step in this class.
            m_CurrentUserName = appSettings.UserName;
        }

        /// <summary>
        /// Singleton pattern access implementation.
        /// </summary>
        /// <value>The instance.</value>
        public static AppDataController Instance
        {
            get
            {
                // Double-checked locking: this first test skips the lock once the instance exists,
                // and the volatile field makes a fully built instance visible to other threads.
                if (m_Instance == null)
                {
                    // Only one thread can build the instance; a second thread waiting here sees
                    // the non-null field on the inner test and does not build another.
                    lock (m_ClassLock)
                    {
                        // We are back in the exclusive zone. Confirm we're still out-of-sync with the singleton pattern...
                        if (m_Instance == null)
                        {
                            m_Instance = new AppDataController();
                        }
                    }
                }
                // Every caller shares this one instance, so the cached lists below are shared
                // across the app and are not locked.
                return m_Instance;
            }
        }

        /// <summary>
        /// Gets the Auto Communication Parameters.
        /// </summary>
        public AutoCommSessionParameters AutoCommParameters
        {
            get
            {
                // If the repository returns no rows, the field stays null and the repository is
                // queried again on every get, and callers receive null.
                if (m_AutoCommParameters == null)
                {
                    InitializeAutoCommParameters();
                }
                return m_AutoCommParameters;
            }
        }

        /// <summary>
        /// Gets the Data Collector Information.
        /// </summary>
        public DataCollector DataCollectorInfo
        {
            get
            {
                if (m_DataCollectorInfo == null)
                {
                    // A null result from the repository is not cached, so every get queries again
                    // until a value is returned.
                    m_DataCollectorInfo = this.m_Repository.GetDataCollectorInfo();
                }
                return m_DataCollectorInfo;
            }
        }

        /// <summary>
        /// Gets the End Point Translations List.
        /// </summary>
        public List<EndpointTranslation> EndpointTranslations
        {
            get
            {
                if (m_EndpointTranslations == null)
                {
                    // Each of these lists is fetched once and kept until RefreshData clears it; an
                    // empty list is cached, while a null result is fetched again on the next get.
                    m_EndpointTranslations = this.m_Repository.GetEndpointTranslations();
                }
                return m_EndpointTranslations;
            }
        }

        /// <summary>
        /// Gets the List of Instruction Codes.
        /// </summary>
        public List<InstructionLocationCode> InstructionLocationCodes
        {
            get
            {
                if (m_InstructionLocationCodes == null)
                {
                    m_InstructionLocationCodes = this.m_Repository.GetInstructionLocationCodes();
                }
                return m_InstructionLocationCodes;
            }
        }

        /// <summary>
        /// Gets the List of Skip Codes.
        /// </summary>
        public List<SkipCode> SkipCodes
        {
            get
            {
                if (m_SkipCodes == null)
                {
                    m_SkipCodes = this.m_Repository.GetSkipCodes();
                }
                return m_SkipCodes;
            }
        }

        /// <summary>
        /// Gets the List of Survey Codes.
        /// </summary>
        public List<SurveyCode> SurveyCodes
        {
            get
            {
                if (m_SurveyCodes == null)
                {
                    m_SurveyCodes = m_Repository.AllSurveyCodes;
                }
                return m_SurveyCodes;
            }
        }

        /// <summary>
        /// Gets the List of Survey Codes.
        /// </summary>
        public List<SurveyResponseCode> SurveyResponseCodes
        {
            get
            {
                if (m_SurveyResponseCodes == null)
                {
                    m_SurveyResponseCodes = m_Repository.AllSurveyResponseCodes;
                }
                return m_SurveyResponseCodes;
            }
        }
        /// <summary>
        /// Gets the List of Trouble Codes.
        /// </summary>
        public List<TroubleCode> TroubleCodes
        {
            get
            {
                if (m_TroubleCodes == null)
                {
                    m_TroubleCodes = this.m_Repository.GetTroubleCodes();
                }
                return m_TroubleCodes;
            }
        }

        /// <summary>
        /// Gets the List of Wand Translations.
        /// </summary>
        public List<WandTranslation> WandTranslationCodes
        {
            get
            {
                if (m_WandTranslationCodes == null)
                {
                    m_WandTranslationCodes = this.m_Repository.GetWandTranslations();
                }
                return m_WandTranslationCodes;
            }
        }

        /// <summary>
        /// Gets the Performance Timing Toasts setting.
        /// </summary>
        public bool PerformanceTimingToasts
        {
            get
            {
                // Always false; nothing in this class ever sets it.
                return false;
            }
        }

        /// <summary>
        /// Gets List of MeterTypeCode.
        /// </summary>
        /// <value>List of MeterTypeCode values.</value>
        public List<MeterTypeCode> MeterTypeCode
        {
            get
            {
                if (m_MeterTypeCode == null)
                {
                    m_MeterTypeCode = this.m_Repository.GetMeterTypeCodes();
                }
                return m_MeterTypeCode;
            }
        }

        /// <summary>
        /// Gets the list of read item lists.
        /// </summary>
        public List<ReadItemList> ReadItemLists
        {
            get
            {
                if (m_ReadItemList == null)
                {
                    m_ReadItemList = this.m_Repository.GetReadItemList();
                }
                return m_ReadItemList;
            }
        }

        /// <summary>
        /// Gets the Read Items.
        /// </summary>
        public List<ReadItem> ReadItems
        {
            get
            {
                if (m_ReadItems == null)
                {
                    m_ReadItems = this.m_Repository.GetReadItems();
                }
                return m_ReadItems;
            }
        }

        /// <summary>
        /// Reload cached data from the database after the sync process has completed.
        /// </summary>
        public void RefreshData()
        {
            // Initialize runs first so the nulled caches below reload through the current
            // repository on their next access.
            this.Initialize();
            this.m_AutoCommParameters = null;
            this.m_EndpointTranslations = null;
            this.m_InstructionLocationCodes = null;
            this.m_SkipCodes = null;
            this.m_SurveyCodes = null;
            this.m_SurveyResponseCodes = null;
            this.m_TroubleCodes = null;
            // This field is cleared twice in this list; once is enough for the lazy getter to
            // reload it.
            m_DataCollectorParameters = null;
            m_DataCollectorInfo = null;
            m_DataCollectorParameters = null;
            m_FeatureFlags = null;
            this.m_WandTranslationCodes = null;
            this.m_ReadItems = null;
            this.m_ReadItemList = null;
            this.m_MeterTypeCode = null;

            // The role and profile managers are re-initialised before the event goes out, so
            // subscribers to NewDataReceivedEvent see the fresh data.
            DataCollectorRoleManager.Default.Initialize();
            DataCollectorProfileManager.Default.Initialize();

            // This is sent after every cache is cleared; handlers that read these properties will
            // trigger fresh loads.
            Messenger.Default.Send(new NewDataReceivedEvent());
        }

        /// <summary>
        /// Given an endpoint type, return the coresponding endpoint translation object.
        /// </summary>
        /// <param name="eType">The endpoint type.</param>
        /// <param name="rType">The read type.</param>
        /// <returns>Given an endpoint type, return the coresponding end point translation object.</returns>
        public EndpointTranslation GetEndpointTranslation(EndpointType eType, string rType)
        {
            EndpointTranslation endpointTranslation = null;
            // The getter returns whatever the repository gave, so this guards against a null list
            // before the loops.
            if (this.EndpointTranslations == null)
            {
                return endpointTranslation;
            }

            // The first pass needs both the endpoint type and the read type to match, and list
            // order decides ties.
            foreach (EndpointTranslation et in this.EndpointTranslations)
            {
                if (et.TypeOfEndpoint == eType && et.ReadType == rType)
                {
                    endpointTranslation = et;
                    break;
                }
            }

            // Fallback: the first translation for the endpoint type, whatever its read type. Null
            // is returned only when no entry has this type.
            if (endpointTranslation == null)
            {
                foreach (EndpointTranslation et in this.EndpointTranslations)
                {
                    if (et.TypeOfEndpoint == eType)
                    {
                        endpointTranslation = et;
                        break;
                    }
                }
            }

            return endpointTranslation;
        }

        /// <summary>
        /// Given an instruction location code, get the translation for it.  If no translation exists,
        /// an empty string is returned.
        /// </summary>
        /// <param name="code">The instruction location code.</param>
        /// <param name="codeType">The <see cref="InstructionLocationCodeType"/> associated with the instruction location code.</param>
        /// <returns>Return the instruction location code translation.</returns>
        public string TranslateInstructionLocationCode(string code, InstructionLocationCodeType codeType)
        {
            string translation = string.Empty;
            // The code comparison ignores case, unlike the skip and wand lookups, which use exact
            // ==.
            InstructionLocationCode translationCode = this.InstructionLocationCodes.FirstOrDefault(
                (item) => string.Equals(item.Code, code, System.StringComparison.OrdinalIgnoreCase)
                          && item.InstructionLocationCodeType == codeType);

            if (translationCode != null)
            {
                translation = translationCode.Translation;
            }
            return translation;
        }

        /// <summary>
        /// Gets the wand translation for the specified wand read type.
        /// </summary>
        /// <param name="ReadCode">The read code.</param>
        /// <returns>WandTranslation.</returns>
        public WandTranslation GetWandTranslation(string ReadCode)
        {
            // Read types are compared with ==, so case matters; returns null when nothing matches.
            return WandTranslationCodes.FirstOrDefault((item) => item.ReadType == ReadCode);
        }

        /// <summary>
        /// Given an skip code, get the translation for it. If no translation exists, an empty string is returned.
        /// </summary>
        /// <param name="code">The skip code.</param>
        /// <returns>SkipCode.</returns>
        public SkipCode GetSkipCode(string code)
        {
            return SkipCodes.FirstOrDefault((item) => item.Code == code);
        }

        /// <summary>
        /// Given an skip code, get the translation for it. If no translation exists, an empty string is returned.
        /// </summary>
        /// <param name="code">The skip code.</param>
        /// <returns>Return the skip code translation.</returns>
        public string TranslateSkipCode(string code)
        {
            string translation = string.Empty;
            // Matching is exact and case sensitive; a null code matches only an entry whose Code
            // is null.
            SkipCode skipCode = SkipCodes.FirstOrDefault((item) => item.Code == code);


            if (skipCode != null)
            {
                translation = skipCode.Translation;
            }
            return translation;
        }

        /// <summary>
        /// Gets the surve code translation for the specified survey type.
        /// </summary>
        /// <param name="code">The survey code.</param>
        /// <returns>SurveyCode.</returns>
        public SurveyCode GetSurveyCode(Galrivan.Mobile.Common.Enumerations.SurveyType code)
        {
            return SurveyCodes.FirstOrDefault((item) => item.SurveyType == code);
        }

        /// <summary>
        /// Gets the handheld paramter value for the specified parameter and parameter type value.
        /// </summary>
        /// <typeparam name="T">The parameter Type.</typeparam>
        /// <param name="parameterName">The parameter name.</param>
        /// <param name="defaultValue">The default value to return if the parameter is not found.</param>
        /// <returns>T.</returns>
        public T GetHandheldParameterValue<T>(Galrivan.Mobile.Common.Enumerations.DataCollectorParameterNames parameterName, T defaultValue = default(T))
        {
            // DataCollectorParameters is null when the repository had no rows, so the ?. returns
            // defaultValue instead of throwing.
            HandheldParameters parameter = DataCollectorParameters?.FirstOrDefault(r => r.ParameterName == parameterName);
            if (parameter != null)
            {
                // A parameter that is present but fails to convert to a value type falls back to
                // defaultValue.
                try
                {
                    return ConvertHHCParamToValue<T>(parameter);
                }
                catch (NullReferenceException)
                {
                    return defaultValue;
                }
            }
            return defaultValue;
        }
        /// <summary>
        /// A flag counts as enabled when any cached flag has a matching Id; the enum value is cast
        /// to int for the comparison.
        /// </summary>
        public bool IsFeatureFlagEnabled(Galrivan.Mobile.Common.Enumerations.FeatureFlags featureFlag)
        {
            // A null result from GetAllFeatureFlags would make Any throw; an empty list reports
            // every flag as disabled.
            return this.FeatureFlags.Any(x => x.Id == (int)featureFlag);
        }

        /// <summary>
        /// Initializes the auto comm parameters.
        /// </summary>
        private void InitializeAutoCommParameters()
        {
            List<AutoCommSessionParameters> results = m_Repository.GetAutoCommSessionParameters();
            if (results != null && results.Count > 0)
            {
                // Only the first session parameter row is used; any others are ignored.
                m_AutoCommParameters = results.FirstOrDefault();
            }
        }


        #region Handheld Parameters

        private List<HandheldParameters> DataCollectorParameters
        {
            get
            {
                if (m_DataCollectorParameters == null)
                {
                    InitializeDataCollectorParameters();
                }

                return m_DataCollectorParameters;
            }
        }

        /// <summary>
        /// Initializes the data controller with handheld parameters if they exist.
        /// </summary>
        private void InitializeDataCollectorParameters()
        {
            List<HandheldParameters> dcParameters = m_Repository.GetHandheldParameters();
            // An empty result is stored as null rather than as an empty list, so every later
            // access goes back to the repository.
            if (dcParameters != null && dcParameters.Count > 0)
            {
                m_DataCollectorParameters = dcParameters;
            }
            else
            {
                m_DataCollectorParameters = null;
            }
        }

        /// <summary>
        /// Converts a handheld parameter from a list to its specific type.
        /// </summary>
        /// <typeparam name="T">The desired type.</typeparam>
        /// <param name="hhcParam">A handheld parameter to convert.</param>
        /// <returns>A handheld parameter value of type T.</returns>
        private T ConvertHHCParamToValue<T>(HandheldParameters hhcParam)
        {
            object parameterValue = null;
            try
            {
                // A ParameterType not listed here leaves parameterValue null.
                switch (hhcParam.ParameterType)
                {
                    case Galrivan.Mobile.Common.Enumerations.DataCollectorParameterType.Boolean:
                        parameterValue = Convert.ToBoolean(hhcParam.ParameterValue);
                        break;
                    case Galrivan.Mobile.Common.Enumerations.DataCollectorParameterType.Float:
                        // Decimal parameters come back as double, so T must be double; asking for
                        // decimal makes the cast below throw.
                        parameterValue = Convert.ToDouble(hhcParam.ParameterValue, CultureInfo.InvariantCulture);
                        break;
                    case Galrivan.Mobile.Common.Enumerations.DataCollectorParameterType.Integer:
                        parameterValue = Convert.ToInt32(hhcParam.ParameterValue);
                        break;
                    case Galrivan.Mobile.Common.Enumerations.DataCollectorParameterType.String:
                        parameterValue = hhcParam.ParameterValue;
                        break;
                }
            }
            catch
            {
                // Conversion errors are swallowed here, and the value becomes null.
                parameterValue = null;
            }

            // The boxed value is unboxed to T. If parameterValue is null and T is a value type
            // such as bool or int, this throws NullReferenceException; it also throws
            // InvalidCastException when the types differ, for example int read as long.
            return (T)parameterValue;
        }
        #endregion

        #region Feature Flags
        private List<FeatureFlag> FeatureFlags
        {
            get
            {
                if (m_FeatureFlags == null)
                {
                    // A failed lookup that returns null is not cached and is retried on each
                    // access.
                    m_FeatureFlags = m_Repository.GetAllFeatureFlags();
                }

                return m_FeatureFlags;
            }
        }
        #endregion
    }
}
