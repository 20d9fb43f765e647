/*
 * Orders lost meter reads by signal strength, strongest first, with nulls placed before any read.
 */
using System.Collections.Generic;
using Galrivan.Mobile.Common.Data;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.EndpointTracking
{
    public class LostMeterReadComparer : IComparer<LostMeterRead>
    {
        public int Compare(LostMeterRead x, LostMeterRead y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    //both x, y are null
                    return 0;
                }

                return -1;
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
            }

            // Example: RSSI -40 against -70 returns -1, so the -40 read sorts ahead; equal RSSI
            // values count as equal.
            if (x.RSSI == y.RSSI)
            {
                return 0;
            }
            else if (x.RSSI < y.RSSI)
            {
                //RSSI are negative numbers so greater than is actually less signal strength
                return 1;
            }
            else
            {
                return -1;
            }
        }
    }
}
