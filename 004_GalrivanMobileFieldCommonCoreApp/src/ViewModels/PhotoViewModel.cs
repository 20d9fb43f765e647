using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Plugin.Media.Abstractions;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class PhotoViewModel : ViewModelBase<Photo>
    {
        //readonly dependencies
        private readonly ICurrentModelManager m_CurrentModelManager;
        private readonly IImageResizer m_ImageResizer;
        private readonly IRepository m_Repository;

        //private members
        private ISystemIO m_SystemIO;
        /// <summary>
        /// Class member.  Indicates photo status, not currently used.
        /// </summary>
        public TakePhotoStatus PhotoStatus {get; set;}

        // Description Values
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

        /// <summary>
        /// Set by the Description setter only when the stored value actually changes.
        /// </summary>
        public bool IsDirty;

        // Used to suppress imaging during image update
        private bool m_IsUpdating;

        public PhotoViewModel(IMobileNavigationService navigationService, ICurrentModelManager currentModelManager,
            IImageResizer imageResizer, ITelemetryManager telemetryManager, IRepository repository, IDialogs dialogs, Photo initialOrder)
                : base(navigationService, telemetryManager, dialogs, initialOrder)
        {
            m_CurrentModelManager = currentModelManager;
            m_ImageResizer = imageResizer;
            m_Repository = repository;
            m_IsUpdating = false;

            m_SystemIO = SimpleIoc.Default.GetInstance<ISystemIO>();
        }

        /// <summary>
        /// Not currently used, always returns 0.
        /// </summary>
        public int Rotation
        {
            get
            {
                return 0;
            }
        }

        // Suppresses imaging during update
        public ImageSource ImageSource
        {
            get
            {
                // Returns null while UpdateMetadata runs, so the view does not read Model.Image
                // while the metadata worker may be changing the model.
                if (IsUpdating)
                    return null;

                // The stream factory builds a new MemoryStream over the bytes each time it is
                // invoked, so every image load reads from position zero.
                if (Model == null || Model.Image == null)
                    return null;

                return ImageSource.FromStream(() => new System.IO.MemoryStream(Model.Image));
            }
        }

        /// <summary>
        /// Gets the meter of the current meter session.
        /// </summary>
        public Meter Meter
        {
            // Reads through the current meter session each time, so it follows whichever session
            // is current when it is read.
            get { return this.m_CurrentModelManager.CurrentMeterSessionInfo.Meter; }
        }

        #region Data Properties - used for data-bindings on the page

        /// <summary>
        /// List of common description for the description picker.
        /// </summary>
        public ObservableCollection<string> CommonDescriptions
        {
            get
            {
                // A new collection is built on every get. The order here is the order shown in the
                // picker, with None first.
                return new ObservableCollection<string> { NONE_DESCRIPTION, LOCATION_DESCRIPTION,
                    VALIDATION_DESCRIPTION, TROUBLE_DESCRIPTION, TAMPER_DESCRIPTION, SKIP_DESCRIPTION,
                    AS_FOUND_METER_DESCRIPTION, AS_FOUND_READ_DESCRIPTION, AS_FOUND_ENDPOINT_DESCRIPTION,
                    AS_LEFT_METER_DESCRIPTION, AS_LEFT_ENDPOINT_DESCRIPTION };
            }
        }

        /// <summary>
        /// Updates to VM changes Model Description.  Can't set to a None value.
        /// </summary>
        public string Description
        {
            get
            {
                return Model.Description;
            }
            set
            {
                // If the Description field hasn't been set before, or
                // has been changed, update it.
                if (Description == null ||
                    (!string.Equals(Description, value) && CanChangeDescription(value)))
                {
                    // None is stored as null. Reading it back gives null, not "None", so the next
                    // set again counts as a first set.
                    if (value == NONE_DESCRIPTION)
                        Model.Description = null; //use null to signify none
                    else
                        Model.Description = value;

                    IsDirty = true;
                }

                // Raise this property changed regardless
                // If we can't change it, we still want to "update" the selection so
                // it can get reset if it was originally selected by the user or a
                // different value was selected initially.
                RaisePropertyChanged(nameof(Description)); 
            }
        }

        /// <summary>
        /// The photo's comments; a change marks the photo for saving.
        /// </summary>
        public string Comments
        {
            get { return Model.Comments; }
            set
            {
                if (!string.Equals(Model.Comments, value))
                {
                    Model.Comments = value;
                    IsDirty = true;
                    RaisePropertyChanged(nameof(Comments));
                }
            }
        }

        /// <summary>
        /// Checks if the existing photo value can be changed to the given value.
        /// </summary>
        /// <param name="description">New value</param>
        /// <returns></returns>
        private bool CanChangeDescription(string description)
        {
            // The check is keyed on the photo's current description, not the new one. Moving a
            // photo onto a required description is never blocked.
            var originalDescription = Description;

            switch (originalDescription)
            {
                case AS_FOUND_METER_DESCRIPTION:
                case AS_LEFT_METER_DESCRIPTION:
                    {
                        // With Never, meter photos are not required, so either meter description
                        // may be changed freely.
                        if (Meter.PhotoPromptIndicator == PromptIndicator.Never)
                            break;
                    }

                    //check that there is at least one meter photo of this kind
                    var meterPhotoDescription = Meter.PhotoPromptIndicator == PromptIndicator.Before ?
                        AS_FOUND_METER_DESCRIPTION : AS_LEFT_METER_DESCRIPTION;

                    // A count of 1 means this is the only stored photo with the required
                    // description. Changing it would leave none, so the change is refused. Keeping
                    // the required value is always allowed.
                    if (string.Equals(originalDescription, meterPhotoDescription) &&
                        !string.Equals(description, meterPhotoDescription) &&
                        m_Repository.GetMeterPhotoCountByDescription(Model.MeterId, meterPhotoDescription) == 1) //this is the last meter photo of this kind
                    {
                        // The alert is shown without awaiting it, and false is returned at once.
                        Dialogs.AlertAsync("One \"" + meterPhotoDescription + "\" photo must remain for this meter.",
                            "Cannot Change Description", "Ok");
                        return false;
                    }
                    break;

                case SKIP_DESCRIPTION:
                    {
                        // Skip photos are required only when the session has a skip code and that
                        // code prompts for a photo. Otherwise the description is free to change.
                        if (string.IsNullOrEmpty(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.SkipCode) ||
                            !AppDataController.Instance.GetSkipCode(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.SkipCode).PromptForPhoto)
                            break;
                    }

                    //check that there is at least one "Skip" photo
                    if (!string.Equals(description, SKIP_DESCRIPTION) &&
                        m_Repository.GetMeterPhotoCountByDescription(Model.MeterId, SKIP_DESCRIPTION) == 1) //this is the last "Skip" photo
                    {
                        Dialogs.AlertAsync("One \"Skip\" photo must remain for this meter.",
                            "Cannot Change Description", "Ok");
                        return false;
                    }
                    break;
                case VALIDATION_DESCRIPTION:
                    {
                        // Validation photos are protected only while IsValidationPhotoRequired
                        // holds.
                        if (!IsValidationPhotoRequired) 
                            break;
                    }

                    //check that there is at least one Validation photo
                    if (!string.Equals(description, VALIDATION_DESCRIPTION) &&
                        m_Repository.GetMeterPhotoCountByDescription(Model.MeterId, VALIDATION_DESCRIPTION) == 1) //this is the last Validation photo
                    {
                        Dialogs.AlertAsync("One \"Validation\" photo must remain for this meter.",
                            "Cannot Change Description", "Ok");
                        return false;
                    }
                    break;
                default:
                    break;
            }

            return true;
        }

        private bool IsValidationPhotoRequired
        {
            get
            {
                // Check if the profile, validation photo, and read method are configured
                if (DataCollectorProfileManager.Default.GetProfilePropertyValue<bool>(ProfilePropertyNames.RequirePhotoValidation))
                {
                    if (m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.ReadMethod.Equals(ReadMethod.Manual) &&
                        !m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.IsMSINotProcessed)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        #endregion



        public bool IsUpdating
        {
            get { return m_IsUpdating; }
            set
            {
                Set(ref m_IsUpdating, value);
            }
        }

        public async Task UpdateMetadata(MediaFile mediaFile)
        {
            // Suppress imaging
            IsUpdating = true;

            // The metadata update runs off the UI thread. The insert that follows waits for it, so
            // the stored photo includes the new metadata.
            await Task.Run(() => 
            {
                ImageHelper.UpdateMetaData(Model, mediaFile);

            });
            m_Repository.InsertPhoto(Model);

            // The captured file is deleted only after the insert returns, so its data is stored
            // before the file is removed.
            m_SystemIO.FileDelete(mediaFile.Path);

            // Cleared before notifying, so listeners that react to the event see the image
            // available again.
            IsUpdating = false;

            // Sent last, after the photo is stored and the captured file is gone.
            MessengerInstance.Send(new PhotoCapturedEvent());
        }
    }
}
