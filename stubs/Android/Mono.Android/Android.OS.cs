// Stand-in for Mono.Android's Android.OS: Handler/Looper on the phone's main loop, Binder with in-process
// transactions, Parcel that really marshals into a byte buffer (binders go in an object table), Build, Vibrator.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using AndroidStandIn;

namespace Android.OS
{
    /// <summary>
    /// Imitates Android.OS in process. Handler and Looper post onto one shared main loop. Binder
    /// and BinderProxy carry transactions as direct calls. Parcel packs values into a growing byte
    /// buffer and keeps binders in a side table. Build and Vibrator report fixed values.
    /// </summary>
    public class Bundle : Java.Lang.Object
    {
    }

    public sealed class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
        public static Looper MyLooper() => MainLoop.IsMainThread ? MainLooper : null;
    }

    public class Handler : Java.Lang.Object
    {
        public Handler() { }
        /// <summary>
        /// The looper argument is ignored here, so every Handler posts to the main loop; Android
        /// runs the messages on the given looper's thread.
        /// </summary>
        public Handler(Looper looper) { }

        public bool Post(Action action) { MainLoop.Post(action, 0); return true; }

        /// <summary>Runs the action on the main loop after delayMillis.</summary>
        public bool PostDelayed(Action action, long delayMillis) { MainLoop.Post(action, delayMillis); return true; }
    }

    public static class SystemClock
    {
        public static long ElapsedRealtime() => MainLoop.Now;
    }

    public enum BuildVersionCodes { Kitkat = 19, Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>This phone runs Android 13.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public class Vibrator : Java.Lang.Object
    {
        /// <summary>
        /// Always true here, whereas Android answers from the device's hardware.
        /// </summary>
        public virtual bool HasVibrator => true;
        /// <summary>The last vibration asked for, in ms (there is no motor here).</summary>
        public long LastVibration { get; private set; }
        public virtual void Vibrate(long milliseconds) { LastVibration = milliseconds; }
    }

    public interface IParcelable { }

    public interface IInterface { IBinder AsBinder(); }

    [Flags] public enum TransactionFlags { None = 0, Oneway = 1 }

    public interface IBinder
    {

        IInterface QueryLocalInterface(string descriptor);
        bool Transact(int code, Parcel data, Parcel reply, TransactionFlags flags);
        string InterfaceDescriptor { get; }
    }

    public class Binder : Java.Lang.Object, IBinder
    {
        IInterface m_Owner;
        string m_Descriptor;

        public static class InterfaceConsts
        {
            public const int FirstCallTransaction = 1;
            public const int LastCallTransaction = 16777215;
            public const int InterfaceTransaction = 1598968902;
        }

        public void AttachInterface(IInterface owner, string descriptor) { m_Owner = owner; m_Descriptor = descriptor; }

        public string InterfaceDescriptor => m_Descriptor;

        public IInterface QueryLocalInterface(string descriptor) => descriptor == m_Descriptor ? m_Owner : null;

        /// <summary>In-process call: the callee reads the data from its start; the caller reads the reply from its start.</summary>
        public bool Transact(int code, Parcel data, Parcel reply, TransactionFlags flags)
        {
            data?.SetDataPosition(0);
            bool handled = OnTransact(code, data, reply, (int)flags);
            reply?.SetDataPosition(0);
            return handled;
        }

        protected virtual bool OnTransact(int code, Parcel data, Parcel reply, int flags)
        {
            if (code == InterfaceConsts.InterfaceTransaction)
            {
                reply.WriteString(m_Descriptor);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A binder of another process: no local interface; each call marshals its data into the other side's
    /// parcel (binders in it become proxies there) and the reply back, and an exception on the other side
    /// comes back written into the reply.
    /// </summary>
    public sealed class BinderProxy : Java.Lang.Object, IBinder
    {
        internal BinderProxy(IBinder remote) { Remote = remote; }
        internal IBinder Remote { get; }

        public string InterfaceDescriptor => Remote.InterfaceDescriptor;
        public IInterface QueryLocalInterface(string descriptor) => null;

        public bool Transact(int code, Parcel data, Parcel reply, TransactionFlags flags)
        {
            var remoteReply = Parcel.Obtain();
            bool handled;
            try
            {
                handled = Remote.Transact(code, data.CrossProcess(), remoteReply, flags);
            }
            catch (Exception e)
            {
                remoteReply = Parcel.Obtain();
                remoteReply.WriteException(e as Java.Lang.Exception ?? new Java.Lang.IllegalStateException(e.GetType().Name + ": " + e.Message));
                handled = true;
            }
            reply?.CopyFrom(remoteReply.CrossProcess());
            reply?.SetDataPosition(0);
            return handled;
        }
    }

    /// <summary>A byte buffer in Android's layout (4-byte aligned, strings as UTF-16 with length), binders by index.</summary>
    public sealed class Parcel : Java.Lang.Object
    {
        MemoryStream m_Data = new MemoryStream();
        readonly List<IBinder> m_Binders = new List<IBinder>();

        Parcel() { }

        /// <summary>
        /// Each call makes a new parcel here, and Recycle only empties it for further use; Android
        /// takes parcels from a pool and returns them to it.
        /// </summary>
        public static Parcel Obtain() => new Parcel();

        /// <summary>This parcel as the other process receives it: the same bytes, each binder as seen from there.</summary>
        internal Parcel CrossProcess()
        {
            var copy = new Parcel();
            m_Data.WriteTo(copy.m_Data);
            copy.m_Data.Position = 0;
            foreach (var b in m_Binders) copy.m_Binders.Add(b is BinderProxy p ? p.Remote : new BinderProxy(b));
            return copy;
        }

        internal void CopyFrom(Parcel other)
        {
            Recycle();
            other.m_Data.WriteTo(m_Data);
            m_Binders.AddRange(other.m_Binders);
        }
        public void Recycle() { m_Data = new MemoryStream(); m_Binders.Clear(); }

        public int DataSize() => (int)m_Data.Length;
        public int DataPosition() => (int)m_Data.Position;
        public void SetDataPosition(int pos) => m_Data.Position = pos;

        void Write(byte[] bytes)
        {
            m_Data.Write(bytes, 0, bytes.Length);
            int pad = (4 - bytes.Length % 4) % 4;
            for (int i = 0; i < pad; i++) m_Data.WriteByte(0);
        }

        byte[] Read(int count)
        {
            var bytes = new byte[count];
            if (m_Data.Read(bytes, 0, count) < count) throw new Java.Lang.RuntimeException("Parcel read past its end");
            m_Data.Position += (4 - count % 4) % 4;
            return bytes;
        }

        public void WriteInt(int val) => Write(BitConverter.GetBytes(val));
        public int ReadInt() => m_Data.Position + 4 > m_Data.Length ? 0 : BitConverter.ToInt32(Read(4), 0);
        public void WriteLong(long val) => Write(BitConverter.GetBytes(val));
        /// <summary>
        /// Reading past the end throws a RuntimeException here, through Read, whereas Android's
        /// readLong gives 0.
        /// </summary>
        public long ReadLong() => BitConverter.ToInt64(Read(8), 0);

        public void WriteString(string val)
        {
            if (val == null) { WriteInt(-1); return; }
            WriteInt(val.Length);
            Write(Encoding.Unicode.GetBytes(val + "\0"));
        }

        public string ReadString()
        {
            int length = ReadInt();
            if (length < 0) return null;
            var bytes = Read((length + 1) * 2);
            return Encoding.Unicode.GetString(bytes, 0, length * 2);
        }

        public void WriteByteArray(byte[] b)
        {
            if (b == null) { WriteInt(-1); return; }
            WriteInt(b.Length);
            Write(b);
        }

        public byte[] CreateByteArray()
        {
            int length = ReadInt();
            return length < 0 ? null : Read(length);
        }

        public void WriteStrongBinder(IBinder val)
        {
            if (val == null) { WriteInt(-1); return; }
            m_Binders.Add(val);
            WriteInt(m_Binders.Count - 1);
        }

        public IBinder ReadStrongBinder()
        {
            int index = ReadInt();
            return index < 0 ? null : m_Binders[index];
        }

        const int StrictModePolicy = 0x42000004;

        public void WriteInterfaceToken(string interfaceName)
        {
            WriteInt(StrictModePolicy);
            WriteString(interfaceName);
        }

        public void EnforceInterface(string interfaceName)
        {
            ReadInt();
            string name = ReadString();
            if (name != interfaceName)
                throw new Java.Lang.SecurityException("Binder invocation to an incorrect interface");
        }

        const int ExceptionSecurity = -1, ExceptionIllegalArgument = -3, ExceptionIllegalState = -5;

        public void WriteNoException() => WriteInt(0);

        public void WriteException(Java.Lang.Exception e)
        {
            // Every exception that is neither a security nor an illegal-argument one is written
            // with the illegal-state code here, unlike Android, which has its own codes for
            // further types such as NullPointerException.
            WriteInt(e is Java.Lang.SecurityException ? ExceptionSecurity
                : e is Java.Lang.IllegalArgumentException ? ExceptionIllegalArgument : ExceptionIllegalState);
            WriteString(e.Message);
        }

        /// <summary>Throws the exception the callee wrote, if any.</summary>
        public void ReadException()
        {
            int code = ReadInt();
            if (code == 0) return;
            string message = ReadString();
            switch (code)
            {
                case ExceptionSecurity: throw new Java.Lang.SecurityException(message);
                case ExceptionIllegalArgument: throw new Java.Lang.IllegalArgumentException(message);
                default: throw new Java.Lang.IllegalStateException(message);
            }
        }
    }
}
