/*
 * Declares per-route data loading. Initialize takes a Route and GetData runs asynchronously. Three
 * methods take meter session proxies and advanced AMR rows, for loading active details, loading
 * all details, or applying updates; only the two load methods take a loadMeterSession flag.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IRouteHelper
    {
        Task GetData();

        Task Initialize(Route route);

        void LoadActiveRouteDetails(IEnumerable<MeterSessionInfoProxy> meterSessionProxies, IEnumerable<MeterSessionAdvancedAMR> meterSessionAdvancedAMRs, bool loadMeterSession);

        void LoadAllRouteDetails(IEnumerable<MeterSessionInfoProxy> meterSessionProxies, IEnumerable<MeterSessionAdvancedAMR> meterSessionAdvancedAMRs, bool loadMeterSession);

        void UpdateRouteDetails(IEnumerable<MeterSessionInfoProxy> meterSessionProxies, IEnumerable<MeterSessionAdvancedAMR> meterSessionAdvancedAMRs);
    }
}
