/*
 * Data collector settings are loaded lazily from an IRepository and cached for the life of the
 * instance: profiles, roles, the single identity row and a table of named parameters.
 * GetHandheldParameterValue finds a parameter row by name and passes it to ConvertHHCParamToValue,
 * which parses the stored string by the row's declared type and boxes the result. A parse failure
 * becomes null inside the converter. For value types, unboxing that null throws, and the caller
 * turns the exception into the supplied default.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Galrivan.Mobile.Common.Repository
{
    public class DataCollectorCache
    {
        private IRepository m_Repository;
        private List<DataCollectorProfile> _dataCollectorProfiles;
        private List<DataCollectorRole> _dataCollectorRole;
        private DataCollector m_DataCollectorInfo;
        private List<HandheldParameters> m_DataCollectorParameters;

        public DataCollectorCache(IRepository repository)
        {
            this.m_Repository = repository ?? throw new ArgumentNullException("repository");
        }

        public List<DataCollectorProfile> GetDataCollectorProfiles
        {
            get
            {
                if (this._dataCollectorProfiles == null)
                {
                    this._dataCollectorProfiles = this.m_Repository.GetAll<DataCollectorProfile>();
                }
                return this._dataCollectorProfiles;
            }
        }

        public List<DataCollectorRole> GetDataCollectorRoles
        {
            get
            {
                if (this._dataCollectorRole == null)
                {
                    this._dataCollectorRole = this.m_Repository.GetAll<DataCollectorRole>();
                }
                return this._dataCollectorRole;
            }
        }

        /// <summary>
        /// SingleOrDefault expects at most one DataCollector row. No row gives null, which is
        /// retried on the next read; more than one row throws InvalidOperationException.
        /// </summary>
        public DataCollector DataCollectorInfo
        {
            get
            {
                if (this.m_DataCollectorInfo == null)
                {
                    this.m_DataCollectorInfo = this.m_Repository.GetAll<DataCollector>().SingleOrDefault();
                }
                return this.m_DataCollectorInfo;
            }
        }

        private List<HandheldParameters> DataCollectorParameters
        {
            get
            {
                if (this.m_DataCollectorParameters == null)
                {
                    this.m_DataCollectorParameters = this.m_Repository.GetAll<HandheldParameters>();
                }
                return this.m_DataCollectorParameters;
            }
        }

        /// <summary>
        /// Returns defaultValue when the parameter row is absent, or when a present row's value
        /// fails to convert to a value type.
        /// </summary>
        public T GetHandheldParameterValue<T>(DataCollectorParameterNames parameterName, T defaultValue = default(T))
        {
            // The null-conditional covers a parameter table that failed to load, which then
            // returns defaultValue just like a missing row. Only the first row with that name is
            // used.
            var hhcParam = this.DataCollectorParameters?.FirstOrDefault(r => r.ParameterName == parameterName);
            if (hhcParam != null)
            {
                try
                {
                    // For a value type T, a failed conversion comes back as a boxed null, and
                    // unboxing it throws NullReferenceException, which is caught below. For a
                    // reference type such as string, that null is returned as is instead of
                    // defaultValue. T must match the stored type exactly: reading an Integer row
                    // as long throws InvalidCastException, which is not caught here.
                    return this.ConvertHHCParamToValue<T>(hhcParam);
                }
                catch (NullReferenceException)
                {
                    return defaultValue;
                }
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Maps Boolean to bool, Float to double, Integer to int and String to the raw string.
        /// Example: an Integer row holding "42" yields 42, while "4.2" makes Convert.ToInt32 throw
        /// FormatException, so null is returned.
        /// </summary>
        private T ConvertHHCParamToValue<T>(HandheldParameters hhcParam)
        {
            object convertedValue = null;

            try
            {
                // A parameter type outside these four cases leaves convertedValue null, the same
                // result as a failed parse.
                switch (hhcParam.ParameterType)
                {
                    case DataCollectorParameterType.Boolean:
                        convertedValue = Convert.ToBoolean(hhcParam.ParameterValue);
                        break;
                    case DataCollectorParameterType.Float:
                        // Parsing uses the invariant culture, so the stored value is read with a
                        // dot decimal separator whatever the device locale.
                        convertedValue = Convert.ToDouble(hhcParam.ParameterValue, CultureInfo.InvariantCulture);
                        break;
                    case DataCollectorParameterType.Integer:
                        convertedValue = Convert.ToInt32(hhcParam.ParameterValue);
                        break;
                    case DataCollectorParameterType.String:
                        convertedValue = hhcParam.ParameterValue;
                        break;
                }

            }
            catch
            {
                convertedValue = null;
            }

            return (T)convertedValue;
        }
    }
}
