using System;
using System.IO;
using System.Linq;
using System.Resources;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication;
using Galrivan.Mobile.Field.Common.CoreApplication.Converters;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Common.CoreApplication.Views;
using Galrivan.Mobile.Field.Droid;
using Xamarin.Forms;
using Xunit;

namespace Galrivan.Tests
{
    [Collection("PhoneDataFolder")]
    public class AppShellTests
    {
        /// <summary>
        /// The resources as the app looks them up by name (TranslateExtension, and the advanced AMR
        /// status stamp "Enum_PassFailErrorCode_" + the command status code).
        /// </summary>
        private static readonly ResourceManager AppResources =
            new ResourceManager("Galrivan.Mobile.Field.Common.CoreApplication.Properties.Resources", typeof(StatusToColorConverter).Assembly);

        /// <summary>
        /// The three PassFailErrorCode texts must come out DeepSkyBlue and the
        /// AdvancedAMRCommandIdType text Red, so the colour is picked from the translated text the
        /// converter is given, not from the resource key.
        /// </summary>
        [Theory]
        [InlineData("Enum_PassFailErrorCode_Success", true)]
        [InlineData("Enum_PassFailErrorCode_ValveSetFor40PercentFlow", true)]
        [InlineData("Enum_PassFailErrorCode_NoEventsAvailable", true)]
        [InlineData("Enum_AdvancedAMRCommandIdType_NoResponse", false)]
        public void AdvancedAmrStatusStampIsBlueOnlyForTheSuccessfulOutcomes(string statusKey, bool successful)
        {
            // GetString returns null for a key missing from the resources, so the next check fails
            // here instead of passing a null to the converter; the text looked up is the one for
            // the current UI culture.
            var statusStamp = AppResources.GetString(statusKey);
            Assert.False(string.IsNullOrEmpty(statusStamp));

            var colour = new StatusToColorConverter().Convert(statusStamp, typeof(Color), null, null);

            Assert.Equal(successful ? Color.DeepSkyBlue : Color.Red, colour);
        }

        // Job: the field app starts: the splash hands over to MainActivity, whose FieldApplication
        // shows the log-on page, and every view model and service it registers can be made.
        [Fact]
        public void TheFieldAppStartsOnTheLogOnPageWithEveryRegistrationResolvable()
        {
            // A phone that has its database already (the new install's download is the sync's job).
            var osSettings = InstallPhone();
            // WriteAllBytes does not create folders, so the data folder is made first; both files
            // are written with zero bytes.
            Directory.CreateDirectory(osSettings.DataPath);
            File.WriteAllBytes(Path.Combine(osSettings.DataPath, "empty.sqlite"), new byte[0]);
            File.WriteAllBytes(osSettings.DatabasePath, new byte[0]);
            // The finally block runs CloseFieldApp even when an assertion fails, so no listener or
            // open log stream from this app is left for later tests.
            try
            {
                var application = LaunchFieldApp();
                // Assert.IsType returns the value cast to the asserted type, which lets the
                // NavigationPage check feed straight into the check of its current page.
                Assert.IsType<LogonView>(Assert.IsType<NavigationPage>(application.MainPage).CurrentPage);

                // SimpleIoc has several IsRegistered overloads; reflection picks the generic one
                // with no parameters so it can be closed over each type found at run time.
                var isRegistered = typeof(SimpleIoc).GetMethods().Single(m => m.Name == nameof(SimpleIoc.IsRegistered) && m.GetParameters().Length == 0);
                // Scans every type of the shared app assembly and the Android assembly. Open
                // generic types can't be closed by MakeGenericMethod without type arguments, and
                // abstract classes are skipped; interfaces also count as abstract in reflection,
                // so they are let through by name.
                var registered = new[] { typeof(FieldApplication).Assembly, typeof(MainActivity).Assembly }.SelectMany(a => a.GetTypes())
                    .Where(t => !t.IsGenericTypeDefinition && (t.IsInterface || !t.IsAbstract) && (bool)isRegistered.MakeGenericMethod(t).Invoke(SimpleIoc.Default, null))
                    .ToList();
                // These two checks make sure the scan found registrations; with an empty list the
                // Assert.All below would pass without checking anything.
                Assert.Contains(typeof(LogonViewModel), registered);
                Assert.Contains(typeof(IMobileNavigationService), registered);
                // The pages of one meter take the current meter session when they are built; at log-on there is none.
                var builtOnTheCurrentMeter = new[] { typeof(BreakViewModel), typeof(ResequenceViewModel), typeof(CustomerInfoViewModel), typeof(RouteStartupSurveyViewModel),
                    typeof(CodesViewModel), typeof(EditCodesViewModel), typeof(EditTroubleCodesViewModel), typeof(MeterTypeCodesViewModel), typeof(SkipCodesViewModel),
                    typeof(MeterNumberValidationViewModel), typeof(ReadValidationReEntryViewModel),
                    typeof(NewServiceSpotReadViewModel), typeof(MeterInfoViewModel), typeof(CaptureGpsViewModel), typeof(ChangeMeterViewModel) };
                // GetInstance builds each registered type, so a registration whose dependencies
                // can't be resolved fails here; the view models listed above are left out.
                Assert.All(registered.Except(builtOnTheCurrentMeter), type => Assert.NotNull(SimpleIoc.Default.GetInstance(type)));
            }
            finally
            {
                CloseFieldApp();
            }
        }

        private static AndroidSettings InstallPhone()
        {
            // A new GUID per call gives each run an empty phone folder, so no run sees files from
            // an earlier one.
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "shell-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(MainActivity).Assembly);
            return new AndroidSettings();
        }

        private static FieldApplication LaunchFieldApp()
        {
            AndroidStandIn.MainLoop.Attach();
            AndroidStandIn.Phone.Launch(typeof(MainActivity).Assembly);
            RunUntil(() => AndroidStandIn.Phone.CurrentActivity is MainActivity);
            return Assert.IsType<FieldApplication>(Application.Current);
        }

        /// <summary>
        /// Runs the main loop in RunFor(50) slices at most 400 times and then returns without
        /// failing; a start that never finishes is reported by the caller's next assertion (in
        /// LaunchFieldApp, the check that Application.Current is a FieldApplication).
        /// </summary>
        private static void RunUntil(Func<bool> done)
        {
            for (int i = 0; i < 400 && !done(); i++)
            {
                AndroidStandIn.MainLoop.RunFor(50);
            }
        }

        /// <summary>
        /// Finishes the current activity if there is one and runs the work still pending on the
        /// main loop before detaching the app and its IApplicationManager from the messenger;
        /// Logger.Default may be null, hence the null-conditional call.
        /// </summary>
        private static void CloseFieldApp()
        {
            AndroidStandIn.Phone.CurrentActivity?.Finish();
            AndroidStandIn.MainLoop.RunPending();
            // The app and its application manager stop listening for log-ons (the messenger outlives them).
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(Application.Current);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(SimpleIoc.Default.GetInstance<IApplicationManager>());
            Logger.Default?.CloseStream();
        }
    }
}
