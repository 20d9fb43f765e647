/*
 * Progress message pairing a category with text prefixed by that category's display description.
 */
using System.ComponentModel.DataAnnotations;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Common.Interfaces
{
    public class OpticalProgressMessage
    {
        /// <summary>
        /// Each member's Display description equals its own name, so the prefix reads like "Warn -
        /// ...".
        /// </summary>
        public enum ProgressMessageType
        {
            [Display(Description = "Info")]
            Info,
            [Display(Description = "Warn")]
            Warn,
            [Display(Description = "Error")]
            Error,
            [Display(Description = "Action")]
            Action,
            [Display(Description = "Debug")]
            Debug,
            [Display(Description = "Status")]
            Status
        }

        public OpticalProgressMessage.ProgressMessageType Type { get; set; }

        public string Message { get; set; }

        public OpticalProgressMessage() { }

        /// <summary>
        /// Defaults the category to Info.
        /// </summary>
        public OpticalProgressMessage(string message) : 
            this(message, OpticalProgressMessage.ProgressMessageType.Info)
        {
        }

        public OpticalProgressMessage(string message, OpticalProgressMessage.ProgressMessageType type)
        {
            // Message stores the prefixed text: type Error with "timeout" gives "Error - timeout".
            // The parameterless constructor skips this, leaving Message null and Type Info, the
            // enum's zero value.
            Message = EnumerationHelper.GetEnumDisplayText<ProgressMessageType>(type) + " - " + message;
            Type = type;
        }
    }
}
