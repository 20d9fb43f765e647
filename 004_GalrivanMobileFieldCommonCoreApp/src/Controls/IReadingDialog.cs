using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Interface for the control that displays the Reading Dialog
    /// </summary>
    public interface IReadingDialog
    {
        /// <summary>
        /// Gets or sets the title string.
        /// </summary>
        /// <value>The title string.</value>
        string TitleString { get; set; }

        /// <summary>
        /// Gets or sets the message string.
        /// </summary>
        /// <value>The message string.</value>
        string MessageString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [beep].
        /// </summary>
        /// <value><c>true</c> if [beep]; otherwise, <c>false</c>.</value>
        bool Beep { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [vibrate].
        /// </summary>
        /// <value><c>true</c> if [vibrate]; otherwise, <c>false</c>.</value>
        bool Vibrate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [flash].
        /// </summary>
        /// <value><c>true</c> if [flash]; otherwise, <c>false</c>.</value>
        bool Flash { get; set; }

        /// <summary>
        /// Gets or sets the on ok.
        /// </summary>
        /// <value>The on ok.</value>
        Action OnOk { get; set; }

        /// <summary>
        /// Gets or sets the binding context.
        /// </summary>
        /// <value>The binding context.</value>
        /// <remarks>Since this will be enabled later in the method chain, we need a way to define the binding context
        /// In the controls import method</remarks>
        object BindingContext { get; set; }

        /// <summary>
        /// Cleanups this instance. Used to allow the Dispose method the ability
        /// to cleanup the appropriate items
        /// </summary>
        void Cleanup();
    }
}
