/*
 * Sends a meter probe request to a separately installed Android service through a binder
 * transaction and parses the service's answer. ProbeMeter first awaits BindAsync, which starts one
 * bind and lets every caller share one TaskCompletionSource until OnServiceConnected completes it
 * with the binder. The request parcel holds the interface token and then one XML string, sent as
 * the first transaction code; the reply is checked for a remote exception before its string is
 * read. Any failure in binding or in the transaction sets m_Binder to null, so the next call
 * starts a fresh bind.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml;
using Android.App;
using Android.Content;
using Android.OS;
using Galrivan.Mobile.Field.Common.CoreApplication.Optical;
using Galrivan.Mobile.Services.Optical;
using Galrivan.Mobile.Services.Reading;

namespace Galrivan.Mobile.Field.Droid
{
    /// <summary>
    /// The optical service, the program installed beside the app that drives the optical probe,
    /// reached as a bound service: the probe parameters go over as DataContract XML and the
    /// OpticalProbeResult comes back the same way. The service is bound on first use; a call that
    /// cannot reach it throws OpticalServiceConnectionException and unbinds, so the next call binds
    /// the service again.
    /// </summary>
    public class OpticalService : Java.Lang.Object, IOpticalService, IServiceConnection
    {
        private const string ServicePackage = "galrivan.mobile.opticalservice";
        private const string ServiceClass = ServicePackage + ".OpticalProbeService";
        /// <summary>
        /// The interface token written ahead of each request; it must match what the remote service
        /// expects.
        /// </summary>
        private const string Descriptor = ServicePackage + ".IOpticalProbeService";
        /// <summary>
        /// Milliseconds that BindAsync waits for OnServiceConnected before giving up.
        /// </summary>
        private const int BindTimeout = 5000;

        /// <summary>
        /// Bind in progress or finished, shared by all callers. Null means no bind has started, or
        /// the last one failed or was dropped.
        /// </summary>
        private TaskCompletionSource<IBinder> m_Binder;

        public async Task<OpticalProbeResult> ProbeMeter(OpticalProbeParameters parameters)
        {
            IBinder binder = await BindAsync();
            string answer;
            Parcel data = Parcel.Obtain();
            Parcel reply = Parcel.Obtain();
            try
            {
                data.WriteInterfaceToken(Descriptor);
                data.WriteString(Write(parameters));
                binder.Transact(Binder.InterfaceConsts.FirstCallTransaction, data, reply, TransactionFlags.None);
                // ReadException rethrows an exception the service wrote into the reply, so that
                // exception reaches the catch below just like a transport failure.
                reply.ReadException();
                answer = reply.ReadString();
            }
            catch (Exception e)
            {
                // Dropping the binder forces the next probe to bind again. The second argument is
                // true here and on a timeout, but false when the service is missing.
                m_Binder = null;
                throw new OpticalServiceConnectionException("The optical service failed: " + e.Message, true);
            }
            finally
            {
                // Both parcels are recycled on every path, including failure.
                reply.Recycle();
                data.Recycle();
            }
            // Parsing happens outside the try, so a malformed answer throws the serializer's own
            // exception rather than OpticalServiceConnectionException.
            return (OpticalProbeResult)Read(typeof(OpticalProbeResult), answer);
        }

        private async Task<IBinder> BindAsync()
        {
            if (m_Binder == null)
            {
                m_Binder = new TaskCompletionSource<IBinder>();
                var intent = new Intent().SetClassName(ServicePackage, ServiceClass);
                // BindService returns false when the service cannot be found or bound. The field
                // is reset so that a later call tries again.
                if (!Application.Context.BindService(intent, this, Bind.AutoCreate))
                {
                    m_Binder = null;
                    throw new OpticalServiceConnectionException("The optical service is not installed", false);
                }
            }
            Task<IBinder> bound = m_Binder.Task;
            // Callers that arrive while a bind is pending all await the same task, for at most
            // BindTimeout ms. A null binder delivered by the callback also counts as a failure.
            if (await Task.WhenAny(bound, Task.Delay(BindTimeout)) != bound || bound.Result == null)
            {
                m_Binder = null;
                throw new OpticalServiceConnectionException("The optical service did not connect", true);
            }
            return bound.Result;
        }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            // TrySetResult ignores a second connect on a source that is already complete; with no
            // pending bind, the callback is simply dropped.
            m_Binder?.TrySetResult(service);
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            // Clearing the field makes the next ProbeMeter call bind again.
            m_Binder = null;
        }

        private static object Read(Type type, string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                return new DataContractSerializer(type).ReadObject(reader);
            }
        }

        private static string Write(object value)
        {
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
            {
                // The serializer is built for the value's runtime type. Disposing the writer
                // flushes its output into text before ToString reads it.
                new DataContractSerializer(value.GetType()).WriteObject(writer, value);
            }
            return text.ToString();
        }
    }
}
