/*
 * Holds the process-wide Platform that supplies the serial drivers for the radio and the GPS.
 * PlatformHost returns the platform that was set or, if none was, lazily creates an
 * UnknownPlatform. UnknownPlatform's driver getters return null, so callers must handle a null
 * ISerialPort.
 */
namespace Galrivan.Mobile.Radio
{
    /*******************************************************
     * Abstract class to hold any platform specific methods/fields required by the radio driver
     *****************************************************/
    public abstract class Platform
    {
        public abstract PlatformId PlatformId
        {
            get;
        }

        public abstract ISerialPort GetSReadDriver(CommunicationType comm_type);

        public abstract ISerialPort GetGPSDriver(CommunicationType comm_type);
    }

    public class PlatformHost
    {
        static object ProtoHandlerLock = new object();

        private static Platform _Platform;
        public static Platform Platform
        {
            get
            {
                lock (ProtoHandlerLock)
                {
                    if (_Platform == null)
                    {
                        // This is created on first read under the lock, so the getter never
                        // returns null.
                        _Platform = new UnknownPlatform();
                    }
                    return _Platform;
                }
            }
        }

        public static void SetPlatform(Platform Plat)
        {
            // Passing null resets the field to UnknownPlatform instead of clearing it.
            if (Plat == null)
            {
                _Platform = new UnknownPlatform();
            }
            else
            {
                _Platform = Plat;
            }
        }
    }

    internal class UnknownPlatform : Platform
    {
        public override PlatformId PlatformId => PlatformId.Unknown;

        public override ISerialPort GetSReadDriver(CommunicationType comm_type)
        {
            return null;
        }

        public override ISerialPort GetGPSDriver(CommunicationType comm_type)
        {
            return null;
        }
    }
}
