/*
 * Opens the system location settings screen from the current Forms activity when asked for the GPS
 * location; any other SettingsLocation throws NotImplementedException before an activity is
 * touched.
 */
using Android.App;
using Android.Content;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Droid
{
    public class AndroidSettingsNavigator : ISettingsNavigator
    {
        public void OpenSettings(SettingsLocation settingsLocation)
        {
            Intent intent;

            switch (settingsLocation)
            {
                case SettingsLocation.GPS:
                    intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                    break;

                default:
                    throw new NotImplementedException(String.Format("Unknown SettingsLocation {0}", settingsLocation));
            }

            // Forms.Context is expected to be an Activity here; StartActivity launches the
            // settings screen on top of it.
            Activity activity = (Forms.Context as Activity);
            activity.StartActivity(intent);
        }
    }
}
