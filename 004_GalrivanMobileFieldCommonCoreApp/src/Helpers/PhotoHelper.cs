/*
 * Guards and applies changes to a meter photo's description label, and finishes storing a captured
 * photo. SetPhotoDescription applies a new label only when the photo has none yet or
 * CanChangeDescription allows it. CanChangeDescription works out which label, if any, the meter
 * currently requires and refuses to relabel the last photo carrying it. UpdateMetadata writes
 * image metadata off the calling thread, inserts the photo, deletes the media file and then
 * broadcasts a capture event.
 */
using System.Threading.Tasks;
using Galrivan.Mobile.Common.Data;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Common.Interfaces;
using Plugin.Media.Abstractions;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public class PhotoHelper
    {
        public bool CanChangeDescription(string description, Photo photo, Meter meter, IRepository m_Repository, IDialogs dialogs, Interfaces.ICurrentModelManager m_CurrentModelManager)
        {
            string requiredDescription;
            // Each case picks the label that must stay on at least one photo; returning true early
            // means no label is required.
            switch (photo.Description)
            {
                case "As Found Meter":
                case "As Left Meter":
                    if (meter.PhotoPromptIndicator == PromptIndicator.Never)
                        return true;
                    // With Before, "As Found Meter" is required, otherwise "As Left Meter"; so
                    // under Before an "As Left Meter" photo fails the equality test below and can
                    // always be relabeled.
                    requiredDescription = meter.PhotoPromptIndicator == PromptIndicator.Before ? "As Found Meter" : "As Left Meter";
                    break;
                case "Skip":
                    if (string.IsNullOrEmpty(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.SkipCode))
                        return true;
                    var skip = m_Repository.CodesCache.GetSkipCode(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.SkipCode);
                    if (!skip.PromptForPhoto)
                        return true;
                    requiredDescription = "Skip";
                    break;
                case "Validation":
                    if (!IsValidationPhotoRequired(m_CurrentModelManager))
                        return true;
                    requiredDescription = "Validation";
                    break;
                default:
                    return true;
            }

            // Blocks the change only when this photo has the required label, the new label differs
            // from it, and the meter has exactly one photo with the required label. Example: relabeling one
            // of two "Skip" photos passes, because the count is 2.
            if (string.Equals(photo.Description, requiredDescription) && !string.Equals(description, requiredDescription) && m_Repository.GetMeterPhotoCountByDescription(photo.MeterId, requiredDescription) == 1)
            {
                // The alert is not awaited, so false is returned while the dialog may still be
                // showing.
                dialogs.AlertAsync($"One \"{requiredDescription}\" photo must remain for this meter.", "Cannot Change Description", "Ok", false, false, false);
                return false;
            }

            return true;
        }

        private bool IsValidationPhotoRequired(Interfaces.ICurrentModelManager m_CurrentModelManager)
        {
            // A validation photo is required only when this profile flag is on (default false),
            // the read method is EMeter and IsMSINotProcessed is false.
            if (DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.PIP_FeatureMeterLocationPhotosID, false))
                    {
                if (m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.ReadMethod.Equals(ReadMethod.EMeter) && !m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.IsMSINotProcessed)
                    return true;
            }
            return false;
        }

        public void SetPhotoDescription(string description, Photo photo, Meter meter, IRepository repository, IDialogs dialog, Interfaces.ICurrentModelManager currentModelManager)
        {
            // A photo with no description takes any label without the check; otherwise the label
            // must differ and pass CanChangeDescription.
            if (photo.Description == null || (!string.Equals(photo.Description, description) && CanChangeDescription(description, photo, meter, repository, dialog, currentModelManager)))
            {
                // "None" clears the label to null, after which the next label is applied without
                // any check.
                if(description == "None")
                    photo.Description = null;
                else
                    photo.Description = description;
            }
            // Status becomes Succeeded even when the change was refused.
            photo.PhotoStatus = TakePhotoStatus.Succeeded;
        }

        public async Task UpdateMetadata(MediaFile mediaFile, Photo photo, IRepository m_Repository)
        {
            // IsUpdating stays true through the metadata write and the insert.
            photo.IsUpdating = true;
            var m_SystemIO = SimpleIoc.Default.GetInstance<Mobile.Common.Interfaces.ISystemIO>();
            await Task.Run(() => ImageHelper.UpdateMetaData(photo, mediaFile));
            m_Repository.Insert(photo);
            // The media file is deleted only after the photo has been inserted.
            m_SystemIO.FileDelete(mediaFile.Path);
            photo.IsUpdating = false;
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new Events.PhotoCapturedEvent());
        }
    }
}
