/*
 * Turns an SReadPacket into a packet object backed by a PacketJSONData. The constructor copies the
 * core fields first, then decodes consumption and tampers in separate try blocks, so a failure in
 * one still leaves the others set. Each failure is collected as a line of text and joined into the
 * error field. The getters read back from that data, and GetPacketJson serializes all of it,
 * including the error.
 */
using System;
using Galrivan.Mobile.Radio.AndroidService.ipc;
using Galrivan.Mobile.Radio.AndroidService.ipc.json;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Galrivan.Mobile.Radio.AndroidService
{
    class PacketImpl : IPacketStub
    {
        private readonly PacketJSONData jsonData;
        private readonly SReadPacket sreadPacket;

        public PacketImpl(SReadPacket sreadPacket)
        {
            var errors = new List<string>();
            this.sreadPacket = sreadPacket;
            jsonData = new PacketJSONData();
            try
            {
                // the absolutely mandatory fields:
                
                jsonData.dataBytes = sreadPacket.Data;
                jsonData.packetType = (int)sreadPacket.PacketType;
                jsonData.endpointType = sreadPacket.EndpointType;
                jsonData.endpointID = sreadPacket.EndpointID;
                // If consumption fails to decode, index is left as it was and only a message is
                // added, so tamper decoding still runs.
                try
                {
                    
                    jsonData.index = sreadPacket.GetConsumption();
                }
                catch (Exception e)
                {
                    errors.Add("Cannot decode index: " + e.Message);
                }
                try
                {
                    jsonData.physicalTamper = sreadPacket.GetPhysicalTamper();
                    jsonData.encoderTamper = sreadPacket.GetEncoderTamper();
                    // This runs after both raw tamper bytes are stored, so the per-type breakdown
                    // comes from the same values the JSON reports.
                    jsonData.tampers = extractTampers(sreadPacket, jsonData.physicalTamper, jsonData.encoderTamper);

                }
                catch (Exception e)
                {
                    errors.Add("Cannot decode tampers: " + e.Message);
                }
            }
            catch (Exception e)
            {
                errors.Add("Unexpected Error " + e.ToString());
            }
            // With no errors the join gives an empty string rather than null, and several errors
            // come out one per line.
            jsonData.error = string.Join("\n", errors);
        }

        public override string GetPacketClass()
        {
            // The null-conditional covers a null packet, while the other getters read jsonData,
            // which the constructor always creates.
            return sreadPacket?.GetType().Name;
        }

        public override string GetPacketJson()
        {
            return JsonConvert.SerializeObject(jsonData);
        }

        public override int GetPacketType()
        {
            return jsonData.packetType;
        }

        public override int GetEndpointType()
        {
            return jsonData.endpointType;
        }

        public override long GetEndpointID()
        {
            return jsonData.endpointID;
        }

        public override long GetIndex()
        {
            return jsonData.index;
        }

        public override string GetError()
        {
            return jsonData.error;
        }

        private static Tamper[] extractTampers(SReadPacket sreadPacket, byte physicalTamper, byte encoderTamper)
        {
            Dictionary<TamperType, byte> tampers;
            // If DeviceClass has no value, .Value throws and the catch retries with
            // DeviceClass.None, and any other exception from the first decode ends up there too.
            try
            {
                // In theory the device class is a required field for Water, but there seems to be some packets where it's missing
                tampers = ChoiceConnectEndpoint.DecodeBubbleUpTampers(
                    (EndpointType)sreadPacket.EndpointType, sreadPacket.PacketType, physicalTamper, encoderTamper, sreadPacket.DeviceClass.Value);
            }
            catch (Exception)
            {
                // default to no device class (this DeviceClass has no "APlus")
                tampers = ChoiceConnectEndpoint.DecodeBubbleUpTampers(
                    (EndpointType)sreadPacket.EndpointType, sreadPacket.PacketType, physicalTamper, encoderTamper, Galrivan.Mobile.Radio.SRead.DeviceClass.None);
            }
            var retVal = new List<Tamper>();
            // Each dictionary entry becomes one Tamper named by the text of its TamperType value.
            foreach (var kv in tampers)
            {
                retVal.Add(new Tamper
                {
                    name = kv.Key.ToString(),
                    value = kv.Value
                });
            }
            return retVal.ToArray();
        }
    }
}
