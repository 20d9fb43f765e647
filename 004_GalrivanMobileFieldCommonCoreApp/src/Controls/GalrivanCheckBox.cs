/*
 * Declares a checkbox view as a set of bindable properties (checked state, a command with its
 * parameter, label texts, a bold flag and two colors) plus an OnCheckChanged event. Assigning
 * Checked through the CLR property stores the value with SetValue and then raises OnCheckChanged
 * with the state just stored. CheckedText and UncheckedText fall back to DefaultText whenever
 * their own value is null or empty.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Xamarin does not currently provide a CheckBox out of the box. This class, based off suggested implementation from
    /// https://forums.xamarin.com/discussion/38095/where-is-the-official-checkbox-control can be used in place of any
    /// currently used UI in our app
    /// </summary>
    public class GalrivanCheckBox : View
    {
        /// <summary>
        /// Payload sent with OnCheckChanged; IsChecked holds the value of Checked at the moment the
        /// event fires.
        /// </summary>
        public class CheckChangedArgs : EventArgs
        {
            public bool IsChecked { get; set; }
        }

        /// <summary>
        /// Declared as a plain EventHandler, so handlers must cast the EventArgs to
        /// CheckChangedArgs to read IsChecked.
        /// </summary>
        public event EventHandler OnCheckChanged;

        public object CheckedCommandParameter
        {
            get { return GetValue(CheckedCommandParameterProperty); }
            set { SetValue(CheckedCommandParameterProperty, value); }
        }

        public ICommand CheckedCommand
        {
            get { return (ICommand)GetValue(CheckedCommandProperty); }
            set { SetValue(CheckedCommandProperty, value); }
        }

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            // The event fires on every assignment, even one that repeats the current value. A
            // binding that writes CheckedProperty directly goes through SetValue, not this setter,
            // so it does not raise OnCheckChanged.
            set
            {
                SetValue(CheckedProperty, value);
                FireCheckChange();
            }
        }

        public bool IsBold
        {
            get { return (bool)GetValue(IsBoldProperty); }
            set { SetValue(IsBoldProperty, value); }
        }

        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        public string CheckedText
        {
            get
            {
                string checkedText = (string)GetValue(CheckedTextProperty);
                // Example: with CheckedText left at its empty default and DefaultText set to
                // "Agree", this returns "Agree".
                return string.IsNullOrEmpty(checkedText) ? DefaultText : checkedText;
            }

            set { SetValue(CheckedTextProperty, value); }
        }

        public string UncheckedText
        {
            get
            {
                string uncheckedText = (string)GetValue(UncheckedTextProperty);
                // Same fallback as CheckedText, so one DefaultText can label both states.
                return string.IsNullOrEmpty(uncheckedText) ? DefaultText : uncheckedText;
            }

            set { SetValue(UncheckedTextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public Color DarkModeTextColor
        {
            get { return (Color)GetValue(DarkModeTextColorProperty); }
            set { SetValue(DarkModeTextColorProperty, value); }
        }

        /// <summary>
        /// Public, so callers can raise the event without changing the state; it reads Checked at
        /// call time.
        /// </summary>
        public void FireCheckChange()
        {
            OnCheckChanged?.Invoke(this, new CheckChangedArgs { IsChecked = Checked });
        }

        /// <summary>
        /// Defaults to false; TwoWay lets a bound source receive changes made on the control.
        /// </summary>
        public static BindableProperty CheckedProperty =
            BindableProperty.Create("Checked",
                                    typeof(bool),
                                    typeof(GalrivanCheckBox),
                                    false,
                                    BindingMode.TwoWay);

        public static BindableProperty CheckedCommandProperty =
            BindableProperty.Create("CheckedCommand",
                                    typeof(ICommand),
                                    typeof(GalrivanCheckBox),
                                    null,
                                    BindingMode.OneWay);

        public static BindableProperty CheckedCommandParameterProperty =
            BindableProperty.Create("CheckedCommandParameter",
                                    typeof(object),
                                    typeof(GalrivanCheckBox),
                                    null,
                                    BindingMode.OneWay);

        /// <summary>
        /// Defaults to true, so text is bold unless turned off.
        /// </summary>
        public static BindableProperty IsBoldProperty =
            BindableProperty.Create("IsBold",
                                    typeof(bool),
                                    typeof(GalrivanCheckBox),
                                    true,
                                    BindingMode.OneWay);

        /// <summary>
        /// Empty by default, so with all three texts unset both CheckedText and UncheckedText
        /// return an empty string.
        /// </summary>
        public static BindableProperty DefaultTextProperty =
            BindableProperty.Create("DefaultText",
                                    typeof(string),
                                    typeof(GalrivanCheckBox),
                                    string.Empty,
                                    BindingMode.OneWay);

        public static BindableProperty CheckedTextProperty =
            BindableProperty.Create("CheckedText",
                                    typeof(string),
                                    typeof(GalrivanCheckBox),
                                    string.Empty,
                                    BindingMode.OneWay);

        public static BindableProperty UncheckedTextProperty =
            BindableProperty.Create("UncheckedText",
                                    typeof(string),
                                    typeof(GalrivanCheckBox),
                                    string.Empty,
                                    BindingMode.OneWay);

        public static BindableProperty TextColorProperty =
            BindableProperty.Create("TextColor",
                typeof(Color),
                typeof(GalrivanCheckBox),
                Color.Black,
                BindingMode.OneWay);

        /// <summary>
        /// Defaults to black, the same as TextColor, so both colors match unless one is set.
        /// </summary>
        public static BindableProperty DarkModeTextColorProperty =
            BindableProperty.Create("DarkModeTextColor",
                typeof(Color),
                typeof(GalrivanCheckBox),
                Color.Black,
                BindingMode.OneWay);
    }
}
