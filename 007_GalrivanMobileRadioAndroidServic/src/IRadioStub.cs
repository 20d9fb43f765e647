/*
 * Carries IRadio over Binder: a service subclasses IRadioStub to implement the radio commands, and
 * a client obtains a Proxy through AsInterface. Each command is one synchronous transaction. Proxy
 * writes the token and the arguments in a fixed order, and OnTransact reads them back in that
 * order. It then calls the abstract method and replies with an exception header plus the
 * ICommandResult as a binder. The client rebuilds that result through
 * ICommandResultStub.AsInterface, so reading Success or GetError on a remote result is itself
 * another call to the service.
 */
using Android.OS;

namespace Galrivan.Mobile.Radio.AndroidService
{
    public abstract class IRadioStub : Binder, IRadio
    {
        /// <summary>
        /// Token that every Proxy request writes and that EnforceInterface checks; it must be
        /// identical on both sides.
        /// </summary>
        private const string descriptor = "Galrivan.Mobile.Radio.AndroidService.IRadio";
        private const int InterfaceTransaction = 1598968902;

        /// <summary>
        /// Proxy and OnTransact must use the same number for each command; if one side is changed
        /// alone, arguments are parsed for the wrong command.
        /// </summary>
        internal const int TransactionConnect = 1;
        internal const int TransactionAddTwoWayCommand = 2;
        internal const int TransactionStartRead = 3;
        internal const int TransactionStopRead = 4;
        internal const int TransactionDisconnect = 5;
        internal const int TransactionInternalTest = 6;

        public abstract ICommandResult Connect(string device_addr);
        public abstract ICommandResult AddTwoWayCommand(int endpointId, int endpointType, string command, int seqNum, bool setTimeInEndpoint);
        public abstract ICommandResult StartRead();
        public abstract ICommandResult StopRead();
        public abstract ICommandResult Disconnect();
        public abstract ICommandResult InternalTest(int testType, byte[] data);

        /// <summary>
        /// Registers this object under the descriptor so that AsInterface returns it directly for
        /// callers in the same process.
        /// </summary>
        public IRadioStub()
        {
            AttachInterface(this, descriptor);
        }

        /// <summary>
        /// Returns null for a null binder, the local IRadio when one is attached under the
        /// descriptor, and otherwise a Proxy around the binder.
        /// </summary>
        public static IRadio AsInterface(IBinder obj)
        {
            if (obj == null)
            {
                return null;
            }

            IInterface localInterface = obj.QueryLocalInterface(descriptor);
            if (localInterface is IRadio localRadio)
            {
                return localRadio;
            }

            return new Proxy(obj);
        }

        public IBinder AsBinder()
        {
            return this;
        }

        /// <summary>
        /// Turns a null result into a null binder, so the client's AsInterface returns null instead
        /// of the service calling AsBinder on null.
        /// </summary>
        private static IBinder ResultBinder(ICommandResult result)
        {
            return result != null ? result.AsBinder() : null;
        }

        /// <summary>
        /// Handles each command code: it checks the token, reads the arguments, calls the abstract
        /// method, then writes the exception header and the result binder. Descriptor queries are
        /// answered separately, and any other code goes to Binder's default handling.
        /// </summary>
        protected override bool OnTransact(int code, Parcel data, Parcel reply, int flags)
        {
            switch (code)
            {
                case TransactionConnect:
                {
                    data.EnforceInterface(descriptor);
                    // Reads the address string that Proxy.Connect wrote; a null address sent by
                    // the client arrives as null.
                    string deviceAddress = data.ReadString();
                    ICommandResult result = Connect(deviceAddress);
                    reply.WriteNoException();
                    reply.WriteStrongBinder(ResultBinder(result));
                    return true;
                }
                case TransactionAddTwoWayCommand:
                {
                    data.EnforceInterface(descriptor);
                    // Fields are read in exactly the order that Proxy.AddTwoWayCommand writes
                    // them: endpointId, endpointType, command, seqNum, then the flag. Reordering
                    // either side shifts every later read.
                    int endpointId = data.ReadInt();
                    int endpointType = data.ReadInt();
                    string command = data.ReadString();
                    int seqNum = data.ReadInt();
                    // The flag travels as an int: Proxy sends 1 or 0, and any non-zero value
                    // counts as true here, so 1 gives true and 0 gives false.
                    bool setTimeInEndpoint = data.ReadInt() != 0;
                    ICommandResult result = AddTwoWayCommand(endpointId, endpointType, command, seqNum, setTimeInEndpoint);
                    reply.WriteNoException();
                    reply.WriteStrongBinder(ResultBinder(result));
                    return true;
                }
                case TransactionStartRead:
                {
                    data.EnforceInterface(descriptor);
                    ICommandResult result = StartRead();
                    reply.WriteNoException();
                    reply.WriteStrongBinder(ResultBinder(result));
                    return true;
                }
                case TransactionStopRead:
                {
                    data.EnforceInterface(descriptor);
                    ICommandResult result = StopRead();
                    reply.WriteNoException();
                    reply.WriteStrongBinder(ResultBinder(result));
                    return true;
                }
                case TransactionDisconnect:
                {
                    data.EnforceInterface(descriptor);
                    ICommandResult result = Disconnect();
                    reply.WriteNoException();
                    reply.WriteStrongBinder(ResultBinder(result));
                    return true;
                }
                case TransactionInternalTest:
                {
                    data.EnforceInterface(descriptor);
                    int testType = data.ReadInt();
                    // Reads the length-prefixed array written by WriteByteArray into a new array.
                    byte[] testData = data.CreateByteArray();
                    ICommandResult result = InternalTest(testType, testData);
                    reply.WriteNoException();
                    reply.WriteStrongBinder(ResultBinder(result));
                    return true;
                }
                // Answers the descriptor query with only the descriptor string, with no token
                // check and no exception header.
                case InterfaceTransaction:
                    reply.WriteString(descriptor);
                    return true;
            }

            return base.OnTransact(code, data, reply, flags);
        }

        /// <summary>
        /// Client-side IRadio that turns each command into a blocking transaction on remote and
        /// returns the result as an ICommandResult wrapper around the binder in the reply.
        /// </summary>
        public class Proxy : Java.Lang.Object, IRadio
        {
            private IBinder remote;

            public Proxy(IBinder remote)
            {
                this.remote = remote;
            }

            /// <summary>
            /// Returns the remote binder rather than this proxy.
            /// </summary>
            public IBinder AsBinder()
            {
                return remote;
            }

            public string GetInterfaceDescriptor()
            {
                return IRadioStub.descriptor;
            }

            /// <summary>
            /// Writes the token and the address, then blocks on Transact. ReadException rethrows a
            /// remote exception, and the binder in the reply is wrapped as the result. The finally
            /// block recycles both parcels on every path.
            /// </summary>
            public ICommandResult Connect(string device_addr)
            {
                Parcel request = Parcel.Obtain();
                Parcel response = Parcel.Obtain();
                ICommandResult result = null;
                try
                {
                    request.WriteInterfaceToken(IRadioStub.descriptor);
                    request.WriteString(device_addr);
                    remote.Transact(TransactionConnect, request, response, TransactionFlags.None);
                    response.ReadException();
                    result = ICommandResultStub.AsInterface(response.ReadStrongBinder());
                }
                finally
                {
                    response.Recycle();
                    request.Recycle();
                }
                return result;
            }

            /// <summary>
            /// The arguments are written in the order the stub reads them. For example, endpointId
            /// 12, endpointType 3, a command string, seqNum 5 and setTimeInEndpoint true go out as
            /// the ints 12 and 3, the string, then the ints 5 and 1.
            /// </summary>
            public ICommandResult AddTwoWayCommand(int endpointId, int endpointType, string command, int seqNum, bool setTimeInEndpoint)
            {
                Parcel request = Parcel.Obtain();
                Parcel response = Parcel.Obtain();
                ICommandResult result = null;
                try
                {
                    request.WriteInterfaceToken(IRadioStub.descriptor);
                    request.WriteInt(endpointId);
                    request.WriteInt(endpointType);
                    request.WriteString(command);
                    request.WriteInt(seqNum);
                    // The bool is sent as an int, 1 for true and 0 for false, and the stub decodes
                    // it with a non-zero test.
                    request.WriteInt(setTimeInEndpoint ? 1 : 0);
                    remote.Transact(TransactionAddTwoWayCommand, request, response, TransactionFlags.None);
                    response.ReadException();
                    result = ICommandResultStub.AsInterface(response.ReadStrongBinder());
                }
                finally
                {
                    response.Recycle();
                    request.Recycle();
                }
                return result;
            }

            /// <summary>
            /// Same shape as Connect but with no arguments; StartRead, StopRead and Disconnect
            /// differ only in their transaction code.
            /// </summary>
            public ICommandResult StartRead()
            {
                Parcel request = Parcel.Obtain();
                Parcel response = Parcel.Obtain();
                ICommandResult result = null;
                try
                {
                    request.WriteInterfaceToken(IRadioStub.descriptor);
                    remote.Transact(TransactionStartRead, request, response, TransactionFlags.None);
                    response.ReadException();
                    result = ICommandResultStub.AsInterface(response.ReadStrongBinder());
                }
                finally
                {
                    response.Recycle();
                    request.Recycle();
                }
                return result;
            }

            public ICommandResult StopRead()
            {
                Parcel request = Parcel.Obtain();
                Parcel response = Parcel.Obtain();
                ICommandResult result = null;
                try
                {
                    request.WriteInterfaceToken(IRadioStub.descriptor);
                    remote.Transact(TransactionStopRead, request, response, TransactionFlags.None);
                    response.ReadException();
                    result = ICommandResultStub.AsInterface(response.ReadStrongBinder());
                }
                finally
                {
                    response.Recycle();
                    request.Recycle();
                }
                return result;
            }

            public ICommandResult Disconnect()
            {
                Parcel request = Parcel.Obtain();
                Parcel response = Parcel.Obtain();
                ICommandResult result = null;
                try
                {
                    request.WriteInterfaceToken(IRadioStub.descriptor);
                    remote.Transact(TransactionDisconnect, request, response, TransactionFlags.None);
                    response.ReadException();
                    result = ICommandResultStub.AsInterface(response.ReadStrongBinder());
                }
                finally
                {
                    response.Recycle();
                    request.Recycle();
                }
                return result;
            }

            /// <summary>
            /// Sends testType and then the byte array, which the stub reads in that order with
            /// ReadInt and CreateByteArray.
            /// </summary>
            public ICommandResult InternalTest(int testType, byte[] data)
            {
                Parcel request = Parcel.Obtain();
                Parcel response = Parcel.Obtain();
                ICommandResult result = null;
                try
                {
                    request.WriteInterfaceToken(IRadioStub.descriptor);
                    request.WriteInt(testType);
                    request.WriteByteArray(data);
                    remote.Transact(TransactionInternalTest, request, response, TransactionFlags.None);
                    response.ReadException();
                    result = ICommandResultStub.AsInterface(response.ReadStrongBinder());
                }
                finally
                {
                    response.Recycle();
                    request.Recycle();
                }
                return result;
            }
        }
    }
}
