/*
 * Carries IRadioCallbacks over Binder so that the radio side can push received packets to a
 * listener. Proxy sends the packet as a binder reference rather than its fields. The stub turns
 * that binder back into an IPacket through IPacketStub.AsInterface. A listener in another process
 * therefore reads each packet field with further calls back to the sender. AsInterface and the
 * local-object shortcut work as they do in IPacketStub.
 */
using Android.OS;

namespace Galrivan.Mobile.Radio.AndroidService
{
    public abstract class IRadioCallbacksStub : Binder, IRadioCallbacks
    {
        private const string descriptor = "Galrivan.Mobile.Radio.AndroidService.IRadioCallbacks";
        private const int InterfaceTransaction = 1598968902;

        /// <summary>
        /// This is the only callback code, and it must match the code in Proxy.OnPacketReceived.
        /// </summary>
        internal const int TransactionOnPacketReceived = 1;

        public abstract void OnPacketReceived(IPacket packet);

        public IRadioCallbacksStub()
        {
            AttachInterface(this, descriptor);
        }

        public static IRadioCallbacks AsInterface(IBinder obj)
        {
            if (obj == null)
            {
                return null;
            }

            IInterface localInterface = obj.QueryLocalInterface(descriptor);
            if (localInterface is IRadioCallbacks localCallbacks)
            {
                return localCallbacks;
            }

            return new Proxy(obj);
        }

        public IBinder AsBinder()
        {
            return this;
        }

        protected override bool OnTransact(int code, Parcel data, Parcel reply, int flags)
        {
            if (code == TransactionOnPacketReceived)
            {
                data.EnforceInterface(descriptor);
                // A null binder yields a null packet, because IPacketStub.AsInterface returns null
                // for null.
                IPacket packet = IPacketStub.AsInterface(data.ReadStrongBinder());
                // The listener runs on the binder thread that handles the transaction. Because
                // Proxy transacts with flags None rather than one-way, the sender's Transact does
                // not return until the listener finishes.
                OnPacketReceived(packet);
                reply.WriteNoException();
                return true;
            }

            if (code == InterfaceTransaction)
            {
                reply.WriteString(descriptor);
                return true;
            }

            return base.OnTransact(code, data, reply, flags);
        }

        public class Proxy : Java.Lang.Object, IRadioCallbacks
        {
            private IBinder remote;

            public Proxy(IBinder remote)
            {
                this.remote = remote;
            }

            public IBinder AsBinder()
            {
                return remote;
            }

            public string GetInterfaceDescriptor()
            {
                return IRadioCallbacksStub.descriptor;
            }

            /// <summary>
            /// Writes the token and the packet's binder, then waits for the listener's reply;
            /// ReadException rethrows anything the listener side reported.
            /// </summary>
            public void OnPacketReceived(IPacket packet)
            {
                Parcel request = Parcel.Obtain();
                Parcel response = Parcel.Obtain();
                try
                {
                    request.WriteInterfaceToken(IRadioCallbacksStub.descriptor);
                    // A null packet is sent as a null binder and reaches the listener as null.
                    request.WriteStrongBinder(packet != null ? packet.AsBinder() : null);
                    remote.Transact(TransactionOnPacketReceived, request, response, TransactionFlags.None);
                    response.ReadException();
                }
                finally
                {
                    response.Recycle();
                    request.Recycle();
                }
            }
        }
    }
}
