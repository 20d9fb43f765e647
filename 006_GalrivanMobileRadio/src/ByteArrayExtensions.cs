using System.Linq;

namespace Galrivan.Mobile.Radio
{
    /// <summary>
    /// Hex helpers used to dump radio packets and buffers for logging and to parse hex text back
    /// into bytes.
    /// </summary>
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Return string in hex
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="reverse">Reverse bytes(does not reverse bits)</param>
        /// <returns></returns>
		public static string ToHexString(this byte[] bytes, bool reverse = false)
		{
            // Output is lowercase two-digit hex with a trailing space after every byte, e.g.
            // {0x0A, 0xFF} gives "0a ff ".
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if(bytes == null)
            {
                // A null array is treated as empty, so the result is an empty string rather than
                // an exception.
                bytes = new byte[0];
            }
            if (!reverse)
            {
                foreach (byte b in bytes)
                {
                    sb.AppendFormat("{0:x2} ", b);
                }
                return sb.ToString();
            }
            // Reversed output walks from the last byte to the first; {0x0A, 0xFF} gives "ff 0a ".
            for (int i = bytes.Length - 1; i > -1; i--)
            {
                sb.AppendFormat("{0:x2} ", bytes[i]);
            }
			return sb.ToString();
		}

		/// <summary>
		/// Convert a string of hex to a byte array
		/// </summary>
		/// <param name="hex"></param>
		/// <returns></returns>
		public static byte[] StringToByteArray(string hex)
		{
            // Spaces are stripped first so the output of ToHexString can be fed back in directly.
            hex = hex.Replace(" ", "");
            // Only whole pairs are read, so an odd trailing digit is dropped; a non-hex pair
            // throws FormatException and a null string throws.
            return Enumerable.Range(0, hex.Length / 2)
                             .Select(x => System.Convert.ToByte(hex.Substring(x * 2, 2), 16))
                             .ToArray();
        }
	}
}
