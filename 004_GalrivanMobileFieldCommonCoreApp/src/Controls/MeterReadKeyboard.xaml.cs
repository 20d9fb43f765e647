namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    using System;
    using System.Windows.Input;

    using Data;

    using GalaSoft.MvvmLight.Messaging;

    using Galrivan.Mobile.Common.Enumerations;
    using Galrivan.Mobile.Field.Common.CoreApplication.Events;

    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Meter Read Keyboard
    /// </summary>
    public partial class MeterReadKeyboard : Grid, IMeterReadKeyboard
    {
        #region Bindable Properties
        /// <summary>
        /// The input key command property
        /// </summary>
        public static BindableProperty InputKeyCommandProperty =
            BindableProperty.Create(
                nameof(InputKeyCommand),
                typeof(ICommand),
                typeof(MeterReadKeyboard),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: null,
                propertyChanging: (bindable, oldValue, newValue) =>
                    {
                        ((MeterReadKeyboard)bindable).InputKeyCommand = (ICommand)newValue;
                    });

        /// <summary>
        /// The back key command property
        /// </summary>
        public static BindableProperty BackKeyCommandProperty =
            BindableProperty.Create(
                nameof(BackKeyCommand),
                typeof(ICommand),
                typeof(MeterReadKeyboard),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: null,
                propertyChanging: (bindable, oldValue, newValue) =>
                    {
                        ((MeterReadKeyboard)bindable).BackKeyCommand = (ICommand)newValue;
                    });

        /// <summary>
        /// The done key command property
        /// </summary>
        public static BindableProperty DoneKeyCommandProperty =
            BindableProperty.Create(
                nameof(DoneKeyCommand),
                typeof(ICommand),
                typeof(MeterReadKeyboard),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: null,
                propertyChanging: (bindable, oldValue, newValue) =>
                {
                    ((MeterReadKeyboard)bindable).DoneKeyCommand = (ICommand)newValue;
                });

        /// <summary>
        /// The previous key command property
        /// </summary>
        public static BindableProperty PreviousKeyCommandProperty =
            BindableProperty.Create(
                nameof(PreviousKeyCommand),
                typeof(ICommand),
                typeof(MeterReadKeyboard),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: null,
                propertyChanging: (bindable, oldValue, newValue) =>
                {
                    ((MeterReadKeyboard)bindable).PreviousKeyCommand = (ICommand)newValue;
                });

        /// <summary>
        /// The next key command property
        /// </summary>
        public static BindableProperty NextKeyCommandProperty =
            BindableProperty.Create(
                nameof(NextKeyCommand),
                typeof(ICommand),
                typeof(MeterReadKeyboard),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: null,
                propertyChanging: (bindable, oldValue, newValue) =>
                {
                    ((MeterReadKeyboard)bindable).NextKeyCommand = (ICommand)newValue;
                });

        /// <summary>
        /// The next missed key command property
        /// </summary>
        public static BindableProperty NextMissedKeyCommandProperty =
            BindableProperty.Create(
                nameof(NextMissedKeyCommand),
                typeof(ICommand),
                typeof(MeterReadKeyboard),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: null,
                propertyChanging: (bindable, oldValue, newValue) =>
                {
                    ((MeterReadKeyboard)bindable).NextMissedKeyCommand = (ICommand)newValue;
                });

        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="MeterReadKeyboard"/> class.
        /// </summary>
        public MeterReadKeyboard()
        {
            // Must run before KeyPressed can use DoneButton, because the named field is assigned
            // here from the XAML.
            this.InitializeComponent();
        }

        #region Input Key Command Property
        /// <summary>
        /// Gets or sets the tap command.
        /// </summary>
        /// <value>The MeterReadKeyboard tap command.</value>
        public ICommand InputKeyCommand { get; set; }

        #endregion

        #region Back Key Command Property
        /// <summary>
        /// Gets or sets the back key command.
        /// </summary>
        /// <value>The back key command.</value>
        public ICommand BackKeyCommand { get; set; }

        #endregion

        #region Done Key Command Property
        /// <summary>
        /// Gets or sets the done key command.
        /// </summary>
        /// <value>The done key command.</value>
        public ICommand DoneKeyCommand { get; set; }

        #endregion

        #region Previous Key Command Property
        /// <summary>
        /// Gets or sets the previous key command.
        /// </summary>
        /// <value>The previous key command.</value>
        public ICommand PreviousKeyCommand { get; set; }

        #endregion

        #region Next Key Command Property
        /// <summary>
        /// Gets or sets the next key command.
        /// </summary>
        /// <value>The next key command.</value>
        public ICommand NextKeyCommand { get; set; }

        #endregion

        #region Next Missed Key Command Property
        /// <summary>
        /// Gets or sets the next missed key command.
        /// </summary>
        /// <value>The next missed key command.</value>
        public ICommand NextMissedKeyCommand { get; set; }

        #endregion

        #region Key Press Event
        /// <summary>
        /// Gets or sets a value indicating whether this instance is key press event registered.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is key press event registered; otherwise, <c>false</c>.
        /// </value>
        public bool IsKeyPressEventRegistered { get; set; }

        /// <summary>
        /// Registers the hardware keyboard.
        /// </summary>
        public void RegisterHardwareKeyboard()
        {
            // Guards against a second registration for this instance, which would run KeyPressed
            // twice for every key.
            if (!this.IsKeyPressEventRegistered)
            {
                // The registration stays in force until UnRegisterHardwareKeyboard removes it, so
                // hardware keys keep driving the commands until then.
                Messenger.Default.Register<KeyPressEvent>(this, this.KeyPressed);
            }

            // Set after the check rather than inside it, so the flag is true after any call
            // whether or not registration happened now.
            this.IsKeyPressEventRegistered = true;
        }

        /// <summary>
        /// Unregisters the hardware keyboard.
        /// </summary>
        public void UnRegisterHardwareKeyboard()
        {
            // Removes every KeyPressEvent registration held for this recipient, whatever the flag
            // says. Resetting the flag afterwards lets RegisterHardwareKeyboard register again.
            Messenger.Default.Unregister<KeyPressEvent>(this);
            this.IsKeyPressEventRegistered = false;
        }

        /// <summary>
        /// Keys the pressed method for hardware keys
        /// </summary>
        /// <param name="e">The e.</param>
        public void KeyPressed(KeyPressEvent e)
        {
            // An event already marked handled by another recipient is ignored, so no key is
            // applied twice. Every branch that acts sets Handled so later recipients skip it in
            // turn.
            if (!e.Handled)
            {
                if (e.Key >= Key.Number0 && e.Key <= Key.Number9)
                {
                    // Turns the key code into a single digit string by its offset from Number0, e.g. Number7
                    // - Number0 = 7 gives "7". This relies on Number0 to Number9 being consecutive in the Key
                    // enum, which the range check above also assumes. The string matches the "0"
                    // to "9" CommandParameter values the on-screen buttons send, so the command
                    // gets one shape of input.
                    this.InputKeyCommand?.Execute(((int)e.Key - (int)Key.Number0).ToString());
                    e.Handled = true;
                    return;
                }
                
                if (e.Key >= Key.NumberPad0 && e.Key <= Key.NumberPad9)
                {
                    // Same offset mapping as the top-row digits, so NumberPad7 - NumberPad0 = 7 gives
                    // "7". It likewise assumes NumberPad0 to NumberPad9 are consecutive.
                    this.InputKeyCommand?.Execute(((int)e.Key - (int)Key.NumberPad0).ToString());
                    e.Handled = true;
                    return;
                }

                switch (e.Key)
                {
                    case Key.Back:
                        // Back and Enter send a null parameter, matching BackKeyClicked and
                        // DoneKeyClicked.
                        this.BackKeyCommand?.Execute(null);
                        e.Handled = true;
                        break;
                    case Key.Enter:
                        this.DoneKeyCommand?.Execute(null);
                        e.Handled = true;
                        break;
                    case Key.Left:
                        // Passes the same PageChangeType.Previous as PreviousKeyClicked, so the
                        // command cannot tell the hardware key from a tap.
                        this.PreviousKeyCommand?.Execute(PageChangeType.Previous);
                        e.Handled = true;
                        break;
                    case Key.Right:
                        // Passes the same PageChangeType.Next as NextKeyClicked.
                        this.NextKeyCommand?.Execute(PageChangeType.Next);
                        e.Handled = true;
                        break;
                    case Key.XKey:
                        // Passes the same NextBy.MissedRead as NextMissedKeyClicked.
                        this.NextMissedKeyCommand?.Execute(NextBy.MissedRead);
                        e.Handled = true;
                        break;
                    default:
                        // Unrecognised keys leave Handled false and focus unchanged, so later
                        // recipients of the same event can still act on it.
                        return;
                }

                // Focus moves to DoneButton only after a handled command key (back, enter, left,
                // right, X). Digit keys return earlier and unknown keys return from default, so
                // neither moves focus.
                this.DoneButton.Focus();
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Handles Clicked event on item in the parent and calls appropriate command.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">EventArgs.</param>
        private void InputKeyClicked(object sender, EventArgs e)
        {
            // With no command bound, a tap does nothing and no error is raised. The other click
            // handlers follow the same rule.
            if (this.InputKeyCommand != null)
            {
                // The parameter is the string CommandParameter set in XAML ("0" to "9"). Only
                // digit buttons are wired to this handler, so the cast to Button holds.
                this.InputKeyCommand.Execute(((Button)sender).CommandParameter);
            }
        }

        /// <summary>
        /// Handles Clicked event on item in the parent and calls appropriate command.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">EventArgs.</param>
        private void BackKeyClicked(object sender, EventArgs e)
        {
            if (this.BackKeyCommand != null)
            {
                this.BackKeyCommand.Execute(null);
            }
        }

        /// <summary>
        /// Handles Clicked event on item in the parent and calls appropriate command.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">EventArgs.</param>
        private void DoneKeyClicked(object sender, EventArgs e)
        {
            if (this.DoneKeyCommand != null)
            {
                this.DoneKeyCommand.Execute(null);
            }
        }

        /// <summary>
        /// Handles Clicked event on item in the parent and calls appropriate command.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">EventArgs.</param>
        private void PreviousKeyClicked(object sender, EventArgs e)
        {
            if (this.PreviousKeyCommand != null)
            {
                // This value must stay the same as the one sent for the Left hardware key, or taps
                // and key presses would diverge.
                this.PreviousKeyCommand.Execute(PageChangeType.Previous);
            }
        }

        /// <summary>
        /// Handles Clicked event on item in the parent and calls appropriate command.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">EventArgs.</param>
        private void NextKeyClicked(object sender, EventArgs e)
        {
            if (this.NextKeyCommand != null)
            {
                // This value must stay the same as the one sent for the Right hardware key.
                this.NextKeyCommand.Execute(PageChangeType.Next);
            }
        }

        /// <summary>
        /// Handles Clicked event on item in the parent and calls appropriate command.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">EventArgs.</param>
        private void NextMissedKeyClicked(object sender, EventArgs e)
        {
            if (this.NextMissedKeyCommand != null)
            {
                // This value must stay the same as the one sent for the X hardware key.
                this.NextMissedKeyCommand.Execute(NextBy.MissedRead);
            }
        }
        #endregion
    }
}
