using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Control for displaying chart navigation buttons
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartNavigation : Grid
    {
        /// <summary>
        /// Standard constructor
        /// </summary>
        public ChartNavigation()
        {
            InitializeComponent();
        }

        //Fucntion call when previous key is selected and execute the command
        private void PreviousKeyClicked(object sender, EventArgs e)
        {
            // With no command bound, the tap does nothing.
            if (PreviousKeyCommand != null)
            {
                // One command serves both backward buttons, so it tells them apart by the
                // PageChangeType argument.
                PreviousKeyCommand.Execute(PageChangeType.Previous);
            }
        }

        // Function call when next key is selected and excute the command
        private void NextKeyClicked(object sender, EventArgs e)
        {
            if (NextKeyCommand != null)
            {
                // One command serves both forward buttons, so it tells them apart by the
                // PageChangeType argument.
                NextKeyCommand.Execute(PageChangeType.Next);
            }
        }

        // Function call when First key is selected and excute the command as previous with frist page change type
        private void FirstKeyClicked(object sender, EventArgs e)
        {
            // The First button has no command of its own. It reuses PreviousKeyCommand and passes
            // First instead of Previous.
            if (PreviousKeyCommand != null)
            {
                PreviousKeyCommand.Execute(PageChangeType.First);
            }
        }

        // Function call when last key is selected and excute the command as Next with last page change type
        private void LastKeyClicked(object sender, EventArgs e)
        {
            // The Last button has no command of its own. It reuses NextKeyCommand and passes Last
            // instead of Next.
            if (NextKeyCommand != null)
            {
                NextKeyCommand.Execute(PageChangeType.Last);
            }
        }

        #region Properties
        /// <summary>
        /// Bindable Property for PreviousKeyCommand
        /// </summary>
        public static BindableProperty PreviousKeyCommandProperty = BindableProperty.Create("PreviousKeyCommand",
                                                           typeof(ICommand), typeof(ChartNavigation), null, BindingMode.OneWay,
                                                           null, null, (bindable, oldValue, newValue) =>
                                                           {
                                                               // The cast assumes this property is only ever
                                                               // attached to a ChartNavigation, as registered
                                                               // above.
                                                               ChartNavigation view = (ChartNavigation)bindable;
                                                               // The bindable property only copies each new bound
                                                               // value into this plain auto-property, and the click
                                                               // handlers read only the auto-property. Setting
                                                               // PreviousKeyCommand directly in code does not
                                                               // update the bindable value.
                                                               view.PreviousKeyCommand = (ICommand)newValue;
                                                           }, null, null);

        /// <summary>
        /// Property for the previous key command
        /// </summary>
        public ICommand PreviousKeyCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Bindable Property for NextKeyCommand
        /// </summary>
        public static BindableProperty NextKeyCommandProperty = BindableProperty.Create("NextKeyCommand",
                                                          typeof(ICommand), typeof(ChartNavigation), null, BindingMode.OneWay,
                                                          null, null, (bindable, oldValue, newValue) =>
                                                          {
                                                              ChartNavigation view = (ChartNavigation)bindable;
                                                              // Only this auto-property is read on tap. Setting
                                                              // NextKeyCommand directly in code does not update
                                                              // the bindable value.
                                                              view.NextKeyCommand = (ICommand)newValue;
                                                          }, null, null);

        /// <summary>
        /// Property for the next key command
        /// </summary>
        public ICommand NextKeyCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Bindable Property for FirstKeyCommand
        /// </summary>
        public static BindableProperty FirstKeyCommandProperty = BindableProperty.Create("FirstKeyCommand",
                                                           typeof(ICommand), typeof(ChartNavigation), null, BindingMode.OneWay,
                                                           null, null, (bindable, oldValue, newValue) =>
                                                           {
                                                               ChartNavigation view = (ChartNavigation)bindable;
                                                               // Binding FirstKeyCommand replaces
                                                               // PreviousKeyCommand, so whichever of the two was
                                                               // set last drives both the First and Previous
                                                               // buttons. FirstKeyCommand itself is never assigned
                                                               // or read here.
                                                               view.PreviousKeyCommand = (ICommand)newValue;
                                                           }, null, null);

        /// <summary>
        /// Property for the First key command
        /// </summary>
        public ICommand FirstKeyCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Bindable Property for LastKeyCommand
        /// </summary>
        public static BindableProperty LastKeyCommandProperty = BindableProperty.Create("LastKeyCommand",
                                                          typeof(ICommand), typeof(ChartNavigation), null, BindingMode.OneWay,
                                                          null, null, (bindable, oldValue, newValue) =>
                                                          {
                                                              ChartNavigation view = (ChartNavigation)bindable;
                                                              // Binding LastKeyCommand replaces NextKeyCommand, so
                                                              // whichever of the two was set last drives both the
                                                              // Next and Last buttons. LastKeyCommand itself is
                                                              // never assigned or read here.
                                                              view.NextKeyCommand = (ICommand)newValue;
                                                          }, null, null);

        /// <summary>
        /// Property for the Last key command
        /// </summary>
        public ICommand LastKeyCommand
        {
            get;
            set;
        }
        #endregion
    }
}
