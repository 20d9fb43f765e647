/*
 * Wraps any payload with its runtime Type so it travels as UTF-8 JSON and is read back as the
 * expected type. Senders construct a Message from an object and call ToBytes or ToString;
 * receivers call FromBytes or FromString, then GetObject, which checks the recorded Type and
 * deserializes the payload a second time.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text;

namespace Galrivan.Mobile.Comms
{
    public class Message
    {
        public Type Type { get; set; }
        public object Object { get; set; }

        public Message() { }

        public Message(object obj)
        {
            this.Object = obj;
            // A null payload throws here, since GetType needs an instance.
            this.Type = obj.GetType();
        }

        public ArraySegment<byte> ToBytes()
        {
            return new ArraySegment<byte>(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(this)));
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public bool IsObjectOfType(Type type)
        {
            return this.Type == type;
        }

        public T GetObject<T>()
        {
            if (!this.IsObjectOfType(typeof(T)))
            {
                throw new InvalidOperationException("Expected message type: " + typeof(T).Name + " Actual message type: " + this.Type.Name);
            }

            // After a JSON round trip, Object holds a parsed token, so ToString gives its JSON
            // text for this typed second pass.
            return JsonConvert.DeserializeObject<T>(this.Object.ToString());
        }

        public static T FromBytes<T>(ArraySegment<byte> bytes)
        {
            return Message.FromBytes(bytes).GetObject<T>();
        }

        public static Message FromBytes(ArraySegment<byte> bytes)
        {
            return JsonConvert.DeserializeObject<Message>(Encoding.UTF8.GetString(bytes.Array, 0, bytes.Count));
        }

        public static Message FromString(string str)
        {
            return JsonConvert.DeserializeObject<Message>(str);
        }

        public static T FromString<T>(string str)
        {
            return Message.FromString(str).GetObject<T>();
        }
    }
}
