#region Using Directives

using System;

#endregion

namespace Galrivan.Mobile.Radio.SRead.Droid
{
    #region PlatformAndroid class

    /// <summary>
    /// This class provides the necessary support for specific methods to the Android
    /// platform
    /// </summary>
    public class PlatformAndroid : Platform
    {
        #region Public Properties
        /// <summary>
        /// Defines the current platform
        /// </summary>
        /// <remarks>
        /// PlatformId Value: PlatformId.Droid
        /// </remarks>
        public override PlatformId PlatformId 
        {
            get { return PlatformId.Android;}
        }
      #endregion


        #region Constructors and Finalizers
        //none

        #endregion

        #region Methods
        public override ISerialPort GetSReadDriver(CommunicationType comm_type)
        {
            // Any type other than Bluetooth gets the BLE driver.
            if (comm_type == CommunicationType.BlueToothClassic) return new AndroidBTSerialPort();
            else return new AndroidBLESerialPort();
        }

        /// <summary>
        /// GPS on Android is not provided by this platform.
        /// </summary>
        public override ISerialPort GetGPSDriver(CommunicationType comm_type)
        {
            throw new NotSupportedException();
        }
        #endregion
    }

    #endregion
}
