/*
 * Binder wiring for IAndroidService in the usual AIDL shape. A concrete subclass such as
 * AndroidServiceImpl is the service side: OnTransact unpacks each incoming Parcel by its
 * transaction code, calls the abstract method and writes the reply. Clients get an IAndroidService
 * from AsInterface. That is the object itself when caller and service share a process, or
 * otherwise a Proxy that packs the arguments into a Parcel, calls Transact and unpacks the reply.
 * Stub and Proxy must agree on the descriptor, on the transaction codes and on the exact order of
 * values written and read.
 */
using System;
using Android.OS;
using Android.Runtime;

namespace Galrivan.Mobile.Radio.AndroidService
{
    public abstract class IAndroidServiceStub : Binder, IInterface, IAndroidService
    {
        /// <summary>
        /// Token written first into every request and checked by EnforceInterface; it also keys the
        /// local-interface lookup, so both sides must use the identical string.
        /// </summary>
        private const string descriptor = "Galrivan.Mobile.Radio.AndroidService.IAndroidService";

        public IAndroidServiceStub()
        {
            this.AttachInterface(this, descriptor);
        }

        public static IAndroidService AsInterface(IBinder obj)
        {
            if (obj == null)
                return null;
            // Non-null only when the binder lives in this process and was registered through
            // AttachInterface in the constructor, so calls then skip marshalling entirely.
            var iin = obj.QueryLocalInterface(descriptor);
            if (iin != null && iin is IAndroidService)
                return (IAndroidService)iin;

            return new Proxy(obj);
        }

        public IBinder AsBinder()
        {
            return this;
        }

        /// <summary>
        /// Proxy and OnTransact share these constants, so any renumbering must reach both ends at
        /// once.
        /// </summary>
        internal const int TransactionGetDriverVersion = (InterfaceConsts.FirstCallTransaction + 0);

        internal const int TransactionNewRadio = (InterfaceConsts.FirstCallTransaction + 1);


        protected override bool OnTransact(int code, Parcel data, Parcel reply, int flags)
        {
            switch (code)
            {
                case TransactionGetDriverVersion:
                    {
                        data.EnforceInterface(descriptor);

                        var _result = this.GetDriverVersion();

                        reply.WriteNoException();

                        reply.WriteString(_result);

                        return true;
                    }
                case TransactionNewRadio:
                    {
                        data.EnforceInterface(descriptor);

                        // Values are read in the order Proxy.NewRadio writes them: interface
                        // token, then the int, then the callbacks binder.
                        int communicationType = 0;

                        communicationType = data.ReadInt();

                        IRadioCallbacks callbacks = null;

                        callbacks = IRadioCallbacksStub.AsInterface(data.ReadStrongBinder());

                        IRadio _result = this.NewRadio(communicationType, callbacks);

                        reply.WriteNoException();

                        // A null radio is sent as a null binder rather than failing.
                        reply.WriteStrongBinder(_result != null ? _result.AsBinder() : null);
                       
                        return true;
                    }
            }
            // Answers the framework's descriptor query; every other unknown code goes to Binder's
            // default handling.
            if (code == InterfaceConsts.InterfaceTransaction)
            {
                reply.WriteString(descriptor);
                return true;
            }

            return base.OnTransact(code, data, reply, flags);
        }

        public abstract string GetDriverVersion();
        public abstract IRadio NewRadio(int communicationType, IRadioCallbacks callbacks);

        public class Proxy : Java.Lang.Object, IAndroidService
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
                return IAndroidServiceStub.descriptor;
            }
            public string GetDriverVersion()
            {
                var _data = Parcel.Obtain();

                var _reply = Parcel.Obtain();

                string _result = null;
                try
                {
                    _data.WriteInterfaceToken(IAndroidServiceStub.descriptor);

                    // Flag 0 makes this a blocking call that returns only after the service has
                    // filled _reply.
                    this.remote.Transact(IAndroidServiceStub.TransactionGetDriverVersion, _data, _reply, 0);

                    // Rethrows on the client any exception the service recorded in the reply
                    // header, before the result is read.
                    _reply.ReadException();

                    _result = _reply.ReadString();

                }
                finally
                {
                    // Parcels come from a shared pool, so both are returned in finally even when
                    // Transact or a read throws.
                    _reply.Recycle();
                    _data.Recycle();
                }

                return _result;
            }
            public IRadio NewRadio(int communicationType, IRadioCallbacks callbacks)
            {
                var _data = Parcel.Obtain();

                var _reply = Parcel.Obtain();

                IRadio _result = null;
                try
                {
                    _data.WriteInterfaceToken(IAndroidServiceStub.descriptor);

                    _data.WriteInt(communicationType);
                    _data.WriteStrongBinder(callbacks != null ? callbacks.AsBinder() : null);

                    this.remote.Transact(IAndroidServiceStub.TransactionNewRadio, _data, _reply, 0);

                    _reply.ReadException();

                    _result = IRadioStub.AsInterface(_reply.ReadStrongBinder());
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
