// Stand-in for the maker's PNAPI library (endpoint check/program API), which is not served.
// It holds only the members that the project's built files call; it talks to no endpoint.
using System.Collections.Generic;

namespace Galrivan.Mobile.Pnapi
{
    /// <summary>Single-transaction options of a PNAPI command.</summary>
    public enum PNAPI_TRANSOPT
    {
        PNAPI_NO_TRANSITION = 0,
        PNAPI_ENFORCED_TRANSITION_DEMAND_RESET,
        PNAPI_ENFORCED_TRANSITION_CLEAR_SERVICE_ALARMS,
        PNAPI_ENFORCED_TRANSITION_REPROGRAM,
    }

    /// <summary>One entry of an endpoint's security log.</summary>
    public class S100EpSecurityLogEntry
    {
    }

    /// <summary>A PNAPI response: the parts the radio log expands.</summary>
    public class PnapiRsp
    {
        public List<S100EpSecurityLogEntry> SecurityLog { get; set; }
        public object SecurityState { get; set; }
        public object PerifRecord { get; set; }
        public object GeoModeInfo { get; set; }
    }

    /// <summary>The index (register) record of an Intelis gas endpoint.</summary>
    public class PNAPI_INDEXES_INTELISGAS_REC
    {
    }

    /// <summary>The peripheral record of an Intelis gas endpoint.</summary>
    public class PNAPI_PERIPH_INTELISGAS_REC
    {
    }
}
