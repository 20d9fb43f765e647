/*
 * Manages a meter's photo grid. It loads the meter's photos into Photos, exposes twelve fixed
 * slots, Photo1 through Photo12, each with an IsUpdating flag for binding, and captures new photos
 * with the device camera. Any change to Photos, or a PhotoCapturedEvent from the messenger, raises
 * PropertyChanged again for all 24 slot properties so that the grid re-reads them. Initialize has
 * to run before OnAppearing if LoadPhotos is to read the meter it selects. Tapping a slot
 * navigates to the carousel with the 1-based slot number. The static TakePicture overloads are
 * usable from elsewhere and broadcast ReadValueChangedEvent around each capture.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Helpers;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Plugins;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Plugin.Media.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class PhotoGridViewModel : ViewModelBase
    {
        #region Private Variables

        private IRepository m_Repository;
        private IImageResizer m_ImageResizer;
        private IRadioHelper m_RadioHelper;
        private readonly ICurrentModelManager m_CurrentModelManager;
        private ObservableCollection<Photo> m_Photos;
        private string m_Description;

        #endregion Private Variables

        #region Constants
        /// <summary>
        /// These strings are matched against photo descriptions, for example by the delete guards
        /// in PhotoCarouselViewModel, so changing one changes which photos those checks find.
        /// </summary>
        public const string NONE_DESCRIPTION = "None";
        public const string LOCATION_DESCRIPTION = "Location";
        public const string VALIDATION_DESCRIPTION = "Validation";
        public const string TROUBLE_DESCRIPTION = "Trouble";
        public const string TAMPER_DESCRIPTION = "Tamper";
        public const string SKIP_DESCRIPTION = "Skip";
        public const string AS_FOUND_METER_DESCRIPTION = "As Found Meter";
        public const string AS_FOUND_READ_DESCRIPTION = "As Found Read";
        public const string AS_FOUND_ENDPOINT_DESCRIPTION = "As Found Endpoint";
        public const string AS_LEFT_METER_DESCRIPTION = "As Left Meter";
        public const string AS_LEFT_ENDPOINT_DESCRIPTION = "As Left Endpoint";
        #endregion Constants

        #region Constructor

        [PreferredConstructor]
        public PhotoGridViewModel(IMobileNavigationService navigationService, IRepository repository, ICurrentModelManager currentModelManager, IImageResizer imageResizer, ITelemetryManager telemetryManager, IDialogs dialogs, IRadioHelper radioHelper)
            : base(navigationService, telemetryManager, dialogs)
        {
            m_RadioHelper = radioHelper;
            m_Repository = repository;
            m_ImageResizer = imageResizer;
            m_CurrentModelManager = currentModelManager;

            m_Photos = new ObservableCollection<Photo>();

            // The command parameter is a slot number as a string, from "1" to "12". HasValidImage
            // gates taps on empty slots.
            TappedCommand = new Command<string> (param => DoTappedCommand(param), param => HasValidImage(param));

            TakePictureCommand = new Command(async () => await TakePicture());
            // Registered once for the lifetime of the view model, unlike CancelReadAnyEvent, which
            // is tied to appearing and disappearing.
            this.MessengerInstance.Register<PhotoCapturedEvent>(this, HandlePhotoCapturedEvent);
        }

        #endregion Constructor

        public ImageSource WhiteCamera
        {
            get
            {
                return ImageSourceHelper.FromFile("whitecamera.png");
            }
        }

        #region Properties

        /// <summary>
        /// Resolved lazily from SimpleIoc on first use and cached in a static field, so all
        /// instances share one settings object.
        /// </summary>
        private static IAppSettings AppSettings
        {
            get
            {
                if (m_AppSettings == null)
                {
                    m_AppSettings = SimpleIoc.Default.GetInstance<IAppSettings>();
                }
                return m_AppSettings;
            }
        }

        private static IAppSettings m_AppSettings;

        #endregion Properties

        #region Commands

        /// <summary>
        /// A null parameter leaves both the description and the session unchanged. An empty MeterId
        /// keeps the current meter session and updates only the description.
        /// </summary>
        public void Initialize(PhotoGridViewNavigationParam navigationParam)
        {
            if (navigationParam != null)
            {
                m_Description = navigationParam.Description;
                if (!string.IsNullOrEmpty(navigationParam.MeterId))
                {
                    m_CurrentModelManager.SetCurrentMeterSession(navigationParam.MeterId);
                }
            }
        }

        public override async Task OnAppearing()
        {
            // Registered on every appearance and removed in OnDisappearing, so cancel events are
            // handled only while the grid is visible.
            this.MessengerInstance.Register<CancelReadAnyEvent>(this, async (action) =>
            {
                await m_RadioHelper.FinishCancelRadioAsync(action);
            });

            await base.OnAppearing();
            // Runs after base.OnAppearing and reloads from the repository each time the view
            // appears.
            LoadPhotos();
        }

        public override async Task OnDisappearing()
        {
            this.MessengerInstance.Unregister<CancelReadAnyEvent>(this);

            await base.OnDisappearing();
        }

        private void HandlePhotoCapturedEvent(PhotoCapturedEvent photoCapturedEvent)
        {
            // The handler ignores sender and args, so nulls are enough to refresh all slot
            // bindings.
            Photos_CollectionChanged(null, null);
        }

        #endregion Commands
        public ObservableCollection<Photo> Photos
        {
            get { return m_Photos; }
        }

        public Meter Meter
        {
            get
            {
                return m_CurrentModelManager.CurrentMeterSessionInfo.Meter;
            }
        }

        /// <summary>
        /// Reads a handheld parameter and uses 12 when it is not configured. The grid exposes only
        /// twelve slots, so with a larger limit any photos beyond the twelfth have no slot.
        /// </summary>
        public static int MaxPhotos(IRepository repo)
        {
            return repo.DataCollectorCache.GetHandheldParameterValue(DataCollectorParameterNames.Photos_MaximumPhotosPerMeter, 12);
        }

        public void LoadPhotos()
        {
            IsLoading = true;
            // The handler is detached while clearing and refilling, so that each Add does not
            // raise 24 notifications. It is reattached and invoked once at the end, with IsLoading
            // set for the duration.
            m_Photos.CollectionChanged -= Photos_CollectionChanged;
            m_Photos.Clear();
            foreach (var item in m_Repository.GetMeterPhotos(Meter.Id))
            {
                m_Photos.Add(item);
            }            
            m_Photos.CollectionChanged += Photos_CollectionChanged;
            Photos_CollectionChanged(null, null);            
            IsLoading = false;
        }

        void Photos_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("Photo1");
            RaisePropertyChanged("Photo2");
            RaisePropertyChanged("Photo3");
            RaisePropertyChanged("Photo4");
            RaisePropertyChanged("Photo5");
            RaisePropertyChanged("Photo6");
            RaisePropertyChanged("Photo7");
            RaisePropertyChanged("Photo8");
            RaisePropertyChanged("Photo9");
            RaisePropertyChanged("Photo10");
            RaisePropertyChanged("Photo11");
            RaisePropertyChanged("Photo12");
            RaisePropertyChanged("Photo1IsUpdating");
            RaisePropertyChanged("Photo2IsUpdating");
            RaisePropertyChanged("Photo3IsUpdating");
            RaisePropertyChanged("Photo4IsUpdating");
            RaisePropertyChanged("Photo5IsUpdating");
            RaisePropertyChanged("Photo6IsUpdating");
            RaisePropertyChanged("Photo7IsUpdating");
            RaisePropertyChanged("Photo8IsUpdating");
            RaisePropertyChanged("Photo9IsUpdating");
            RaisePropertyChanged("Photo10IsUpdating");
            RaisePropertyChanged("Photo11IsUpdating");
            RaisePropertyChanged("Photo12IsUpdating");
        }


        public void DoTappedCommand(string indexString)
        {
            // int.Parse throws FormatException on a non-numeric parameter. The 1-based slot number
            // is passed on unchanged as the navigation parameter.
            int index = int.Parse(indexString);
            m_NavigationService.NavigateTo("PhotoCarouselView", index);
        }

        public bool HasValidImage(string indexString)
        {
            bool hasValidImage = false;
            // Converts the 1-based slot to a 0-based index. For "3" with two photos, Count 2 is
            // not greater than 2, so the result is false.
            int index = int.Parse(indexString) - 1;
            if (Photos.Count > index)
            {
                hasValidImage = Photos[index].Image != null;
            }
            return hasValidImage;
        }

        private async Task TakePicture()
        {
            // The count limit is checked before the camera setting, so a full grid reports the
            // limit even when the camera is disabled.
            int maxPhotos = MaxPhotos(m_Repository);
            if (Photos.Count >= maxPhotos)
            {
                await Dialogs.AlertAsync(string.Format("You are only allowed {0} photos per meter.  Please delete one or more photos and try again.", maxPhotos), "Error", "Ok");
                return;
            }
            if (!AppSettings.CameraEnabled)
            {
                Dialogs.ShowToast("Please enable the camera in global settings.", "Camera disabled", ToastType.Warn);
                return;
            }
            // Passes the description set by Initialize. awaitUpdate keeps its default of false, so
            // the metadata update may still be running when the photo is added.
            Photo photo = await TakePicture(Meter, m_NavigationService, m_CurrentModelManager, m_ImageResizer, m_TelemetryManager, m_Repository, Dialogs, m_Description);
            // The static method returns a photo marked Error_Not_Taken when no picture is taken or
            // capture fails. Adding a successful photo to m_Photos triggers the slot refresh.
            if (photo == null || photo.PhotoStatus == TakePhotoStatus.Error_Not_Taken)
            {
                return;
            }
            m_Photos.Add(photo);
        }

        /// <summary>
        /// Slots are 1-based and the callers pass 1 through 12. With three photos, index 3 returns
        /// Photos[2] and index 4 returns null.
        /// </summary>
        private Photo GetPhotoAtIndex(int index)
        {
            if (Photos.Count >= index)
            {
                return Photos[index - 1];
            }
            return null;
        }

        #region IsUpdating
        public bool Photo1IsUpdating
        {
            get
            {
                // An empty slot yields null, which the null-coalescing operator turns into false.
                return GetPhotoAtIndex(1)?.IsUpdating ?? false;
            }
        }

        public bool Photo2IsUpdating
        {
            get
            {
                return GetPhotoAtIndex(2)?.IsUpdating ?? false;
            }
        }

        public bool Photo3IsUpdating
        {
            get
            {
                return GetPhotoAtIndex(3)?.IsUpdating ?? false;
            }
        }

        public bool Photo4IsUpdating
        {
            get
            {
                return GetPhotoAtIndex(4)?.IsUpdating ?? false;
            }
        }

        public bool Photo5IsUpdating
        {
            get
            {
                return GetPhotoAtIndex(5)?.IsUpdating ?? false;
            }
        }

        public bool Photo6IsUpdating
        {
            get
            {
                return GetPhotoAtIndex(6)?.IsUpdating ?? false;
            }
        }

        public bool Photo7IsUpdating
        {
            get
            {
                return GetPhotoAtIndex(7)?.IsUpdating ?? false;
            }
        }

        public bool Photo8IsUpdating
        {
            get
            {
                return GetPhotoAtIndex(8)?.IsUpdating ?? false;
            }
        }

        public bool Photo9IsUpdating
        {
            get
            {
                return GetPhotoAtIndex(9)?.IsUpdating ?? false;
            }
        }

        public bool Photo10IsUpdating
        {
            get
            {
                return GetPhotoAtIndex(10)?.IsUpdating ?? false;
            }
        }

        public bool Photo11IsUpdating
        {
            get
            {
                return GetPhotoAtIndex(11)?.IsUpdating ?? false;
            }
        }

        public bool Photo12IsUpdating
        {
            get
            {
                return GetPhotoAtIndex(12)?.IsUpdating ?? false;
            }
        }
        #endregion IsUpdating

        #region Photo
        /// <summary>
        /// Returns null for empty slots. None of the slot properties track changes themselves; they
        /// rely on Photos_CollectionChanged to raise their notifications.
        /// </summary>
        public Photo Photo1
        {
            get
            {
                return GetPhotoAtIndex(1);
            }
        }

        public Photo Photo2
        {
            get
            {
                return GetPhotoAtIndex(2);
            }
        }

        public Photo Photo3
        {
            get
            {
                return GetPhotoAtIndex(3);
            }
        }

        public Photo Photo4
        {
            get
            {
                return GetPhotoAtIndex(4);
            }
        }

        public Photo Photo5
        {
            get
            {
                return GetPhotoAtIndex(5);
            }
        }

        public Photo Photo6
        {
            get
            {
                return GetPhotoAtIndex(6);
            }
        }

        public Photo Photo7
        {
            get
            {
                return GetPhotoAtIndex(7);
            }
        }

        public Photo Photo8
        {
            get
            {
                return GetPhotoAtIndex(8);
            }
        }

        public Photo Photo9
        {
            get
            {
                return GetPhotoAtIndex(9);
            }
        }

        public Photo Photo10
        {
            get
            {
                return GetPhotoAtIndex(10);
            }
        }

        public Photo Photo11
        {
            get
            {
                return GetPhotoAtIndex(11);
            }
        }

        public Photo Photo12
        {
            get
            {
                return GetPhotoAtIndex(12);
            }
        }
        #endregion Photo

        public ICommand TakePictureCommand { get; private set; }

        public ICommand TappedCommand { get; private set; }

        /// <summary>
        /// Resolves every service from SimpleIoc and passes awaitUpdate as true, so the caller
        /// receives the photo only after UpdateMetadata has completed.
        /// </summary>
        public static async Task<Photo> TakePicture(Meter meter, string description)
        {
            return await TakePicture(meter
                , SimpleIoc.Default.GetInstance<IMobileNavigationService>()
                , SimpleIoc.Default.GetInstance<ICurrentModelManager>()
                , SimpleIoc.Default.GetInstance<IImageResizer>()
                , SimpleIoc.Default.GetInstance<ITelemetryManager>()
                , SimpleIoc.Default.GetInstance<IRepository>()
                , SimpleIoc.Default.GetInstance<IDialogs>()
                , description
                , true);                    
        }

        /// <summary>
        /// Never returns null: when no picture is taken or capture fails, it returns a fresh Photo
        /// marked Error_Not_Taken. awaitUpdate decides whether the caller waits for
        /// UpdateMetadata to finish.
        /// </summary>
        public static async Task<Photo> TakePicture(Meter meter
            , IMobileNavigationService navigationService
            , ICurrentModelManager currentModelManager
            , IImageResizer imageResizer
            , ITelemetryManager telemetryManager
            , IRepository repository
            , IDialogs dialog
            , string description = null
            , bool awaitUpdate = false)
        {
            // This is the default result. It is replaced only when the camera returns a file, so
            // cancellation or failure yields this Error_Not_Taken photo.
            Photo Photo = new Photo() { PhotoStatus = TakePhotoStatus.Error_Not_Taken };

            // The handheld photo-size parameter, which defaults to Compressed, chooses the Small
            // or Full plugin size below. Both branches set MaxWidthHeight to 400.
            var m_photosize = repository.DataCollectorCache.GetHandheldParameterValue(DataCollectorParameterNames.Photos_PhotoSize, Galrivan.Mobile.Common.Enumerations.PhotoSize.Compressed);
            try
            {
                // The read is marked dirty before the camera opens. The finally block always sends
                // the matching false event, even when capture throws.
                var readValueChangedEvent = new ReadValueChangedEvent();
                readValueChangedEvent.IsReadDirty = true;

                Messenger.Default.Send(readValueChangedEvent);

                var m_PhotoHelper = new PhotoHelper();

                // The plugin is initialised before availability is checked. An unavailable camera
                // throws, and the catch below records it and sends PhotoErrorEvent.
                await Media.Instance.Initialize();
                if (!Media.Instance.IsCameraAvailable || !Media.Instance.IsTakePhotoSupported)
                {
                    throw new Exception(Resources.Error_CameraUnavailable);
                }

                MediaFile photo;
                if (m_photosize == Galrivan.Mobile.Common.Enumerations.PhotoSize.Compressed)
                {
                    photo = await Media.Instance.TakePhotoAsync(new StoreCameraMediaOptions()
                    {
                        DefaultCamera = CameraDevice.Rear,
                        PhotoSize = Plugin.Media.Abstractions.PhotoSize.Small,
                        SaveToAlbum = false,
                        MaxWidthHeight = 400,
                        Directory = "Photos",
                        Name = "galrivan_mobile.jpg"
                    });
                    // The plugin returns null when the user cancels, leaving Photo as the
                    // Error_Not_Taken default.
                    if (photo != null)
                    {
                        // The new Photo is tied to the meter's Id and RouteId as an AdHoc photo.
                        // Its description is set before the metadata update.
                        Photo = new Photo(meter.Id, PhotoType.AdHoc, meter.RouteId);
                        m_PhotoHelper.SetPhotoDescription(description, Photo, meter, repository, dialog, currentModelManager);
                        if (awaitUpdate)
                        {
                            await m_PhotoHelper.UpdateMetadata(photo, Photo, repository);
                        }
                        else
                        {
                            // This call is not awaited, so the update continues after the method
                            // returns, and any failure in it is not seen by the catch blocks
                            // below.
                            m_PhotoHelper.UpdateMetadata(photo, Photo, repository);
                        }
                    }
                }
                else
                {
                    // Identical to the compressed branch except for requesting the Full plugin
                    // size.
                    var photoFile = await Media.Instance.TakePhotoAsync(new StoreCameraMediaOptions()
                    {
                        DefaultCamera = CameraDevice.Rear,
                        PhotoSize = Plugin.Media.Abstractions.PhotoSize.Full,
                        SaveToAlbum = false,
                        MaxWidthHeight = 400,
                        Directory = "Photos",
                        Name = "galrivan_mobile.jpg"
                    });

                    if (photoFile != null)
                    {
                        Photo = new Photo(meter.Id, PhotoType.AdHoc, meter.RouteId);
                        m_PhotoHelper.SetPhotoDescription(description, Photo, meter, repository, dialog, currentModelManager);
                        if (awaitUpdate)
                        {
                            await m_PhotoHelper.UpdateMetadata(photoFile, Photo, repository);
                        }
                        else
                        {
                            m_PhotoHelper.UpdateMetadata(photoFile, Photo, repository);
                        }
                    }
                }
            }
            catch (TaskCanceledException ex)
            {
                // A cancelled task is recorded, but unlike other errors it sends no
                // PhotoErrorEvent.
                telemetryManager.TrackManagedException(ex, true);
            }
            catch (Exception ex)
            {
                telemetryManager.TrackManagedException(ex, true);

                // Notifies any listener that capture failed. The method still returns the
                // Error_Not_Taken photo.
                Messenger.Default.Send(new PhotoErrorEvent());
            }
            finally
            {
                var changedEvent = new ReadValueChangedEvent();
                changedEvent.IsReadDirty = false;
                Messenger.Default.Send(changedEvent);
            }
            if (Device.RuntimePlatform == "Android")
            {
                // On Android only, the return is held back by 200 ms.
                await Task.Delay(200);
            }
            return Photo;
        }
    }
}
