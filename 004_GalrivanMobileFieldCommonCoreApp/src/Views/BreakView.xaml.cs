/*
 * Shows how long a break has lasted since the page was created. A timer started in the constructor
 * recomputes the elapsed time every 10 ms and posts it to Timerlabel, while the page appearing or
 * disappearing resumes or pauses the ticks.
 */
using System;
using System.Timers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Galrivan.Mobile.Common;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BreakView : TelemetryContentPage<BreakViewModel>
    {
        ICurrentModelManager m_CurrentModelManager;
        String cTimer;
        System.Timers.Timer timer;
        /// <summary>
        /// The field initializer runs before the constructor body, so timing starts when the page
        /// is created.
        /// </summary>
        DateTime TimeBreakTaken = DateTime.Now;

        public BreakView ()
		{
			InitializeComponent();

            StartCountDownTimer();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Pausing loses no time, since each tick recomputes the elapsed time from
            // TimeBreakTaken.
            timer?.Start();
        }

        protected override void OnDisappearing()
        {
            timer?.Stop();
            base.OnDisappearing();
        }

        public void StartCountDownTimer()
        {
            timer = new System.Timers.Timer();
            timer.Interval = 10;
            timer.Elapsed += t_Tick;
            TimeSpan span = DateTime.Now - TimeBreakTaken;
            this.cTimer = span.ToString(@"d' Days 'h' Hours 'm' Minutes 's' Seconds'");
            timer.Start();
        }

        void t_Tick(object sender, EventArgs e)
        {
            TimeSpan span = DateTime.Now - TimeBreakTaken;
            // For example, 1 h 2 min 3 s gives "01:02:03"; whole days are not shown.
            this.cTimer = span.ToString(@"hh\:mm\:ss");
            // Elapsed fires on a thread-pool thread, so the label update is posted to the UI
            // thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                Timerlabel.Text = cTimer;
            });
        }
    }

}
