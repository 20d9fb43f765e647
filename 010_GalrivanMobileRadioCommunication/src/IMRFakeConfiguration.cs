/*
 * Holds the list of endpoint records that make up one simulator configuration.
 */
using System.Collections.Generic;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    public class IMRFakeConfiguration
    {
        public List<Endpoint> Endpoints { get; set; }
    }
}
