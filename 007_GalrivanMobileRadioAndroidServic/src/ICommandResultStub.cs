/*
 * Marshals a command outcome across the binder boundary with the same stub and proxy pattern as
 * the service interface. A server-side subclass answers Success and GetError through OnTransact,
 * while clients receive either the local object or a Proxy from AsInterface. Each proxy call is a
 * separate blocking round trip, so reading both Success and GetError costs two transactions. The
 * descriptor and both transaction codes must match on the two sides.
 */
using System;
using Android.OS;
using Android.Runtime;

namespace Galrivan.Mobile.Radio.AndroidService
{

    public abstract class ICommandResultStub : Binder, IInterface, ICommandResult
    {
        private const string descriptor = "Galrivan.Mobile.Radio.AndroidService.ICommandResult";

        public ICommandResultStub()
        {
            this.AttachInterface(this, descriptor);
        }

        public static ICommandResult AsInterface(IBinder obj)
        {
            if (obj == null)
                return null;
            // A binder in the same process returns the registered object, which avoids Parcel
            // copies.
            var iin = obj.QueryLocalInterface(descriptor);
            if (iin != null && iin is ICommandResult)
                return (ICommandResult)iin;

            return new Proxy(obj);
        }

        public IBinder AsBinder()
        {
            return this;
        }

        internal const int TransactionSuccess = (InterfaceConsts.FirstCallTransaction + 0);

        internal const int TransactionGetError = (InterfaceConsts.FirstCallTransaction + 1);


        protected override bool OnTransact(int code, Parcel data, Parcel reply, int flags)
        {
            switch (code)
            {
                case TransactionSuccess:
                    {
                        data.EnforceInterface(descriptor);

                        bool _result = this.Success();

                        reply.WriteNoException();

                        // The bool is encoded as an int, 1 for true and 0 for false; the proxy
                        // reads any non-zero value as true.
                        reply.WriteInt(_result ? 1 : 0);

                        return true;
                    }
                case TransactionGetError:
                    {
                        data.EnforceInterface(descriptor);

                        string _result = this.GetError();

                        reply.WriteNoException();

                        // A null error string is written as null and reads back as null on the
                        // proxy.
                        reply.WriteString(_result);

                        return true;
                    }
            }
            // Lets the framework query the descriptor for codes outside the switch.
            if (code == InterfaceConsts.InterfaceTransaction)
            {
                reply.WriteString(descriptor);
                return true;
            }

            return base.OnTransact(code, data, reply, flags);
        }

        public abstract bool Success();
        public abstract string GetError();

        public class Proxy : Java.Lang.Object, ICommandResult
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
                return ICommandResultStub.descriptor;
            }
            public bool Success()
            {
                var _data = Parcel.Obtain();

                var _reply = Parcel.Obtain();

                bool _result = false;
                try
                {
                    _data.WriteInterfaceToken(ICommandResultStub.descriptor);

                    // Blocking call with flags 0: it returns only after the remote OnTransact has
                    // written _reply.
                    this.remote.Transact(ICommandResultStub.TransactionSuccess, _data, _reply, 0);

                    // A server-side exception surfaces here, before the int is read.
                    _reply.ReadException();

                    _result = _reply.ReadInt() != 0;

                }
                finally
                {
                    // Recycled in finally so the pooled Parcels are returned even on failure.
                    _reply.Recycle();
                    _data.Recycle();
                }

                return _result;
            }

            public string GetError()
            {
                var _data = Parcel.Obtain();

                var _reply = Parcel.Obtain();

                string _result = null;
                try
                {
                    _data.WriteInterfaceToken(ICommandResultStub.descriptor);

                    this.remote.Transact(ICommandResultStub.TransactionGetError, _data, _reply, 0);

                    // Throws here if the service reported an exception instead of a string.
                    _reply.ReadException();

                    _result = _reply.ReadString();

                }
                finally
                {
                    _reply.Recycle();
                    _data.Recycle();
                }

                return _result;
            }
        }
    }
}
