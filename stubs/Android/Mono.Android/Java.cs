// Stand-in for Mono.Android's Java.* bindings: Java.Lang.Object and exceptions, Java.Util.UUID/Locale,
// Java.IO.File/IOException, Java.Interop attributes; and Android.Runtime / Android.Util bits.
using System;
using System.Globalization;

namespace Java.Lang
{
    /// <summary>
    /// Imitates the Java.* bindings and a few Android.Runtime and Android.Util types as plain .NET
    /// classes with no Java object behind them.
    /// </summary>
    public class Object : IDisposable, Android.Runtime.IJavaObject, Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Always IntPtr.Zero here rather than a JNI reference, and Dispose releases nothing.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
        public override string ToString() => GetType().FullName + "@" + GetHashCode().ToString("x");
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException { public IllegalArgumentException(string message) : base(message) { } }
    public class IllegalStateException : RuntimeException { public IllegalStateException(string message) : base(message) { } }
    public class SecurityException : RuntimeException { public SecurityException(string message) : base(message) { } }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = path; Path = path; }
        public string AbsolutePath { get; }
        public string Path { get; }
    }
}

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        readonly Guid m_Value;
        UUID(Guid value) { m_Value = value; }
        public static UUID FromString(string name) => new UUID(Guid.Parse(name));
        public override bool Equals(object obj) => obj is UUID u && u.m_Value == m_Value;
        public override int GetHashCode() => m_Value.GetHashCode();
        public override string ToString() => m_Value.ToString("D");
    }

    /// <summary>The phone's locale, from the current .NET culture ("en_US" style).</summary>
    public sealed class Locale : Java.Lang.Object
    {
        readonly string m_Name;
        Locale(string name) { m_Name = name; }
        public static Locale Default => new Locale(string.IsNullOrEmpty(CultureInfo.CurrentUICulture.Name) ? "en_US" : CultureInfo.CurrentUICulture.Name.Replace('-', '_'));
        public override string ToString() => m_Name;
    }
}

namespace Java.Interop
{
    public interface IJavaPeerable { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable { IntPtr Handle { get; } }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>Resource ids are fixed at build time here; there are no library ids to update.</summary>
    public static class ResourceIdManager
    {
        static bool s_Updated;
        /// <summary>
        /// Only sets a flag here; no id value changes.
        /// </summary>
        public static void UpdateIdValues() { s_Updated = true; }
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Writes to standard error rather than to logcat, and returns 0 where Android returns the
        /// number of bytes written.
        /// </summary>
        public static int Debug(string tag, string msg) { Console.Error.WriteLine("D/" + tag + ": " + msg); return 0; }
    }
}

namespace System.IO
{
    public static class AndroidExtensions
    {
        /// <summary>Whether a read would return at once without blocking.</summary>
        public static bool IsDataAvailable(this Stream stream)
        {
            if (stream is Android.Bluetooth.BluetoothSocket.SocketStream s) return s.Available > 0;
            return stream.CanSeek && stream.Position < stream.Length;
        }
    }
}
