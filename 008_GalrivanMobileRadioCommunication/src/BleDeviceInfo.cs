/*
 * Holds a device name and MAC address; when no address is given, the name is stored as the
 * address.
 */
namespace Galrivan.Mobile.Radio.Communication
{
    public class BleDeviceInfo
    {
        public BleDeviceInfo(string name, string macAddress = "")
        {
            Name = name;
            MacAddress = macAddress != "" ? macAddress : name;
        }
        public string Name { get; set; }
        public string MacAddress { get; set; }
    }
}
