using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.DataStructures;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Droid;
using SQLite;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// Photos of the current meter (PhotoGridView, PhotoCarouselView) through their view models, on
    /// routes loaded from the head-end stand-in into the app's SQLite database; the phone's camera
    /// (the Plugin.Media stand-in) sees a picture file named by PHONE_CAMERA.
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class PhotoTests : IAsyncLifetime
    {
        private const string MeterId = "route-r100-m2";

        // PhotoGridViewModel keeps the first settings it resolves (a static), so every test here
        // gives it the same ones.
        private static readonly IAppSettings s_Settings = new AppSettings(new MemorySecureSettings());

        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "galrivan-photo-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> m_Navigation = new List<string>();
        private SyncedPhone m_Phone;
        private SqliteDatabaseManager m_Database;
        private DataRepository m_Repository;
        private ServerCommunicationController m_Controller;
        private CurrentModelManager m_Manager;
        private IMobileNavigationService m_NavigationService;
        private string m_Picture;

        public async Task InitializeAsync()
        {
            Directory.CreateDirectory(m_Dir);
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(m_Dir, "phone"));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
            m_Picture = Path.Combine(m_Dir, "camera.jpg");
            File.WriteAllBytes(m_Picture, Enumerable.Range(0, 300).Select(i => (byte)i).ToArray());
            Environment.SetEnvironmentVariable("PHONE_CAMERA", m_Picture);

            var settings = s_Settings;
            settings.CameraEnabled = true;
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();
            m_Phone = await SyncedPhone.StartAsync(m_Dir, settings, phone =>
            {
                var repository = m_Repository = phone.Repository;
                SimpleIoc.Default.Reset();
                SimpleIoc.Default.Register<IRepository>(() => repository);
                SimpleIoc.Default.Register<IAppSettings>(() => settings);
                SimpleIoc.Default.Register<ISystemIO>(() => phone.SystemIO);
            });
            m_Database = m_Phone.Database;
            m_Controller = m_Phone.Controller;
            AppDataController.Instance.RefreshData();

            m_Manager = new CurrentModelManager(m_Repository, settings);
            m_Manager.ActiveRoutes.Add(m_Repository.GetRoutes().Single(route => route.Id == "route-r100"));
            await m_Manager.LoadAllItems();
            m_Manager.SetCurrentMeterSession(MeterId);
            m_NavigationService = DispatchProxy.Create<IMobileNavigationService, CodesPagesTests.NavigationRecorder>();
            ((CodesPagesTests.NavigationRecorder)(object)m_NavigationService).Calls = m_Navigation;
        }

        public async Task DisposeAsync()
        {
            Environment.SetEnvironmentVariable("PHONE_CAMERA", null);
            await m_Phone.DisposeAsync();
        }

        // Job: a photo taken from the grid is stored for the current meter with the camera's
        // picture (the camera's file is removed), opened in the carousel it is described and
        // commented, it goes up in the sync's file, and Delete removes it.
        [Fact]
        public async Task APhotoIsTakenDescribedSentAndDeleted()
        {
            var grid = NewGrid(HeadEndTests.DialogsRecorder.Create());
            await grid.OnAppearing();

            Assert.Equal("captured", await TakePictureAsync(grid));

            var stored = Assert.Single(m_Repository.GetMeterPhotos(MeterId));
            Assert.Equal(("route-r100", PhotoType.AdHoc), (stored.RouteId, stored.PhotoType));
            Assert.Equal(File.ReadAllBytes(m_Picture), stored.Image);
            Assert.Empty(Directory.GetFiles(Path.Combine(m_Dir, "phone"), "*.jpg", SearchOption.AllDirectories));
            grid.LoadPhotos();
            Assert.NotNull(grid.Photo1?.ImageSource);
            grid.DoTappedCommand("1");
            Assert.Equal("NavigateTo PhotoCarouselView 1", m_Navigation.Last());

            var carousel = NewCarousel(DispatchProxy.Create<IDialogs, CodesPagesTests.Confirming>());
            carousel.LoadPhotos(1);
            carousel.CurrentItem.Description = PhotoViewModel.LOCATION_DESCRIPTION;
            carousel.CurrentItem.Comments = "Behind the gate";
            carousel.SaveChangedPhoto();
            stored = Assert.Single(m_Repository.GetMeterPhotos(MeterId));
            Assert.Equal(("Location", "Behind the gate"), (stored.Description, stored.Comments));

            string upload = m_Database.GenerateDeltaDatabase(new[] { new RouteBaseInfo { Id = "route-r100" } }, CommunicationSessionTypes.SyncAndAdd);
            using (var file = new SQLiteConnection(upload))
            {
                Assert.Equal("Location", file.ExecuteScalar<string>("SELECT Description FROM Photo WHERE MeterId = ?", MeterId));
            }

            carousel.DeleteCommand.Execute(null);
            Assert.Empty(m_Repository.GetMeterPhotos(MeterId));
            Assert.Empty(carousel.Photos);
            Assert.Equal("GoBack", m_Navigation.Last());
        }

        // Taking a photo is refused with the meter's photos at the handheld limit, with the camera
        // switched off in the settings, and on a phone without a camera (the failed capture is not
        // added to the grid); nothing is stored.
        [Theory]
        [InlineData(1, true, true, "refused", "Error: You are only allowed 1 photos per meter.  Please delete one or more photos and try again.")]
        [InlineData(2, false, true, "refused", null)]
        [InlineData(2, true, false, "camera error", null)]
        public async Task TakingAPhotoIsRefused(int limit, bool cameraEnabled, bool cameraPresent, string outcome, string alert)
        {
            m_Repository.Insert(new HandheldParameters { ParameterName = DataCollectorParameterNames.Photos_MaximumPhotosPerMeter, ParameterType = DataCollectorParameterType.Integer, ParameterValue = limit.ToString() });
            m_Repository.RefreshData();
            m_Repository.InsertPhoto(new Photo(MeterId, PhotoType.AdHoc, "route-r100") { Image = new byte[] { 1 } });
            s_Settings.CameraEnabled = cameraEnabled;
            if (!cameraPresent)
            {
                Environment.SetEnvironmentVariable("PHONE_CAMERA", null);
            }
            var dialogs = HeadEndTests.DialogsRecorder.Create();
            var grid = NewGrid(dialogs);
            grid.LoadPhotos();

            Assert.Equal(outcome, await TakePictureAsync(grid));

            Assert.Single(m_Repository.GetMeterPhotos(MeterId));
            Assert.Single(grid.Photos);
            Assert.Equal(alert, ((HeadEndTests.DialogsRecorder)(object)dialogs).Alerts.SingleOrDefault());
        }

        // A photo limit stored with no number in it counts as unset: the limit is the default 12.
        [Fact]
        public void AnUnreadablePhotoLimitFallsBackToTheDefault()
        {
            m_Repository.Insert(new HandheldParameters { ParameterName = DataCollectorParameterNames.Photos_MaximumPhotosPerMeter, ParameterType = DataCollectorParameterType.Integer, ParameterValue = "" });
            m_Repository.RefreshData();

            Assert.Equal(12, PhotoGridViewModel.MaxPhotos(m_Repository));
        }

        // Delete keeps the last photo of a kind the meter still requires: "As Found Meter" when
        // the meter prompts for a photo before the read, "Skip" when the session's skip code asks
        // for one, "Validation" when the profile requires it for a manual read; a second photo of
        // the kind, or a photo of another kind, is deleted.
        [Theory]
        [InlineData("prompt", "As Found Meter", 1, false)]
        [InlineData("prompt", "As Found Meter", 2, true)]
        [InlineData("prompt", "Location", 1, true)]
        [InlineData("skip", "Skip", 1, false)]
        [InlineData("validation", "Validation", 1, false)]
        public async Task DeletingTheLastRequiredPhotoIsRefused(string rule, string description, int photosOfTheKind, bool deleted)
        {
            Require(rule);
            for (int i = 0; i < photosOfTheKind; i++)
            {
                m_Repository.InsertPhoto(new Photo(MeterId, PhotoType.AdHoc, "route-r100") { Description = description, Image = new byte[] { 1 } });
            }
            var dialogs = DispatchProxy.Create<IDialogs, CodesPagesTests.Confirming>();
            var carousel = NewCarousel(dialogs);
            carousel.LoadPhotos(1);

            carousel.DeleteCommand.Execute(null);
            await Task.Yield();

            Assert.Equal(photosOfTheKind - (deleted ? 1 : 0), m_Repository.GetMeterPhotos(MeterId).Count);
            var alerts = ((HeadEndTests.DialogsRecorder)(object)dialogs).Alerts;
            Assert.Equal(deleted ? null : "Cannot Delete Photo: One \"" + description + "\" photo must remain for this meter.", alerts.SingleOrDefault());
        }

        // The description picker: the last "As Found Meter" photo of a meter that prompts before
        // the read keeps its description; a second one may change; None stores no description.
        [Theory]
        [InlineData("As Found Meter", 1, "Location", "As Found Meter")]
        [InlineData("As Found Meter", 2, "Location", "Location")]
        [InlineData("Location", 1, "None", null)]
        public void ChangingADescriptionFollowsTheMetersRequiredPhotos(string description, int photosOfTheKind, string chosen, string stored)
        {
            Require("prompt");
            for (int i = 0; i < photosOfTheKind; i++)
            {
                m_Repository.InsertPhoto(new Photo(MeterId, PhotoType.AdHoc, "route-r100") { Description = description, Image = new byte[] { 1 } });
            }
            var carousel = NewCarousel(HeadEndTests.DialogsRecorder.Create());
            carousel.LoadPhotos(1);

            carousel.CurrentItem.Description = chosen;
            carousel.SaveChangedPhoto();

            Assert.Equal(stored, m_Repository.GetMeterPhotos(MeterId).Single(photo => photo.Id == carousel.CurrentItem.Model.Id).Description);
        }

        private void Require(string rule)
        {
            var current = m_Manager.CurrentMeterSessionInfo;
            switch (rule)
            {
                case "prompt":
                    current.Meter.PhotoPromptIndicator = PromptIndicator.Before;
                    break;
                case "skip":
                    m_Repository.Insert(new SkipCode { Code = "19", Translation = "Photo of the obstacle", PromptForPhoto = true });
                    m_Repository.RefreshData();
                    current.MeterSession.SkipCode = "19";
                    break;
                case "validation":
                    m_Repository.Insert(new DataCollectorProfile { ProfileDetailName = "Standard", ProfilePropertyName = ProfilePropertyNames.RequirePhotoValidation,
                        ProfilePropertyType = DataCollectorParameterType.Boolean, ProfilePropertyValue = "True" });
                    DataCollectorProfileManager.Default.Initialize();
                    current.MeterSession.ReadMethod = ReadMethod.Manual;
                    current.MeterSession.ReadCode = ReadCodeType.Keyed;
                    break;
            }
        }

        /// <summary>
        /// Taps Take Picture: "captured" once the photo is stored, "camera error" when the camera
        /// failed, else "refused".
        /// </summary>
        private async Task<string> TakePictureAsync(PhotoGridViewModel grid)
        {
            var outcome = new TaskCompletionSource<string>();
            Messenger.Default.Register<PhotoCapturedEvent>(this, _ => outcome.TrySetResult("captured"));
            Messenger.Default.Register<PhotoErrorEvent>(this, _ => outcome.TrySetResult("camera error"));
            try
            {
                grid.TakePictureCommand.Execute(null);
                await Task.WhenAny(outcome.Task, Task.Delay(TimeSpan.FromSeconds(5)));
                // The grid adds the photo when the camera's call returns.
                await Task.Delay(400);
                return outcome.Task.IsCompleted ? outcome.Task.Result : "refused";
            }
            finally
            {
                Messenger.Default.Unregister<PhotoCapturedEvent>(this);
                Messenger.Default.Unregister<PhotoErrorEvent>(this);
            }
        }

        private PhotoGridViewModel NewGrid(IDialogs dialogs)
        {
            return new PhotoGridViewModel(m_NavigationService, m_Repository, m_Manager, Proxy<IImageResizer>(), Proxy<ITelemetryManager>(), dialogs, Proxy<IRadioHelper>());
        }

        private PhotoCarouselViewModel NewCarousel(IDialogs dialogs)
        {
            return new PhotoCarouselViewModel(m_NavigationService, m_Repository, m_Manager, Proxy<IImageResizer>(), Proxy<ITelemetryManager>(), dialogs);
        }

        private static T Proxy<T>() => DispatchProxy.Create<T, CoreTests.DefaultsProxy>();
    }
}
