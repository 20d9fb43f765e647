/*
 * A button that shows the drive-to icon and sets its own size the first time layout gives it one.
 * On iOS and Android it asks for 42 by 36, and on other platforms for 50 by 50.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public class GalrivanMapNavigationButton : Button
    {
        /// <summary>
        /// This is set after the first size allocation, so the size requests are assigned only
        /// once, even though assigning them can start another layout pass.
        /// </summary>
        private bool widthConfigured;

        public GalrivanMapNavigationButton()
        {
            Image = (FileImageSource)ImageSourceHelper.DriveToIcon;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (!widthConfigured)
            {
                //Hack for iPhone (a size request of maxValue * maxValue will make the button fill the whole screen) and Android
                if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                {
                    WidthRequest = 42;
                    HeightRequest = 36;
                }
                else
                {
                    WidthRequest = 50;
                    HeightRequest = 50;
                }

                widthConfigured = true;
            }
        }
    }
}
