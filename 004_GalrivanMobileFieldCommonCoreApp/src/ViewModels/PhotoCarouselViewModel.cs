/*
 * Shows a meter's stored photos one at a time, lets the user delete the current one, and writes
 * edits back through the repository. LoadPhotos fills Photos for the meter of the current session
 * and selects a starting photo by its 1-based position. CurrentItem then feeds DeleteCommand.
 * DeletePhoto runs three guard checks, each refusing to remove the last remaining photo of a
 * required description, and only then asks for confirmation, deletes from storage and the
 * collection, and navigates back. Save writes every photo, while SaveChangedPhoto writes only
 * dirty ones and clears their flag.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class PhotoCarouselViewModel : ViewModelBase
    {
        private IRepository m_Repository;

        /// <summary>
        /// Created once in the constructor and never replaced; LoadPhotos appends to it without
        /// clearing it first.
        /// </summary>
        private ObservableCollection<PhotoViewModel> m_Photos;
        private PhotoViewModel m_CurrentItem;
        private ICommand m_DeleteCommand;
        private readonly ICurrentModelManager m_CurrentModelManager;
        private readonly IImageResizer m_ImageResizer;

        #region Constructors

        [PreferredConstructor]
        public PhotoCarouselViewModel(IMobileNavigationService navigationService, IRepository repository, ICurrentModelManager currentModelManager, IImageResizer imageResizer, ITelemetryManager telemetryManager, IDialogs dialogs)
            : base(navigationService, telemetryManager, dialogs)
        {
            m_Repository = repository;
            m_CurrentModelManager = currentModelManager;
            m_ImageResizer = imageResizer;
            m_Photos = new ObservableCollection<PhotoViewModel>();
            // The command has no CanExecute condition, so the guard checks inside DeletePhoto are
            // the only gate on deletion.
            m_DeleteCommand = new RelayCommand(async () => await DeletePhoto());
        }

        #endregion Constructors

        public ImageSource DeleteIcon
        {
            get
            {
                return ImageSourceHelper.FromFile("DeleteIcon.png");
            }
        }

        #region Commands

        public Meter Meter
        {
            get
            {
                // Read through the current model manager on every access, so it always reflects
                // whichever meter session is current at that moment.
                return m_CurrentModelManager.CurrentMeterSessionInfo.Meter;
            }
        }

        public void LoadPhotos(int startingIndex)
        {
            // Each stored photo is wrapped in a PhotoViewModel that shares this view model's
            // services, repository and dialogs.
            foreach (var item in m_Repository.GetMeterPhotos(Meter.Id))
            {
                Photos.Add(new PhotoViewModel(m_NavigationService, m_CurrentModelManager, m_ImageResizer, m_TelemetryManager, m_Repository, Dialogs, item));
            }

            // startingIndex is 1-based: 1 selects m_Photos[0] and 3 selects m_Photos[2]. A value
            // of 0, a value above the count, or an empty repository result throws
            // ArgumentOutOfRangeException.
            CurrentItem = m_Photos[startingIndex - 1];
        }

        public ObservableCollection<PhotoViewModel> Photos
        {
            get { return m_Photos; }
        }

        /// <summary>
        /// Saves the photo, do not check IsDirty before the call
        /// </summary>
        public void Save()
        {
            // Writes every photo whether or not it changed, and leaves each IsDirty flag as it
            // was.
            foreach (var photo in Photos)
            {
                m_Repository.Update(photo.Model);
            }
        }

        public void SaveChangedPhoto()
        {
            foreach (var photo in Photos)
            {
                // Only dirty photos are written. The flag is cleared after the update, so a second
                // call with no new edits writes nothing.
                if (photo.IsDirty)
                {
                    m_Repository.Update(photo.Model);
                    photo.IsDirty = false;
                }
            }
        }

        public PhotoViewModel CurrentItem
        {
            get { return m_CurrentItem; }
            // Set raises PropertyChanged only when the new value differs from the stored one.
            set { Set(ref m_CurrentItem, value); }
        }

        public ICommand DeleteCommand
        {
            get { return m_DeleteCommand; }
        }

        private PromptIndicator PromptedPhoto
        {
            get
            {
                // Decides below which of the two As Found / As Left descriptions must keep at
                // least one photo.
                return m_CurrentModelManager.CurrentMeterSessionInfo.Meter.PhotoPromptIndicator;
            }
        }

        private bool IsValidationPhotoRequired
        {
            get
            {
                // Reads the profile setting and defaults to false when it is absent.
                var requireValidationPhoto = DataCollectorProfileManager.Default.GetProfilePropertyValue(Galrivan.Mobile.Common.Enumerations.ProfilePropertyNames.RequirePhotoValidation, false);
                if (requireValidationPhoto)
                {
                    // A validation photo is required only for manual reads whose session is not
                    // flagged IsMSINotProcessed.
                    if (m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.ReadMethod.Equals(ReadMethod.Manual) && !m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.IsMSINotProcessed)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private const string CANNOT_DELETE_PHOTO_TITLE = "Cannot Delete Photo";
        /// <summary>
        /// Each guard block follows the same pattern. It compares the current photo's description
        /// with a required description and asks the repository how many photos with that
        /// description the meter has. A count of exactly 1 means the current photo is the last one,
        /// so the method shows an alert and returns. For example, with two "Skip" photos the count
        /// is 2 and the delete proceeds to confirmation.
        /// </summary>
        private async Task DeletePhoto()
        {
            if (IsValidationPhotoRequired)
            {
                // Same text as PhotoGridViewModel.VALIDATION_DESCRIPTION.
                var description = "Validation";
                if (string.Equals(description, CurrentItem.Description) 
                    && m_Repository.GetMeterPhotoCountByDescription(CurrentItem.Model.MeterId, description) == 1)
                {
                    await Dialogs.AlertAsync(string.Format("One \"{0}\" photo must remain for this meter.", description), CANNOT_DELETE_PHOTO_TITLE, "Ok");
                    return;
                }
            }
            if (PromptedPhoto != PromptIndicator.Never)
            {
                // Before maps to "As Found Meter"; any other value that is not Never maps to "As
                // Left Meter".
                string description = (PromptedPhoto == PromptIndicator.Before ? PhotoGridViewModel.AS_FOUND_METER_DESCRIPTION : PhotoGridViewModel.AS_LEFT_METER_DESCRIPTION);
                if (string.Equals(description, CurrentItem.Description)
                     && m_Repository.GetMeterPhotoCountByDescription(CurrentItem.Model.MeterId, description) == 1)
                {
                    await Dialogs.AlertAsync(string.Format("One \"{0}\" photo must remain for this meter.", description), CANNOT_DELETE_PHOTO_TITLE, "Ok");
                    return;
                }
            }

            // Applies only when the session has a non-empty skip code whose cached definition has
            // PromptForPhoto set.
            if (!string.IsNullOrEmpty(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.SkipCode) 
                && m_Repository.CodesCache.GetSkipCode(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.SkipCode).PromptForPhoto)
            {
                var description = PhotoGridViewModel.SKIP_DESCRIPTION;
                if (string.Equals(description, CurrentItem.Description)
                     && m_Repository.GetMeterPhotoCountByDescription(CurrentItem.Model.MeterId, description) == 1)
                {
                    await Dialogs.AlertAsync(string.Format("One \"{0}\" photo must remain for this meter.", description), CANNOT_DELETE_PHOTO_TITLE, "Ok");
                    return;
                }
            }

            // Confirmation comes last, so the user is asked only after every guard has passed.
            if (await Dialogs.ConfirmAsync("Are you sure you want to delete this photo?", "Delete Photo?", "Yes", "No"))
            {
                // The photo is removed from storage first and then from the bound collection,
                // after which GoBack leaves the carousel.
                m_Repository.Delete(CurrentItem.Model);
                Photos.Remove(CurrentItem);
                m_NavigationService.GoBack();
            }
        }
        #endregion Commands
    }
}
