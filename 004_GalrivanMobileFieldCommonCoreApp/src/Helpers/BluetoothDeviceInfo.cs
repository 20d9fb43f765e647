namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Bluetooth device info.
    /// </summary>
    public class BluetoothDeviceInfo
    {
        /// <summary>
        /// Some platforms like UWP add a "(Paired)" to the 'DeviceName'.
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            // Adds the marker only when Paired is set, so a name that already carries "(Paired)"
            // from the platform shows it twice.
            if (Paired)
            {
                return DeviceName + " (Paired)";
            }
            else
            {
                return DeviceName;
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the device id.
        /// </summary>
        /// <value>The device identifier.</value>
        public string DeviceId { get; set; }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>The name of the device.</value>
        public string DeviceName { get; set; }

        /// Indicates whether or not the device is currently paired with the device.
        public bool Paired { get; set; }
        #endregion
    }

}
