using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Optical;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Dialogs
{
    /// <summary>
    /// Optical Progress Message Object
    /// </summary>
    public class OpticalProgressMessage
    {
        /// <summary>
        /// Progress Message Type Enum
        /// </summary>
        public enum ProgressMessageType
        {
            /// <summary>
            /// Informational; Used for general messages
            /// </summary>
            [Display(Description="Info")]
            Info,
            /// <summary>
            /// Warning; Used for notitficiations that are not blocking; i.e. Retry warning
            /// </summary>
            [Display(Description="Warn")]
            Warn,
            /// <summary>
            /// Error; Used for notitficiations that are blocking; I.e. Communication error
            /// </summary>
            [Display(Description="Error")]
            Error,
            /// <summary>
            /// Action; This is a notification that action needs to be taken by the a user, I.e. Connect optical probe.
            /// </summary>
            [Display(Description="Action")]
            Action,
            /// <summary>
            /// Debug; Used for debug notifications
            /// </summary>
            [Display(Description="Debug")]
            Debug,
            /// <summary>
            /// Status; Used for status updates
            /// </summary>
            [Display(Description="Status")]
            Status,
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public ProgressMessageType Type { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpticalProgressMessage"/> class.
        /// </summary>
		public OpticalProgressMessage()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpticalProgressMessage"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
		public OpticalProgressMessage(string message) : this(message, ProgressMessageType.Info)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpticalProgressMessage"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="type">The type.</param>
		public OpticalProgressMessage(string message, ProgressMessageType type)
        {
			// The display description of the type goes before the text, so Warn with "Retry" gives
			// "Warn - Retry". A null message leaves just "Warn - ".
			Message = Helpers.EnumHelper.GetEnumDescription<ProgressMessageType>(type) + " - " + message;
            // Type is set after Message and is not used in building it. Setting Type later does
            // not update the prefix.
            Type = type;
        }

    }
}
