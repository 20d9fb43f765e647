/*
 * Carries a code's Type and an integer enum value between views.
 */
using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    public class EditCodesViewNavigationParam
    {
        public Type CodeType { get; set; }
        public int CodeEnumType { get; set; }
    }
}
