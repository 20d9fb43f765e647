/*
 * Picks a status icon for a meter's session state or for a route's processing direction, choosing
 * the branch by the runtime type of the bound value. Each image is loaded through
 * ImageSourceHelper only the first time its state is asked for and is then held in static
 * dictionaries, so every converter instance shares one cache for the life of the process. Values
 * of any other type, and directions other than the two listed, get one shared blank image.
 * Converting back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    internal class StateToImageConverter : IValueConverter
    {
        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // GetType needs a non-null value; a null binding value throws here before any branch
            // is chosen.
            if (value.GetType() == typeof(MeterSessionState))
            {
                // Every case follows the same pattern: look the state up, add the loaded image on
                // a miss, then return the cached entry. A second call for the same state returns
                // the same ImageSource object without loading the file again.
                switch ((MeterSessionState)value)
                {
                    case MeterSessionState.ReadAlarm:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.ReadAlarm))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.ReadAlarm, ImageSourceHelper.FromFile("Done_Meter_with_alarm.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.ReadAlarm];
                    case MeterSessionState.Unread:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.Unread))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.Unread, ImageSourceHelper.FromFile("Unread_Meter.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.Unread];
                    case MeterSessionState.UnreadPriority:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.UnreadPriority))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.UnreadPriority, ImageSourceHelper.FromFile("Not_Done_basic_AMR_Meter_HP.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.UnreadPriority];
                    case MeterSessionState.Skipped:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.Skipped))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.Skipped, ImageSourceHelper.FromFile("Skip_Coded_Meter.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.Skipped];
                    case MeterSessionState.UnreadManual:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.UnreadManual))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.UnreadManual, ImageSourceHelper.FromFile("Manual_Prompted_Meter.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.UnreadManual];
                    case MeterSessionState.UnreadPriorityManual:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.UnreadPriorityManual))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.UnreadPriorityManual, ImageSourceHelper.FromFile("Not_Done_Manual_Prompted_Meter_HP.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.UnreadPriorityManual];
                    // The required two-way states and their extended forms, each with a priority
                    // variant, map to four different files, so each has its own cache entry.
                    case MeterSessionState.UnreadRequired2Way:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.UnreadRequired2Way))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.UnreadRequired2Way, ImageSourceHelper.FromFile("Unread_Meter_with_AAMR.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.UnreadRequired2Way];
                    case MeterSessionState.UnreadPriorityRequired2Way:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.UnreadPriorityRequired2Way))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.UnreadPriorityRequired2Way, ImageSourceHelper.FromFile("Not_Done_Meter_with_AAMR_HP.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.UnreadPriorityRequired2Way];
                    case MeterSessionState.UnreadRequiredExtended2Way:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.UnreadRequiredExtended2Way))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.UnreadRequiredExtended2Way, ImageSourceHelper.FromFile("Unread_Meter_with_Extended_AAMR.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.UnreadRequiredExtended2Way];
                    case MeterSessionState.UnreadPriorityRequiredExtended2Way:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.UnreadPriorityRequiredExtended2Way))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.UnreadPriorityRequiredExtended2Way, ImageSourceHelper.FromFile("Not_Done_Meter_with_AAMR_All_Intervals_With_HP.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.UnreadPriorityRequiredExtended2Way];
                    case MeterSessionState.UnreadPassbyMeter:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.UnreadPassbyMeter))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.UnreadPassbyMeter, ImageSourceHelper.FromFile("Unread_PassbyMeter.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.UnreadPassbyMeter];
                    // Any state not listed above, Read included, falls here and is cached under
                    // the Read key, so all such states share one Read_Meter entry. A new state
                    // that needs its own icon must have its own case above this one.
                    default:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.Read))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.Read, ImageSourceHelper.FromFile("Read_Meter.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.Read];
                }
            }

            // This check is reached only when the value was not a MeterSessionState, because that
            // branch returns in every case.
            if (value.GetType() == typeof(ProcessingDirection))
            {
                // Directions other than FrontToBack and BackToFront match no case and drop out of
                // the switch to the blank image.
                switch ((ProcessingDirection)value)
                {
                    case ProcessingDirection.FrontToBack:
                        if (!_processingDirectionImgs.ContainsKey(ProcessingDirection.FrontToBack))
                        {
                            _processingDirectionImgs.Add(ProcessingDirection.FrontToBack, ImageSourceHelper.FromFile("Route_Processing_Direction_Forward.png"));
                        }
                        return _processingDirectionImgs[ProcessingDirection.FrontToBack];
                    case ProcessingDirection.BackToFront:
                        if (!_processingDirectionImgs.ContainsKey(ProcessingDirection.BackToFront))
                        {
                            _processingDirectionImgs.Add(ProcessingDirection.BackToFront, ImageSourceHelper.FromFile("Route_Processing_Direction_Backward.png"));
                        }
                        return _processingDirectionImgs[ProcessingDirection.BackToFront];
                }
            }
            // Reached for values of any other type and for unlisted directions; the same static
            // blank ImageSource is returned each time.
            return _blank;
        }

        // <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #region Private Fields
        /// <summary>
        /// Loaded once, when the static fields are initialized before first use, unlike the
        /// per-state images, which load on demand.
        /// </summary>
        private static ImageSource _blank = ImageSourceHelper.FromFile("blank24x24.png");
        /// <summary>
        /// Lazy per-state cache keyed by MeterSessionState and shared by every converter instance.
        /// Entries are only added, never removed or replaced.
        /// </summary>
        private static Dictionary<MeterSessionState, ImageSource> _meterSessionStateImgs = new Dictionary<MeterSessionState, ImageSource>();
        /// <summary>
        /// Same lazy cache for the two ProcessingDirection images; an entry appears only after its
        /// direction is first converted.
        /// </summary>
        private static Dictionary<ProcessingDirection, ImageSource> _processingDirectionImgs = new Dictionary<ProcessingDirection, ImageSource>();
        #endregion
    }
}
