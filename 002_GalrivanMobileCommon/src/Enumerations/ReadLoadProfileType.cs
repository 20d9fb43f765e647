/*
 * How much load profile data to read: none (0), all, or one of three partial forms.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum ReadLoadProfileType
    {
        NoLoadProfileData,
        AllLoadProfileData,
        PartialLoadProfileData,
        PartialLoadProfileDataWithTimLocal,
        PartialLoadProfileDataWithNumberOfDays
    };
}
