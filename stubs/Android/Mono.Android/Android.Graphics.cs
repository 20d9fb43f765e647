// Stand-in for Mono.Android's Android.Graphics (+ .Drawables), Android.Media, Android.Provider: bitmaps decoded and
// encoded for real (StbImageSharp / StbImageWriteSharp), colours, typefaces from assets, a media player that
// reads the length of the app's raw WAV sounds (there is no speaker here).
using System;
using System.IO;
using Android.Content;
using AndroidStandIn;

namespace Android.Graphics
{
    public struct Color
    {
        public byte A, R, G, B;
        public Color(int r, int g, int b, int a) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
        public Color(int argb) { A = (byte)(argb >> 24); R = (byte)(argb >> 16); G = (byte)(argb >> 8); B = (byte)argb; }
        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;
        public static Color Transparent => new Color(0, 0, 0, 0);
        public static Color Black => new Color(0, 0, 0, 255);
        public static Color White => new Color(255, 255, 255, 255);
        public static implicit operator int(Color c) => c.ToArgb();
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode { Clear, Src, Dst, SrcOver, DstOver, SrcIn, DstIn, SrcOut, DstOut, SrcAtop, DstAtop, Xor, Multiply, Screen }
    }

    public class Typeface : Java.Lang.Object
    {
        Typeface(string name) { Name = name; }
        public string Name { get; }
        public static Typeface Default { get; } = new Typeface("sans-serif");

        /// <summary>A font file of the app's assets; throws when the asset is missing, as Android does.</summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            using (mgr.Open(path)) { }
            return new Typeface(path);
        }
    }

    public class Matrix : Java.Lang.Object
    {
        /// <summary>Rotation in degrees (the only transform the app asks for).</summary>
        public float Rotation { get; private set; }
        public bool PostRotate(float degrees) { Rotation = (Rotation + degrees) % 360; return true; }
    }

    /// <summary>RGBA pixels.</summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        byte[] m_Pixels;
        Bitmap(int width, int height, byte[] pixels) { Width = width; Height = height; m_Pixels = pixels; }

        public int Width { get; }
        public int Height { get; }

        public enum CompressFormat { Jpeg, Png, Webp }

        internal static Bitmap Decode(byte[] data)
        {
            var image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            return new Bitmap(image.Width, image.Height, image.Data);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (dstWidth <= 0 || dstHeight <= 0) throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            var pixels = new byte[dstWidth * dstHeight * 4];
            // The filter flag is ignored and pixels are always picked by nearest neighbour,
            // whereas Android smooths the result when filter is true.
            for (int y = 0; y < dstHeight; y++)
                for (int x = 0; x < dstWidth; x++)
                    Array.Copy(src.m_Pixels, ((y * src.Height / dstHeight) * src.Width + x * src.Width / dstWidth) * 4, pixels, (y * dstWidth + x) * 4, 4);
            return new Bitmap(dstWidth, dstHeight, pixels);
        }

        /// <summary>The given part of source, turned by the matrix's rotation (multiples of 90 degrees turn exactly).</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            // Other angles snap to the nearest quarter turn (30 degrees gives no turn), whereas
            // Android draws the exact angle into a bitmap big enough to hold it.
            int turns = (((int)Math.Round((m?.Rotation ?? 0) / 90.0)) % 4 + 4) % 4;
            int w = turns % 2 == 0 ? width : height, h = turns % 2 == 0 ? height : width;
            var pixels = new byte[w * h * 4];
            for (int sy = 0; sy < height; sy++)
                for (int sx = 0; sx < width; sx++)
                {
                    int dx, dy;
                    switch (turns)
                    {
                        case 1: dx = height - 1 - sy; dy = sx; break;
                        case 2: dx = width - 1 - sx; dy = height - 1 - sy; break;
                        case 3: dx = sy; dy = width - 1 - sx; break;
                        default: dx = sx; dy = sy; break;
                    }
                    Array.Copy(source.m_Pixels, ((y + sy) * source.Width + x + sx) * 4, pixels, (dy * w + dx) * 4, 4);
                }
            return new Bitmap(w, h, pixels);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var writer = new StbImageWriteSharp.ImageWriter();
            // Webp is written as JPEG here, unlike Android, which encodes WebP.
            if (format == CompressFormat.Png)
                writer.WritePng(m_Pixels, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            else
                writer.WriteJpg(m_Pixels, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
            return true;
        }

        /// <summary>Frees the pixels; the bitmap cannot be drawn or compressed after.</summary>
        public void Recycle() { m_Pixels = null; }
    }

    public static class BitmapFactory
    {
        /// <summary>Null when the bytes are no image, as on Android.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            // An offset or length out of range also gives null here, whereas Android throws
            // ArrayIndexOutOfBoundsException.
            try
            {
                var bytes = new byte[length];
                Array.Copy(data, offset, bytes, 0, length);
                return Bitmap.Decode(bytes);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Color? ColorFilter { get; private set; }
        public PorterDuff.Mode FilterMode { get; private set; }
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { ColorFilter = color; FilterMode = mode; }
    }
}

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        bool m_Released;
        MediaPlayer(int duration) { Duration = duration; }

        /// <summary>Length of the sound in ms.</summary>
        public int Duration { get; }
        /// <summary>How many sounds were started (there is no speaker on this phone).</summary>
        public static int SoundsPlayed { get; private set; }

        /// <summary>A player for a raw WAV resource of the app; null when the resource is no sound.</summary>
        public static MediaPlayer Create(Context context, int resid)
        {
            // Only RIFF WAVE files give a player here, whereas Android also plays other formats
            // such as MP3 and Ogg.
            try
            {
                using (var s = Phone.OpenResource(Android.Content.Res.Resources.RawPath(resid)))
                using (var r = new BinaryReader(s))
                {
                    if (new string(r.ReadChars(4)) != "RIFF") return null;
                    r.ReadInt32();
                    if (new string(r.ReadChars(4)) != "WAVE") return null;
                    int byteRate = 0;
                    while (s.Position < s.Length)
                    {
                        string chunk = new string(r.ReadChars(4));
                        int size = r.ReadInt32();
                        if (chunk == "fmt ") { var fmt = r.ReadBytes(size); byteRate = BitConverter.ToInt32(fmt, 8); }
                        else if (chunk == "data") return byteRate == 0 ? null : new MediaPlayer((int)(size * 1000L / byteRate));
                        else r.ReadBytes(size);
                    }
                    return null;
                }
            }
            catch (Android.Content.Res.Resources.NotFoundException)
            {
                return null;
            }
        }

        public void Start()
        {
            if (m_Released) throw new Java.Lang.IllegalStateException("MediaPlayer released");
            SoundsPlayed++;
        }

        public void Release() { m_Released = true; }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}
