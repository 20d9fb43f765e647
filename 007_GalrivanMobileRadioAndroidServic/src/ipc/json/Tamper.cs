/*
 * Name and integer value pair for one entry in a packet's tamper list.
 */
namespace Galrivan.Mobile.Radio.AndroidService.ipc.json
{
    public class Tamper
    {
        public string name;
        public int value;

        public Tamper()
        {
        }
    }
}
