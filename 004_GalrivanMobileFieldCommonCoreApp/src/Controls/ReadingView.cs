/*
 * Base for reading dialogs that callers await. Show stores a new TaskCompletionSource, registers
 * this view as the ReadingPanel of the current route details resolved from SimpleIoc, and returns
 * the task. Complete finishes that task with true, and Cancel marks it canceled.
 */
using System;
using System.Threading.Tasks;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Resx;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Ioc;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// SAMUI for Readings we need a Confirmation In which we can wait for this to complete
    /// </summary>
    public class ReadingView : ContentView, IReadingDialog
    {
        /// <summary>
        /// Replaced on each Show call, so Complete and Cancel act on the most recently shown task.
        /// </summary>
        protected TaskCompletionSource<bool> m_Tcs;

        public string MessageString { get; set; }

        public string TitleString { get; set; }

        public bool Beep { get; set; }
        public bool Flash { get; set; }
        public bool Vibrate { get; set; }

        public Action OnOk { get; set; }

        /// <summary>
        /// Protected, so instances come only from subclasses.
        /// </summary>
        protected ReadingView()
        {

        }

        public void Cleanup()
        {
            return;
        }

        /// <summary>
        /// Does nothing before the first Show, because no task source exists yet.
        /// </summary>
        protected void Complete()
        {
            if (this.m_Tcs != null)
            {
                this.m_Tcs.SetResult(true);
            }
        }

        public virtual void Cancel()
        {
            //Dont allow us to do this multiple times...this is actaually true.
            if(!this.m_Tcs.Task.IsCompleted)
                this.m_Tcs.SetCanceled();
        }

        protected virtual Task<bool> Show()
        {
            this.m_Tcs = new TaskCompletionSource<bool>();

            // CurrentRouteDetails must be a RouteDetailViewModel for this cast to succeed.
            ICurrentModelManager currentModelManager = SimpleIoc.Default.GetInstance<ICurrentModelManager>();
            ((RouteDetailViewModel)currentModelManager.CurrentRouteDetails).ReadingPanel = this;

            return this.m_Tcs.Task;
        }

        /// <summary>
        /// Explicit interface property that reads and writes the view's own BindingContext.
        /// </summary>
        object IReadingDialog.BindingContext
        {
            get => base.BindingContext;
            set => base.BindingContext = value;
        }
    }
}
