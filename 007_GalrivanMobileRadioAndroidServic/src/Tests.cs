/*
 * Runs diagnostics at construction. Reflection finds every public method whose name starts with
 * "Test" and invokes it. Each one is recorded as Passed, or as Failed with its inner exception's
 * message, in a report that ToString returns.
 */
using System;
using System.Text;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.AndroidService
{
    /*
     * Diagnostic test cases
     * Method names beginning in "Test" are invoked via reflection in the constructor
     */
    public class Tests
    {
        StringBuilder output = new StringBuilder();

        public Tests()
        {
            output.AppendLine("Support diagnostic tests:");

            // GetMethods returns methods in no guaranteed order, so report lines may not follow
            // declaration order.
            foreach (var method in this.GetType().GetMethods())
            {
                string name = method.Name;

                if (name.StartsWith("Test"))
                {
                    try
                    {
                        method.Invoke(this, null);
                        output.AppendLine(name + " [Passed]");
                    }
                    catch (System.Reflection.TargetInvocationException exc)
                    {
                        output.AppendLine(name + " [Failed]");
                        output.AppendLine(exc.InnerException.Message);
                    }
                }
            }
        }

        public override string ToString()
        {
            return output.ToString();
        }
               
        /// <summary>
        /// Feeds a three-byte frame and compares the full JSON text, so any change in field order
        /// or error wording fails the test.
        /// </summary>
        public void Test_invalid_frame()
        {
            SReadPacket sreadPacket = new SReadPacket(new byte[] { 0x01, 0x02, 0x03 });

            string json = new PacketImpl(sreadPacket).GetPacketJson();

            this.AssertEqual(json, "{\"endpointID\":0,\"index\":0,\"physicalTamper\":0,\"encoderTamper\":0,\"tampers\":null,\"error\":\"Cannot decode index: Unsupported packet type: Unknown\\nCannot decode tampers: T25 tampers are not supported\",\"sreadPacketClass\":null,\"packetType\":0,\"endpointType\":0,\"dataBytes\":\"AQID\"}");
        }

        public void Test_100W() 
        {
            byte[] packet = ByteArrayExtensions.StringToByteArray("68 24 9a 5e cb 04 25 4d c5 1f c6 1c 3e 80 64 0b a2 8c 7e a4 83 98 a2 b0 46 33 00 19 7c 00 2e 00 28 00 08 00 3a 00");

            SReadPacket sreadPacket = new SReadPacket(packet);

            string json = new PacketImpl(sreadPacket).GetPacketJson();

            this.AssertEqual(json, "{\"endpointID\":0,\"index\":0,\"physicalTamper\":0,\"encoderTamper\":0,\"tampers\":null,\"error\":\"Unsupported packet type: Unknown\",\"sreadPacketClass\":null,\"packetType\":0,\"endpointType\":0,\"dataBytes\":\"AQID\"}");
        }

        /// <summary>
        /// Empty body, so it always reports Passed.
        /// </summary>
        public void Test3()
        {
        }

        /// <summary>
        /// Not run by the constructor, since its name doesn't start with "Test". It compares the
        /// strings ordinally, and on a mismatch the exception message carries both strings, which
        /// the constructor copies into the report.
        /// </summary>
        public void AssertEqual(string actual, string expected)
        {
            if (expected != actual)
            {
                throw new Exception("Expected " + expected + ", actual " + actual);
            }
        }
    }


}
