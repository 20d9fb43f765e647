/*
 * Carries IPacket over Android Binder. A service subclasses IPacketStub to serve the packet
 * fields, and a client wraps a received binder in Proxy to read them. AsInterface chooses between
 * the two: it returns the local object when the binder was created in the same process and a Proxy
 * otherwise. Each getter is its own synchronous transaction. Proxy writes the interface token and
 * sends a numbered code, then reads an exception header and one value. OnTransact checks the
 * token, calls the getter, and writes the header and value in that same order.
 */
using Android.OS;

namespace Galrivan.Mobile.Radio.AndroidService
{
    public abstract class IPacketStub : Binder, IPacket
    {
        /// <summary>
        /// Token that every Proxy request writes and that EnforceInterface checks; both sides must
        /// use the identical string or each call is rejected. AttachInterface also registers the
        /// stub under this string for local lookup.
        /// </summary>
        private const string descriptor = "Galrivan.Mobile.Radio.AndroidService.IPacket";
        /// <summary>
        /// Binder's standard interface-descriptor query code; it is answered by writing the
        /// descriptor back with no exception header.
        /// </summary>
        private const int InterfaceTransaction = 1598968902;

        /// <summary>
        /// Proxy and OnTransact must agree on each code number, so renumbering one side alone
        /// routes a call to the wrong getter or to the base handler.
        /// </summary>
        internal const int TransactionGetPacketClass = 1;
        internal const int TransactionGetPacketJson = 2;
        internal const int TransactionGetPacketType = 3;
        internal const int TransactionGetEndpointType = 4;
        internal const int TransactionGetEndpointID = 5;
        internal const int TransactionGetIndex = 6;
        internal const int TransactionGetError = 7;

        public abstract string GetPacketClass();
        public abstract string GetPacketJson();
        public abstract int GetPacketType();
        public abstract int GetEndpointType();
        public abstract long GetEndpointID();
        public abstract long GetIndex();
        public abstract string GetError();

        /// <summary>
        /// Registers this object under the descriptor so that QueryLocalInterface on this binder
        /// returns it, which lets AsInterface skip marshalling for callers in the same process.
        /// </summary>
        public IPacketStub()
        {
            AttachInterface(this, descriptor);
        }

        /// <summary>
        /// Returns null for a null binder, the attached IPacket when one is registered under the
        /// descriptor, and otherwise a new Proxy that forwards every call across the binder.
        /// </summary>
        public static IPacket AsInterface(IBinder obj)
        {
            if (obj == null)
            {
                return null;
            }

            IInterface localInterface = obj.QueryLocalInterface(descriptor);
            if (localInterface is IPacket localPacket)
            {
                return localPacket;
            }

            return new Proxy(obj);
        }

        /// <summary>
        /// The stub is itself the binder, so it can be written straight into a parcel, as
        /// IRadioCallbacksStub.Proxy does with packet.AsBinder().
        /// </summary>
        public IBinder AsBinder()
        {
            return this;
        }

        /// <summary>
        /// Handles an incoming code on a binder thread: each getter case checks the token, calls
        /// the abstract getter, and writes an empty exception header followed by the value.
        /// Returning true marks the code as handled, and any other code goes to Binder's default
        /// handling.
        /// </summary>
        protected override bool OnTransact(int code, Parcel data, Parcel reply, int flags)
        {
            switch (code)
            {
                case TransactionGetPacketClass:
                {
                    // EnforceInterface throws if the caller's token differs, so the getter never
                    // runs for a mismatched interface.
                    data.EnforceInterface(descriptor);
                    string packetClass = GetPacketClass();
                    // The header must come before the value, because Proxy calls ReadException
                    // before it reads the value.
                    reply.WriteNoException();
                    reply.WriteString(packetClass);
                    return true;
                }
                case TransactionGetPacketJson:
                {
                    data.EnforceInterface(descriptor);
                    string packetJson = GetPacketJson();
                    reply.WriteNoException();
                    reply.WriteString(packetJson);
                    return true;
                }
                case TransactionGetPacketType:
                {
                    data.EnforceInterface(descriptor);
                    int packetType = GetPacketType();
                    reply.WriteNoException();
                    // Type codes travel as 32-bit ints, and Proxy reads them with ReadInt; a
                    // mismatched width would shift where the reader is in the parcel.
                    reply.WriteInt(packetType);
                    return true;
                }
                case TransactionGetEndpointType:
                {
                    data.EnforceInterface(descriptor);
                    int endpointType = GetEndpointType();
                    reply.WriteNoException();
                    reply.WriteInt(endpointType);
                    return true;
                }
                case TransactionGetEndpointID:
                {
                    data.EnforceInterface(descriptor);
                    // The endpoint ID and the index are written as 64-bit longs, matching ReadLong
                    // in Proxy.GetEndpointID and Proxy.GetIndex.
                    long endpointId = GetEndpointID();
                    reply.WriteNoException();
                    reply.WriteLong(endpointId);
                    return true;
                }
                case TransactionGetIndex:
                {
                    data.EnforceInterface(descriptor);
                    long index = GetIndex();
                    reply.WriteNoException();
                    reply.WriteLong(index);
                    return true;
                }
                case TransactionGetError:
                {
                    data.EnforceInterface(descriptor);
                    string error = GetError();
                    reply.WriteNoException();
                    reply.WriteString(error);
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
        /// Client-side IPacket that turns each getter into a blocking transaction on remote. It
        /// keeps no packet data, so every call goes back to the serving process.
        /// </summary>
        public class Proxy : Java.Lang.Object, IPacket
        {
            private IBinder remote;

            public Proxy(IBinder remote)
            {
                this.remote = remote;
            }

            /// <summary>
            /// Returns the remote binder rather than this proxy, so passing the proxy onward
            /// forwards the original remote object.
            /// </summary>
            public IBinder AsBinder()
            {
                return remote;
            }

            public string GetInterfaceDescriptor()
            {
                return IPacketStub.descriptor;
            }

            /// <summary>
            /// Obtains two pooled parcels and writes only the token, then transacts with flags None
            /// so the call waits for the reply. ReadException rethrows any exception the remote
            /// side reported before ReadString takes the value.
            /// </summary>
            public string GetPacketClass()
            {
                Parcel request = Parcel.Obtain();
                Parcel response = Parcel.Obtain();
                string result = null;
                try
                {
                    request.WriteInterfaceToken(IPacketStub.descriptor);
                    remote.Transact(TransactionGetPacketClass, request, response, TransactionFlags.None);
                    response.ReadException();
                    result = response.ReadString();
                }
                finally
                {
                    // Runs even when Transact or ReadException throws, returning both parcels to
                    // the pool; neither may be used after recycling.
                    response.Recycle();
                    request.Recycle();
                }
                return result;
            }

            public string GetPacketJson()
            {
                Parcel request = Parcel.Obtain();
                Parcel response = Parcel.Obtain();
                string result = null;
                try
                {
                    request.WriteInterfaceToken(IPacketStub.descriptor);
                    remote.Transact(TransactionGetPacketJson, request, response, TransactionFlags.None);
                    response.ReadException();
                    result = response.ReadString();
                }
                finally
                {
                    response.Recycle();
                    request.Recycle();
                }
                return result;
            }

            /// <summary>
            /// Same round trip as GetPacketClass, except that it reads a 32-bit int written by
            /// WriteInt.
            /// </summary>
            public int GetPacketType()
            {
                Parcel request = Parcel.Obtain();
                Parcel response = Parcel.Obtain();
                int result = 0;
                try
                {
                    request.WriteInterfaceToken(IPacketStub.descriptor);
                    remote.Transact(TransactionGetPacketType, request, response, TransactionFlags.None);
                    response.ReadException();
                    result = response.ReadInt();
                }
                finally
                {
                    response.Recycle();
                    request.Recycle();
                }
                return result;
            }

            public int GetEndpointType()
            {
                Parcel request = Parcel.Obtain();
                Parcel response = Parcel.Obtain();
                int result = 0;
                try
                {
                    request.WriteInterfaceToken(IPacketStub.descriptor);
                    remote.Transact(TransactionGetEndpointType, request, response, TransactionFlags.None);
                    response.ReadException();
                    result = response.ReadInt();
                }
                finally
                {
                    response.Recycle();
                    request.Recycle();
                }
                return result;
            }

            /// <summary>
            /// Reads a 64-bit long, matching WriteLong in the TransactionGetEndpointID case of
            /// OnTransact.
            /// </summary>
            public long GetEndpointID()
            {
                Parcel request = Parcel.Obtain();
                Parcel response = Parcel.Obtain();
                long result = 0L;
                try
                {
                    request.WriteInterfaceToken(IPacketStub.descriptor);
                    remote.Transact(TransactionGetEndpointID, request, response, TransactionFlags.None);
                    response.ReadException();
                    result = response.ReadLong();
                }
                finally
                {
                    response.Recycle();
                    request.Recycle();
                }
                return result;
            }

            public long GetIndex()
            {
                Parcel request = Parcel.Obtain();
                Parcel response = Parcel.Obtain();
                long result = 0L;
                try
                {
                    request.WriteInterfaceToken(IPacketStub.descriptor);
                    remote.Transact(TransactionGetIndex, request, response, TransactionFlags.None);
                    response.ReadException();
                    result = response.ReadLong();
                }
                finally
                {
                    response.Recycle();
                    request.Recycle();
                }
                return result;
            }

            /// <summary>
            /// Uses code 7; the stub answers it with GetError's string after the exception header.
            /// </summary>
            public string GetError()
            {
                Parcel request = Parcel.Obtain();
                Parcel response = Parcel.Obtain();
                string result = null;
                try
                {
                    request.WriteInterfaceToken(IPacketStub.descriptor);
                    remote.Transact(TransactionGetError, request, response, TransactionFlags.None);
                    response.ReadException();
                    result = response.ReadString();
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
