using System.Collections.Generic;

using Galrivan.Mobile.Field.Common.CoreApplication.Data;


namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// Treats two visits as equal when their CustomerId values match, so one visit per customer is
    /// kept. Neither argument may be null.
    /// </summary>
    public class CustomerEqualityComparer : IEqualityComparer<MeterSessionInfoProxy>
    {
        /// <summary>
        /// Compares the customerIds for 2 Customer objects
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns>boolean</returns>
        public bool Equals(MeterSessionInfoProxy x, MeterSessionInfoProxy y)
        {
            return x.CustomerId == y.CustomerId;
        }
        /// <summary>
        /// Get Hash code for the customer Id
        /// </summary>
        /// <param name="obj">customer</param>
        /// <returns>int</returns>
        public int GetHashCode(MeterSessionInfoProxy obj)
        {
            return obj.CustomerId.GetHashCode();
        }
    }
}
