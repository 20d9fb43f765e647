using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Galrivan.Mobile.Common.Attributes;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public static class EnumHelper
    {
        /// <summary>
        /// Returns enum description from Resource file
        /// </summary>
        /// <typeparam name="T">Enum type</typeparam>
        /// <param name="value">Enum value</param>
        /// <returns>Enum description from Resource file</returns>
        public static string GetEnumDescription<T>(this object value) where T : struct
        {
            // get the description
            var retVal = value.ToString();
            // The display text is used as a resource key. When there is none, the enum name from
            // ToString is returned.
            var enumId = EnumerationHelper.GetEnumDisplayText<T>(value);

            if (!string.IsNullOrEmpty(enumId))
            {
                // If the resource lookup fails, the key itself is returned rather than null or an
                // empty string.
                retVal = Properties.Resources.ResourceManager.GetString(enumId);

                if (string.IsNullOrEmpty(retVal))
                    retVal = enumId;
            }

            return retVal;
        }


        /// <summary>
        /// Returns whether or not enum is hidden
        /// </summary>
        /// <typeparam name="T">Enum type</typeparam>
        /// <param name="value">Enum value</param>
        /// <returns>true if hidden else false</returns>
        public static bool IsHidden<T>(object value) where T : struct
        {
            // Values without an EnumVisibleAttribute count as visible.
            var retVal = false;

            // get the visibility attribute
            var enumVisible = typeof(T).GetRuntimeField(value.ToString())
                                             .GetCustomAttributes<EnumVisibleAttribute>(false)
                                             .SingleOrDefault();

            if (enumVisible != null)
                retVal = enumVisible.IsHidden;

            return retVal;
        }
        
        /// <summary>
        /// Compares against the localized description with exact case. If nothing matches,
        /// FirstOrDefault returns default(T), the zero value, which looks like a real match.
        /// </summary>
        public static T GetEnumByDescription<T>(this string description) where T : struct
        {
            return
               Enum.GetValues(typeof(T))
                  .Cast<T>()
                  .FirstOrDefault(x => string.Equals(GetEnumDescription<T>(x), description));
        }

        /// <summary>
        /// Return list of Enum Descriptions. Descriptions will be found in Resources.Designer.cs file.
        /// </summary>
        /// <typeparam name="T">Enum type</typeparam>
        /// <returns>List of Enum Descriptions as string</returns>
        public static List<string> GetListOfDescription<T>() where T : struct
        {
            var retVal = new List<string>();

            var enumType = typeof(T);

            // Non-enum T gives null, not an empty list, so callers must check for null.
            if (enumType.IsEnum)
            {
                foreach (Enum val in Enum.GetValues(enumType))
                {
                    retVal.Add(GetEnumDescription<T>(val));
                }

                return retVal;
            }
            else
                return null;
        }
    }
}
