/*
 * Lookup tables are loaded from an IRepository on first use and kept in memory: endpoint and wand
 * translations, instruction location, skip, survey, trouble, meter type, read type and read item
 * codes, plus feature flags. Each property fetches its whole table with GetAll the first time it
 * is read and returns that same list on later reads, so rows written to the repository afterwards
 * are not seen by this instance. The lookup methods search these cached lists with first-match
 * rules. Endpoints fall back to a per-type default, and the translate methods return an empty
 * string when nothing matches.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galrivan.Mobile.Common.Repository
{
    public class CodesCache
    {
        private readonly IRepository m_Repository;
        private AutoCommSessionParameters m_AutoCommParameters;
        /// <summary>
        /// A null list field means its table has not been loaded yet. If GetAll itself returns
        /// null, the field stays null and the next read queries the repository again.
        /// </summary>
        private List<EndpointTranslation> m_EndpointTranslations;
        private List<InstructionLocationCode> m_InstructionLocationCodes;
        private List<SkipCode> m_SkipCodes;
        private List<SurveyCode> m_SurveyCodes;
        private List<MeterSurveyInfo> m_MeterSurveyInfo;
        private List<SurveyResponseCode> m_SurveyResponseCodes;
        private List<TroubleCode> m_TroubleCodes;
        private List<WandTranslation> m_WandTranslationCodes;
        private List<MeterTypeCode> m_MeterTypeCode;
        private List<ReadTypeCode> m_ReadTypeCodes;
        private List<ReadItemList> m_ReadItemList;
        private List<ReadItem> m_ReadItems;
        private List<FeatureFlag> m_FeatureFlags;

        public CodesCache(IRepository repository)
        {
            this.m_Repository = repository ?? throw new ArgumentNullException("repository");
        }

        /// <summary>
        /// Only the first row of the table is used. When the table is empty the field stays null,
        /// so null is returned and every later read queries the repository again until a row
        /// exists.
        /// </summary>
        public AutoCommSessionParameters AutoCommParameters
        {
            get
            {
                if (this.m_AutoCommParameters == null)
                {
                    var results = m_Repository.GetAll<AutoCommSessionParameters>();
                    if (results != null && results.Count > 0)
                    {
                        this.m_AutoCommParameters = results.FirstOrDefault();
                    }
                }
                return this.m_AutoCommParameters;
            }
        }

        public List<EndpointTranslation> EndpointTranslations
        {
            get
            {
                if (this.m_EndpointTranslations == null)
                {
                    this.m_EndpointTranslations = this.m_Repository.GetAll<EndpointTranslation>();
                }
                return this.m_EndpointTranslations;
            }
        }

        public List<InstructionLocationCode> InstructionLocationCodes
        {  
            get
            {
                if (this.m_InstructionLocationCodes == null)
                {
                    this.m_InstructionLocationCodes = this.m_Repository.GetAll<InstructionLocationCode>();
                }
                return this.m_InstructionLocationCodes;
            }
        }
        public List<SkipCode> SkipCodes
        {
            get
            {
                if (this.m_SkipCodes == null)
                {
                    this.m_SkipCodes = this.m_Repository.GetAll<SkipCode>();
                }
                return this.m_SkipCodes;
            }
        }

        public List<SurveyCode> SurveyCodes
        {
            get
            {
                if (this.m_SurveyCodes == null)
                {
                    this.m_SurveyCodes = this.m_Repository.GetAll<SurveyCode>();
                }
                return this.m_SurveyCodes;
            }
        }

        public List<MeterSurveyInfo> MeterSurveyInfo
        {
            get
            {
                if (this.m_MeterSurveyInfo == null)
                {
                    this.m_MeterSurveyInfo = this.m_Repository.GetAll<MeterSurveyInfo>();
                }
                return this.m_MeterSurveyInfo;
            }
        }

        public List<SurveyResponseCode> SurveyResponseCodes
        {
            get
            {
                if (this.m_SurveyResponseCodes == null)
                {
                    this.m_SurveyResponseCodes = this.m_Repository.GetAll<SurveyResponseCode>();
                }
                return this.m_SurveyResponseCodes;
            }
        }

        public List<TroubleCode> TroubleCodes
        {
            get
            {
                if (this.m_TroubleCodes == null)
                {
                    this.m_TroubleCodes = this.m_Repository.GetAll<TroubleCode>();
                }
                return this.m_TroubleCodes;
            }
        }

        public List<WandTranslation> WandTranslationCodes
        {
            get
            {
                if (this.m_WandTranslationCodes == null)
                {
                    this.m_WandTranslationCodes = this.m_Repository.GetAll<WandTranslation>();
                }
                return this.m_WandTranslationCodes;
            }
        }

        public List<MeterTypeCode> MeterTypeCodes
        {
            get
            {
                if (this.m_MeterTypeCode == null)
                {
                    this.m_MeterTypeCode = this.m_Repository.GetAll<MeterTypeCode>();
                }
                return this.m_MeterTypeCode;
            }
        }
        
        public List<ReadTypeCode> ReadTypeCodes
        {
            get
            {
                if (this.m_ReadTypeCodes == null)
                {
                    this.m_ReadTypeCodes = this.m_Repository.GetAll<ReadTypeCode>();
                }
                return this.m_ReadTypeCodes;
            }
        }

        public List<ReadItemList> ReadItemLists
        {
            get
            {
                if (this.m_ReadItemList == null)
                {
                    this.m_ReadItemList = this.m_Repository.GetAll<ReadItemList>();
                }
                return this.m_ReadItemList;
            }
        }

        public List<ReadItem> ReadItems
        {
            get
            {
                if (this.m_ReadItems == null)
                {
                    this.m_ReadItems = this.m_Repository.GetAll<ReadItem>();
                }
                return this.m_ReadItems;
            }
        }

        /// <summary>
        /// Kept private, so callers test flags through IsFeatureFlagEnabled. It loads through the
        /// repository's GetAllFeatureFlags call instead of the generic GetAll.
        /// </summary>
        private List<FeatureFlag> FeatureFlags
        {
            get
            {
                if (this.m_FeatureFlags == null)
                {
                    this.m_FeatureFlags = this.m_Repository.GetAllFeatureFlags();
                }
                return this.m_FeatureFlags;
            }
        }

        /// <summary>
        /// First looks for an entry that matches both the endpoint type and the read type; failing
        /// that, it takes the first entry of that endpoint type in list order. For example, with
        /// entries (A, "X") and (A, "Y"), asking for (A, "Y") returns the second entry, while (A,
        /// "Z") falls back to (A, "X"). Null comes back when no entry has type A.
        /// </summary>
        public EndpointTranslation GetEndpointTranslation(EndpointType eType, string rType)
        {
            EndpointTranslation endpointTranslationOut = null;

            // A table that failed to load leaves the list null, and the foreach below would throw
            // on it, so null is returned instead.
            if(EndpointTranslations == null)
            {
                return endpointTranslationOut;
            }

            foreach (EndpointTranslation endpointTranslationIn in EndpointTranslations)
            {
                if ( endpointTranslationIn.TypeOfEndpoint == eType  && endpointTranslationIn.ReadType == rType)
                {
                    endpointTranslationOut = endpointTranslationIn;
                    break;
                }
            }

            // The second pass runs only when no exact read-type match was found, so a default
            // never replaces a specific entry.
            if (endpointTranslationOut == null)
            {
                // Time to look for the default for the endpoint type:
                foreach (EndpointTranslation endpointTranslationIn in EndpointTranslations)
                {
                    if ( endpointTranslationIn.TypeOfEndpoint == eType)
                    {
                        endpointTranslationOut = endpointTranslationIn;
                        break;
                    }
                }
            }
            return endpointTranslationOut;
        }


        /// <summary>
        /// The code comparison is ordinal and ignores case, so "ab" matches a stored "AB"; the code
        /// type must also match. An unmatched pair yields string.Empty instead of null.
        /// </summary>
        public string TranslateInstructionLocationCode(string code, InstructionLocationCodeType codeType)
        {
             string translation = string.Empty;
            InstructionLocationCode locationCode = InstructionLocationCodes.FirstOrDefault(item => string.Equals(item.Code, code, StringComparison.OrdinalIgnoreCase) && item.InstructionLocationCodeType == codeType);

            if (locationCode != null)
            {
                translation = locationCode.Translation;
            }

            return translation;
        }

        /// <summary>
        /// Unlike TranslateInstructionLocationCode, the code here must match exactly, case
        /// included, so "ab" does not find a stored "AB". Null is returned when nothing matches.
        /// </summary>
        public InstructionLocationCode GetInstructionLocation(string code, InstructionLocationCodeType codeType)
        {
            return InstructionLocationCodes.FirstOrDefault(item => (item.Code == code && item.InstructionLocationCodeType == codeType));
        }

        /// <summary>
        /// Returns the first wand translation whose read type equals ReadCode with a case-sensitive
        /// comparison, or null.
        /// </summary>
        public WandTranslation GetWandTranslation(string ReadCode)
        {
            return WandTranslationCodes.FirstOrDefault(item => item.ReadType == ReadCode);
        }

        /// <summary>
        /// Case-sensitive match on the code; null when the code is absent.
        /// </summary>
        public SkipCode GetSkipCode(string code)
        {
            return SkipCodes.FirstOrDefault(item => (item.Code == code));
        }

        /// <summary>
        /// Uses the same case-sensitive match as GetSkipCode but returns the translation text, or
        /// string.Empty when the code is unknown.
        /// </summary>
        public string TranslateSkipCode(string code)
        {
            string translation = string.Empty;
            SkipCode skipCode = SkipCodes.FirstOrDefault(item => item.Code == code);

            if (skipCode != null)
            {
                translation = skipCode.Translation;
            }

            return translation;
        }

        /// <summary>
        /// Returns the first survey code of the given survey type, or null.
        /// </summary>
        public SurveyCode GetSurveyCode(SurveyType code)
        {
            return SurveyCodes.FirstOrDefault(item => (item.SurveyType == code));
        }

        /// <summary>
        /// A flag counts as enabled when any loaded row has an Id equal to the enum's integer
        /// value; only the presence of the row is checked. For example, a flag whose enum value is
        /// 3 is enabled only if a row with Id 3 exists.
        /// </summary>
        public bool IsFeatureFlagEnabled(FeatureFlags featureFlag)
        {
            return FeatureFlags.Any(x => x.Id == (int)featureFlag);
        }
    }
}
