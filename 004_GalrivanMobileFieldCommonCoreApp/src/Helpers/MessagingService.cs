/*
 * Plain settable option classes for dialogs and toasts. BaseConfig carries the shared text and the
 * beep, vibrate and flash switches. The subclasses add a confirm callback and cancel text, an OK
 * callback, or a toast duration and type.
 */
using System;
using Xamarin.Forms;
namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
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
