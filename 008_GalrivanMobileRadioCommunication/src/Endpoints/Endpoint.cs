/*
 * Abstract base that gives each derived endpoint an empty list of object key-value pairs as
 * metadata.
 */
using System.Collections.Generic;

namespace Galrivan.Mobile.Radio.Communication.Endpoints
{
    public abstract class Endpoint
    {
        public Endpoint()
        {
            Metadata = new List<KeyValuePair<object, object>>();
        }

        public IList<KeyValuePair<object, object>> Metadata { get; private set; }
    }
}
