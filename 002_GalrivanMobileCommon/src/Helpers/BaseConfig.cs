/*
 * Plain option holders for user dialogs: BaseConfig carries the shared message, title and OK text
 * plus the beep, vibrate and flash switches, and the subclasses add the confirm, alert and toast
 * settings.
 */
using System;

namespace Galrivan.Mobile.Common.Helpers
{
    public class BaseConfig
    {
        public string Message { get; set; }
        public string Title { get; set; }
        public string OkText { get; set; }
        public bool Beep { get; set; }
        public bool Vibrate { get; set; }
        public bool Flash { get; set; }
    }

    public class ConfirmConfig : BaseConfig
    {
        public string CancelText { get; set; }
        public Action<bool> OnConfirm { get; set; }
    }

    public class AlertConfig : BaseConfig
    {
        public Action OnOk { get; set; }
    }

    public class ToastConfigWrapper : BaseConfig
    {
        public int DurationMs { get; set; }
        public ToastType ToastType { get; set; }
    }
}
