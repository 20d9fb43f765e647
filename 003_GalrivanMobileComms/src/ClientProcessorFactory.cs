/*
 * Holds one process-wide factory delegate, set by Init and used by Create to build client
 * processors; Create returns null until Init has run.
 */
using System;

namespace Galrivan.Mobile.Comms
{
    public class ClientProcessorFactory
    {
        private static Func<bool,IClientProcessor> factoryMethod;
        public static void Init(Func<bool, IClientProcessor> factory)
        {
            factoryMethod = factory;
        }

        public static IClientProcessor Create(bool updateProgressDialog)
        {
            if (factoryMethod == null)
            {
                return null;
            }
            return factoryMethod(updateProgressDialog);
        }
    }
}
