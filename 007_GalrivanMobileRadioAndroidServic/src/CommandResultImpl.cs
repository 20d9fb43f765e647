/*
 * Wraps the outcome of a command as an ICommandResult, where a null error means success and any
 * other string is the failure text. RunCommand runs an action and returns the shared success
 * instance, or turns a thrown exception into a result holding its type name and message.
 */
using Galrivan.Mobile.Radio.AndroidService.ipc;
using System;

namespace Galrivan.Mobile.Radio.AndroidService
{
    class CommandResultImpl : ICommandResultStub
    {
        private readonly string error;

        public static readonly CommandResultImpl success = new CommandResultImpl(null);

        public static CommandResultImpl fromError(string error)
        {
            return new CommandResultImpl(error);
        }

        public static CommandResultImpl fromException(Exception ex)
        {
            return new CommandResultImpl(ex.GetType().Name + " " + ex.Message);
        }

        CommandResultImpl(string error)
        {
            this.error = error;
        }

        public override string GetError()
        {
            return error;
        }

        public override bool Success()
        {
            // Success depends only on the error being null, so fromError(null) counts as success
            // and an empty string counts as failure.
            return error == null;
        }

        public static ICommandResult RunCommand(Action action)
        {
            try
            {
                action();
                return success;
            }
            catch (Exception ex)
            {
                return fromException(ex);
            }
        }
    }
}
