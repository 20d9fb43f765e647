using System;

namespace Galrivan.Mobile.Common.Attributes
{
    /// <summary>
    /// Marks an enum value that choice lists leave out (EnumHelper.IsHidden).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class EnumVisibleAttribute : Attribute
    {
        public bool IsHidden { get; set; }
    }
}
