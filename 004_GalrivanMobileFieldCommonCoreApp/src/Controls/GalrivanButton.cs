/*
 * Widens a button on iOS the first time it is laid out, then leaves its size alone on every later
 * layout pass.
 */
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public class GalrivanButton : Button
    {
        /// <summary>
        /// Guards the one-time resize, so setting WidthRequest cannot make the width grow by 1.5
        /// again on later layout passes.
        /// </summary>
        private bool widthConfigured = false;
        public GalrivanButton()
        {
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (!widthConfigured)
            {
                // On iOS, the width of the button is set once to 1.5 times its allocated width.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        this.WidthRequest = width * 1.5;
                        break;
                    default:
                        break;
                }
                // Set on every platform, so non-iOS buttons also skip the switch on later passes.
                widthConfigured = true;
            }
        }
    }
}
