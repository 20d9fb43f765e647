using System.Threading.Tasks;
using Galrivan.Mobile.Radio.Diagnostics;

namespace Galrivan.Mobile.Radio.Communication.Commands
{
    public abstract class Command
    {
        protected Command() { }

        /// <summary>
        /// Executes the command asynchronously.
        /// </summary>
        /// <param name="timeout">The maximum allowed time for the command to execute.</param>
        /// <returns>Task.</returns>
        public abstract Task ExecuteAsync(int timeout);
    }
}
