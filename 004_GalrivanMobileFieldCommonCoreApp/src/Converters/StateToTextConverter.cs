/*
 * Turns several enum values into display labels, testing the value's runtime type against
 * MeterActiveIndicator, BillingCodeType, MeterCategoryType and DisplayIndicator in turn. The tests
 * are separate ifs, not an else chain, but a value has only one type, so at most one switch sets
 * the result. A value of any other type, or an enum member with no case, gives an empty string.
 * Converting back is not supported.
 */
using System;
using System.Globalization;
using Galrivan.Mobile.Common.Enumerations;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    internal class StateToTextConverter : IValueConverter
    {
        #region IValueConverter Members

        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Empty is the result for every unmatched type or member, so a label bound here shows
            // nothing rather than the raw enum name.
            var result = string.Empty;
            // A null value throws on GetType, since nothing checks for null before this first
            // test.
            if (value.GetType() == typeof(MeterActiveIndicator))
            {
                switch ((MeterActiveIndicator)value)
                {
                    case MeterActiveIndicator.Active:
                        result = "Active";
                        break;
                    case MeterActiveIndicator.Inactive:
                        result = "Inactive";
                        break;
                    case MeterActiveIndicator.Seasonal:
                        result = "Seasonal";
                        break;
                }
            }

            // This test runs even after a MeterActiveIndicator match, but because the types differ
            // it can never overwrite a label set above.
            if (value.GetType() == typeof(BillingCodeType))
            {
                switch ((BillingCodeType)value)
                {
                    case BillingCodeType.Commercial:
                        result = "Commercial";
                        break;
                    case BillingCodeType.Industrial:
                        result = "Industrial";
                        break;
                    case BillingCodeType.Residential:
                        result = "Residential";
                        break;
                    // NotDefined is shown as "Unknown" rather than under its own name.
                    case BillingCodeType.NotDefined:
                        result = "Unknown";
                        break;
                }
            }

            if(value.GetType() == typeof(MeterCategoryType))
            {
                switch ((MeterCategoryType)value)
                {
                    case MeterCategoryType.Electric:
                        result = "Electric";
                        break;
                    case MeterCategoryType.Gas:
                        result = "Gas";
                        break;
                    case MeterCategoryType.Water:
                        result = "Water";
                        break;
                    case MeterCategoryType.Irrigation:
                        result = "Irrigation";
                        break;
                    case MeterCategoryType.SteamOrSewer:
                        // The SteamOrSewer member is shown with the combined label "Steam/Sewer".
                        result = "Steam/Sewer";
                        break;
                    case MeterCategoryType.Thermal:
                        // The Thermal member is shown as "Thermal".
                        result = "Thermal";
                        break;
                    case MeterCategoryType.Other:
                        result = "Other";
                        break;
                    
                }
            }

            if (value.GetType() == typeof(DisplayIndicator))
            {
                switch ((DisplayIndicator)value)
                {
                    // Members with two-word names get a space in their label; for example,
                    // OnRequest becomes "On Request".
                    case DisplayIndicator.NoMessage:
                        result = "No Message";
                        break;
                    case DisplayIndicator.OnRequest:
                        result = "On Request";
                        break;
                    case DisplayIndicator.Before:
                        result = "Before";
                        break;
                    case DisplayIndicator.After:
                        result = "After";
                        break;
                    // This default sets the same empty value result already holds; the other
                    // switches reach the same outcome for an unlisted member by leaving result
                    // untouched.
                    default:
                        result = string.Empty;
                        break;
                }
            }
            return result;
        }

        // <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
