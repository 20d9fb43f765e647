using System.Collections.Generic;
using System.Linq;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Process-wide stacks of pending views and messages, shared by every caller and not
    /// thread-safe; the last item pushed is the first popped.
    /// </summary>
    public static class ViewNavigationHelper
    {
        #region View Navigation Stack Handling

        internal static Stack<NavigationInfo> viewStack = new Stack<NavigationInfo>();

        /// <summary>
        /// True if we should perform a pop view for the next available view.
        /// </summary>
        public static bool HasItems { get { return viewStack.Any(); } }

        /// <summary>
        /// Pushes a view to the stack.
        /// </summary>
        /// <param name="navigationInfo">View to push on to the stack.</param>
        public static void PushView(NavigationInfo navigationInfo)
        {
            viewStack.Push(navigationInfo);
        }

        /// <summary>
        /// Pops a view off of the view stack.
        /// </summary>
        /// <returns>The navigation info that was popped off of the stack.</returns>
        public static NavigationInfo PopView()
        {
            return viewStack.Pop();
        }

        #endregion

        #region Message Navigation Stack Handling

        internal static Stack<MessageType> messageStack = new Stack<MessageType>();
        
        /// <summary>
        /// True if we should perform a pop message for the next available view.
        /// </summary>
        public static bool HasMessages { get { return messageStack.Any(); } }

        /// <summary>
        /// Pushes a message to the stack.
        /// </summary>
        /// <param name="messageType">Message to push on to the stack.</param>
        public static void PushMessage(MessageType messageType)
        {
            messageStack.Push(messageType);
        }

        /// <summary>
        /// Pops a message off of the message stack.
        /// </summary>
        /// <returns>The message that was popped off of the stack.</returns>
        public static MessageType PopMessage()
        {
            return messageStack.Pop();
        }

        /// <summary>
        /// Only messages are cleared; the view stack stays as it is.
        /// </summary>
        internal static void ClearMessageStack()
        {
            messageStack.Clear();
        }

        #endregion
    }

    
}
