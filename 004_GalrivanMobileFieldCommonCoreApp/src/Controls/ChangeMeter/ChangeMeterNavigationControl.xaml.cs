/*
 * Declares a Xamarin.Forms ContentView subclass whose only member is an empty constructor, so it
 * keeps ContentView's behavior unchanged.
 */
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.ChangeMeter
{
    public class ChangeMeterNavigationControl : ContentView
    {
        #region Constructor

        /// <summary>
        /// Param-less constructor
        /// </summary>
        public ChangeMeterNavigationControl()
        {
        }

        #endregion
    }
}
