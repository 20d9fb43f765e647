/*
 * Carries one flag, InUpgrade, which the constructor starts at false.
 */
namespace Galrivan.Mobile.Comms.Messages
{
    public class UpgradeCommand
    {
        public bool InUpgrade { get; set; }

        public UpgradeCommand()
        {
            this.InUpgrade = false;
        }
    }
}
