using System;

using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Radio.Communication;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public partial class ReadingDialog : ContentView, IReadingDialog, IReadingDialogComponents
    {
        public ReadingDialog()
        {
            InitializeComponent();

            Button1.Text = "Ok";
			// The handler reads OnOk at click time, so assigning OnOk after construction still
			// takes effect.
			Button1.Clicked += ((o, e) =>
			{
				OnOk();
            });
		}

		/// <summary>
		/// Clean up anything that needs to be cleared as the page goes away.
		/// </summary>
		public void Cleanup()
		{
		}

		/// <summary>
		/// Gets or sets the title string.
		/// </summary>
		/// <value>The title string.</value>
		public string TitleString
		{
			get
			{
				// Passes straight through to the Title label; no copy is held here.
				return Title.Text;
			}
			set
			{
				Title.Text = value;
			}
		}

		/// <summary>
		/// Gets or sets the message string.
		/// </summary>
		/// <value>The message string.</value>
		public string MessageString
		{
			get
			{
				return Message.Text;
			}
			set
			{
				Message.Text = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this dialog can execute the
		/// menu command. Used to enable/disable the menu button.
		/// </summary>
		/// <value><c>true</c> if can execute menu command; otherwise, <c>false</c>.</value>
		public bool CanExecuteMenuCommand
		{
			get
			{
				// Always false, so the menu button stays disabled while this dialog shows.
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this dialog
		/// should show the navigation keyboard at the bottom of the screen.
		/// </summary>
		/// <value><c>true</c> if show navigation keyboard; otherwise, <c>false</c>.</value>
		public bool ShowNavigationKeyboard
		{
			get
			{
				// Always true; the navigation keyboard shows beneath this dialog.
				return true;
			}
		}

        #region IReadingDialogComponents implementation

        /// <summary>
        /// Defaults to a no-op so pressing OK before a caller assigns an action does nothing
        /// instead of throwing. Assigning null would throw on click.
        /// </summary>
        public System.Action OnOk { get; set; } = () => { };

        public bool Beep { get; set; }

        public bool Flash { get; set; }

        public bool Vibrate { get; set; }

        #endregion
    }
}
