using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// This is a simple custom control that customizes an imagebutton so that it acts like an Expandable Button
    /// that uses the IsExpanded property to either show the collapse image if true, or the Expand Image if false.
    /// </summary>
    public class ExpandCollapseButton : ImageButton
    {
        public ExpandCollapseButton() : base()
        {
            //initialize image based on the value of IsExpanded
            SetImage();
            // Tapping the button runs this command, which flips IsExpanded.
            FlipExpandFlagCommand = new Command(FlipExpandFlag);
            Command = FlipExpandFlagCommand;
            // Four units on the top, right and bottom, none on the left.
            Margin = new Thickness(0, 4, 4, 4);
        }

        /// <summary>
        /// Property to determine if the control is expanded.
        /// </summary>
        public static BindableProperty IsExpandedProperty =
            BindableProperty.Create("IsExpanded", typeof(bool), typeof(ExpandCollapseButton), false,
                BindingMode.TwoWay, propertyChanged: ExpandPropertyChanged);

        /// <summary>
        /// Getter/setter for IsExpanded
        /// </summary>
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set
            {
                // Setting the value in code refreshes the image here; a binding change goes
                // through ExpandPropertyChanged instead.
                SetValue(IsExpandedProperty, value);
                SetImage();
            }
        }

        public void SetImage()
        {
            // Expanded shows the collapse image; collapsed shows the expand image.
            if (IsExpanded)
                Source = ImageSourceHelper.FromFile("Collapse.png");
            else
                Source = ImageSourceHelper.FromFile("Expand.png");
        }

        /// <summary>
        /// Command that determines the functionality of this control
        /// </summary>
        public System.Windows.Input.ICommand FlipExpandFlagCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Method to actually flip the IsExpanded flag of this control.
        /// </summary>
        public void FlipExpandFlag()
        {
            // Goes through the setter, so the bound value and the image update together.
            IsExpanded = !IsExpanded;
        }

        /// <summary>
        /// When the property changes, this makes sure that the value is set.
        /// </summary>
        /// <param name="bindable">The bindable object being updated.</param>
        /// <param name="oldValue">The old value of the property.</param>
        /// <param name="newValue">The new value of the property.</param>
        public static void ExpandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ExpandCollapseButton)bindable).IsExpanded = (bool)newValue;
        }
    }
}
