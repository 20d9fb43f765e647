using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Class for a survey control
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyControl : ContentView, IReadingDialog, IReadingDialogComponents
    {
        #region Properties

        public string TitleString { get; set; }
        public string MessageString { get; set; }
        public bool Beep { get; set; }
        public bool Flash { get; set; }
        public bool Vibrate { get; set; }
        public Action OnOk { get; set; }

        /// <summary>
        /// Cleanup gets called when the popup closes
        /// </summary>
        public void Cleanup()
        {
        }
        #endregion

        #region MemuCommand
        /// <summary>
        /// Can Execute Menu Command
        /// </summary>
        public bool CanExecuteMenuCommand => false;

        /// <summary>
        /// Bool to show the navigtion keyboard on this page
        /// </summary>
        public bool ShowNavigationKeyboard => ((RouteDetailViewModel)BindingContext).CurrentModelManager.CurrentMeterSessionInfo.Meter.SurveyModel.IsKeyboardVisible;
        #endregion

        /// <summary>
        /// On Done action
        /// </summary>
        public Action OnDone { get; set; } = () =>
        {
        };

        /// <summary>
        /// Action to execute when cancel button is pressed
        /// </summary>
        public Action OnCancel { get; set; } = () =>
        {
        };

        /// <summary>
        /// Anchored at both ends, so every character must be an ASCII letter or digit. With the
        /// entry's MaxLength of 1, this accepts a single letter or digit.
        /// </summary>
        Regex regex = new Regex("^[A-Za-z0-9]+$");

        /// <summary>
        /// Default constructor
        /// </summary>
        public SurveyControl()
        {
            InitializeComponent();

            // OnDone and OnCancel default to empty actions, so a click before either is assigned
            // does nothing instead of throwing.
            Button1.Clicked += (o, e) =>
            {
                OnDone();
            };

            Button2.Clicked += (o, e) =>
            {
                OnCancel();
            };
        }

        /// <summary>
        /// This is needed on the Android platform. For some reason Android does not recognize a grid
        /// tap will focus the child of the grid. Instead I added a grid tap gesture recognizer to 
        /// pass the tap onto the child
        /// </summary>
        private void OnGridItemTapped(object sender, EventArgs e)
        {
            //Focus first focusable element in the grid
            if (sender.GetType() == typeof(Grid))
            {
                Grid grid = sender as Grid;

                if (grid != null)
                {
                    // The exact type checks do not match subclasses of Picker or NestedListView. A
                    // list view gets focus without ending the scan, and the first Picker found
                    // ends it.
                    foreach (var element in grid.Children)
                    {
                        if (element.GetType() == typeof(NestedListView))
                        {
                            (element as NestedListView).Focus();                            
                        }
                        if (element.GetType() == typeof(Picker))
                        {
                            (element as Picker).Focus();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event handler.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        public void TextChangedAZNumeric_Command(object sender, TextChangedEventArgs e)
        {
            // Setting Text raises TextChanged again, so the handler is detached while the old
            // value is restored. Otherwise the restore would re-enter this method.
            if (!ValidateAZNumeric(e.NewTextValue))
            {
                ((Entry)sender).TextChanged -= TextChangedAZNumeric_Command;
                ((Entry)sender).Text = e.OldTextValue;
                ((Entry)sender).TextChanged += TextChangedAZNumeric_Command;
                NotificationHelper.Stop();
            }
        }

        /// <summary>
        /// Checks that the value is empty or only letters and digits.
        /// </summary>
        /// <param name="newValue">Value to check.</param>
        private bool ValidateAZNumeric(string newValue)
        {
            // Empty and whitespace-only values pass so the entry can be cleared.
            // IsNullOrWhiteSpace alone covers both cases.
            if (String.IsNullOrEmpty(newValue) || String.IsNullOrWhiteSpace(newValue))
            {
                return true;
            }

            if (regex.IsMatch(newValue))
            {
                return true;
            }

            return false;
        }
    }
}
