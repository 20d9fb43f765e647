using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Droid
{
    public class AndroidKeyboardManager : IKeyboardManager
    {
        #region IKeyboardManager Members

        /// <summary>
        /// Gets a value indicating whether a soft keyboard may be displayed
        /// </summary>
        public bool IsSoftKeyboardDisplayable
        {
            get
            {
                // Reads the system configuration, so this reflects the device's keyboard type, not
                // whether a keyboard is open.
                KeyboardType keyboard = Resources.System.Configuration.Keyboard;
                // Any type other than Qwerty or Twelvekey, such as Nokeys, allows a soft keyboard;
                // this is always the opposite of PhysicalKeyboardPresent.
                return keyboard != KeyboardType.Qwerty && keyboard != KeyboardType.Twelvekey;
            }
        }

        /// <summary>
        /// Gets a value indicating whether a physical keyboard is present (even if currently not available e.g. keyboard closed)
        /// </summary>
        public bool PhysicalKeyboardPresent
        {
            get
            {
                bool isPhysicalKeyboardPresent;

                KeyboardType keyboard = Resources.System.Configuration.Keyboard;
                isPhysicalKeyboardPresent = keyboard == KeyboardType.Qwerty || keyboard == KeyboardType.Twelvekey;

                return isPhysicalKeyboardPresent;
            }

        }

        /// <summary>
        /// Any visible currently open soft keyboards will be dismissed
        /// </summary>
        public void DismissSoftKeyboard()
        {
            var currentContext = global::Android.App.Application.Context;
            InputMethodManager inputMethodManager = currentContext.GetSystemService("input_method") as InputMethodManager;
            if (inputMethodManager != null)
            {
                // The window token belongs to the activity's focused view, so the Forms activity
                // is used rather than the application context.
                Activity activity = Xamarin.Forms.Forms.Context as Activity;
                var token = activity.CurrentFocus == null ? null : activity.CurrentFocus.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);
            }
        }
        #endregion
    }
    
}
