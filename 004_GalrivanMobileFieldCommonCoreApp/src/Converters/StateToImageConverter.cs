using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// Maps a meter session state or a processing direction to an icon. Each image is created once
    /// and then reused from a static cache that all instances share.
    /// </summary>
    internal class StateToImageConverter : IValueConverter
    {
        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The exact type is compared, so a value of any other type falls through to the blank
            // image. A null value throws NullReferenceException.
            if (value.GetType() == typeof(MeterSessionState))
            {
                switch ((MeterSessionState)value)
                {
                    case MeterSessionState.Read_Failed:
                        // The check and the add are not atomic. If two threads add the same key at
                        // once, Add throws.
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.Read_Failed))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.Read_Failed, ImageSourceHelper.FromFile("Done_Meter_with_alarm.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.Read_Failed];
                    case MeterSessionState.Unread:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.Unread))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.Unread, ImageSourceHelper.FromFile("Unread_Meter.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.Unread];
                    case MeterSessionState.Undone_AMR:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.Undone_AMR))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.Undone_AMR, ImageSourceHelper.FromFile("Not_Done_basic_AMR_Meter_HP.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.Undone_AMR];
                    case MeterSessionState.CodedOnly:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.CodedOnly))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.CodedOnly, ImageSourceHelper.FromFile("Skip_Coded_Meter.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.CodedOnly];
                    case MeterSessionState.ManualPrompted:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.ManualPrompted))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.ManualPrompted, ImageSourceHelper.FromFile("Manual_Prompted_Meter.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.ManualPrompted];
                    case MeterSessionState.Undone_ManualPrompted:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.Undone_ManualPrompted))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.Undone_ManualPrompted, ImageSourceHelper.FromFile("Not_Done_Manual_Prompted_Meter_HP.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.Undone_ManualPrompted];
                    case MeterSessionState.UnreadOnDemandRequest:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.UnreadOnDemandRequest))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.UnreadOnDemandRequest, ImageSourceHelper.FromFile("Unread_Meter_with_AAMR.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.UnreadOnDemandRequest];
                    case MeterSessionState.UndoneOnDemandRequest:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.UndoneOnDemandRequest))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.UndoneOnDemandRequest, ImageSourceHelper.FromFile("Not_Done_Meter_with_AAMR_HP.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.UndoneOnDemandRequest];
                    case MeterSessionState.UnreadOnDemandRequestFull:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.UnreadOnDemandRequestFull))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.UnreadOnDemandRequestFull, ImageSourceHelper.FromFile("Unread_Meter_with_Extended_AAMR.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.UnreadOnDemandRequestFull];
                    case MeterSessionState.UndoneOnDemandRequestFull:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.UndoneOnDemandRequestFull))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.UndoneOnDemandRequestFull, ImageSourceHelper.FromFile("Not_Done_Meter_with_AAMR_All_Intervals_With_HP.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.UndoneOnDemandRequestFull];
                    case MeterSessionState.Unread_AMR5Pass:
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.Unread_AMR5Pass))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.Unread_AMR5Pass, ImageSourceHelper.FromFile("Unread_PassbyMeter.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.Unread_AMR5Pass];
                    default:
                        // Every unlisted state, including any new enum member, is cached and shown
                        // under the Read key with the read-meter icon.
                        if (!_meterSessionStateImgs.ContainsKey(MeterSessionState.Read))
                        {
                            _meterSessionStateImgs.Add(MeterSessionState.Read, ImageSourceHelper.FromFile("Read_Meter.png"));
                        }

                        return _meterSessionStateImgs[MeterSessionState.Read];
                }
            }

            if (value.GetType() == typeof(ProcessingDirection))
            {
                // A direction with no case here falls through to the shared blank image.
                switch ((ProcessingDirection)value)
                {
                    case ProcessingDirection.Forward:
                        if (!_processingDirectionImgs.ContainsKey(ProcessingDirection.Forward))
                        {
                            _processingDirectionImgs.Add(ProcessingDirection.Forward, ImageSourceHelper.FromFile("Route_Processing_Direction_Forward.png"));
                        }
                        return _processingDirectionImgs[ProcessingDirection.Forward];
                    case ProcessingDirection.Backward:
                        if (!_processingDirectionImgs.ContainsKey(ProcessingDirection.Backward))
                        {
                            _processingDirectionImgs.Add(ProcessingDirection.Backward, ImageSourceHelper.FromFile("Route_Processing_Direction_Backward.png"));
                        }
                        return _processingDirectionImgs[ProcessingDirection.Backward];
                }
            }
            return _blank;
        }

        // <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #region Private Fields
        /// <summary>
        /// A single shared blank image is returned for every value this converter cannot map.
        /// </summary>
        private static ImageSource _blank = ImageSourceHelper.FromFile("blank24x24.png");
        /// <summary>
        /// These caches are never cleared, so they grow to at most one entry per enum member.
        /// </summary>
        private static Dictionary<MeterSessionState, ImageSource> _meterSessionStateImgs = new Dictionary<MeterSessionState, ImageSource>();
        private static Dictionary<ProcessingDirection, ImageSource> _processingDirectionImgs = new Dictionary<ProcessingDirection, ImageSource>();
        #endregion
    }
}
