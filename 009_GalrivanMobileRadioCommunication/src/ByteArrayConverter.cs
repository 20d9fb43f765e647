/*
 * Newtonsoft.Json converter for byte[] that is built with an allowed value range. WriteJson emits
 * each byte as a number, and a null array as null. ReadJson reads numbers up to the closing
 * bracket and checks each one against min and max before narrowing it to a byte.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Galrivan.Mobile.Radio.Communication.SRead
{
    /// <summary>
    /// Writes a byte array as a Json array of numbers (not base64) and reads it back, refusing
    /// values outside [min, max].
    /// </summary>
    public class ByteArrayConverter : JsonConverter
    {
        private readonly int min;
        private readonly int max;

        /// <summary>
        /// Both bounds are inclusive; ReadJson applies them, and WriteJson ignores them.
        /// </summary>
        public ByteArrayConverter(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(byte[]);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (byte b in (byte[])value)
            {
                writer.WriteValue(b);
            }
            writer.WriteEndArray();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            var bytes = new List<byte>();
            // ReadJson is entered on the array's start token, so each Read moves to the next
            // element. The loop stops at EndArray or at the end of input. For example, with min 0
            // and max 100, the input [5, 200] throws on 200.
            while (reader.Read() && reader.TokenType != JsonToken.EndArray)
            {
                long value = Convert.ToInt64(reader.Value);
                if (value < min || value > max)
                {
                    throw new JsonSerializationException(string.Format("Byte value {0} outside {1}..{2}", value, min, max));
                }
                bytes.Add((byte)value);
            }
            return bytes.ToArray();
        }
    }
}
