/*
 * Json.NET converter that reads a serialized packet builder by choosing a concrete builder class
 * from the string in the object's "Type" property. The rest of the JSON is then deserialized into
 * that class. Writing is disabled, so only reading goes through this converter.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders;


namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    public class FakeIMRConverter : JsonConverter
    {


        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The whole object is loaded first so "Type" can be read before a target class is
            // chosen.
            JObject jObject = JObject.Load(reader);

            if (jObject["Type"].Value<string>() == "ScmPacketBuilder")
            {
                return jObject.ToObject<ScmPacketBuilder>(serializer);
            }
            else if (jObject["Type"].Value<string>() == "ScmPlusPacketBuilder")
            {
                return jObject.ToObject<ScmPlusPacketBuilder>(serializer);
            }
            else if (jObject["Type"].Value<string>() == "CheckResponsePacketBuilder")
            {
                return jObject.ToObject<CheckResponsePacketBuilder>(serializer);
            }
            else if (jObject["Type"].Value<string>() == "ProgramResponsePacketBuilder")
            {
                return jObject.ToObject<ProgramResponsePacketBuilder>(serializer);
            }
            else if (jObject["Type"].Value<string>() == "SecureCommandRespPktBuilder")
            {
                return jObject.ToObject<SecureCommandRespPktBuilder>(serializer);
            }
            else if (jObject["Type"].Value<string>() == "TwentyFourHourlyPacketBuilder")
            {
                return jObject.ToObject<TwentyFourHourlyPacketBuilder>(serializer);
            }

            // An unrecognized "Type" value yields null rather than an exception.
            return null;
        }

        public override bool CanConvert(Type objectType)
        {
            // Matching only the exact PacketBuilder type keeps the ToObject calls above, which
            // target subclasses, from re-entering this converter.
            return (objectType == typeof(PacketBuilder));
        }

        public override bool CanWrite
        {
            // With CanWrite false, the serializer writes builders with its default behaviour and
            // never calls WriteJson.
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
