using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace Galrivan.Mobile.Common.Enumerations
{
    public static class EnumerationHelper
    {
        /// <summary>
        /// Returns the display text if there is any
        /// </summary>
        public static string GetEnumDisplayText<T>(this object value) where T : struct
        {
            // value must not be null. Falls back to the member name when there is no Display
            // attribute or its Description is empty.
            var enumString = value.ToString();

            var field = typeof(T).GetRuntimeField(value.ToString());
            DisplayAttribute display = null;
            if (field != null)
            {
                display = field.GetCustomAttributes<DisplayAttribute>(false).SingleOrDefault();
            }

            if (display != null && !string.IsNullOrEmpty(display.Description))
            {
                enumString = display.Description;
            }

            return enumString;
        }

        /// <summary>
        /// Function to convert from a text description to enumeration of the specified type
        /// </summary>
        /// <returns>The enum by description.</returns>
        /// <param name="description">Description.</param>
        public static T GetEnumByDescription<T>(this string description) where T: struct
        {
            // The comparison is ordinal and case-sensitive, and the first matching member wins.
            // With no match the result is default(T). For example, "warn" gives
            // ProgressMessageType.Info.
            return (from T x in Enum.GetValues(typeof(T))
                    where string.Equals(EnumerationHelper.GetEnumDisplayText<T>(x), description)
                    select x).FirstOrDefault();
        }
    }
}
