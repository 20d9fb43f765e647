/*
 * Simulates the radio platform: it hands out fake radio and GPS serial ports and preloads, through
 * static methods on the fake port classes, the packets and NMEA sentences those ports play back,
 * each with a delay in milliseconds. Scripts come from endpoint packet builders, from an XML
 * document rooted at ChoiceConnectSimulator, or from an MC3 log. A log is parsed, registered and
 * also written out as XML in the layout the XML loader reads. Delays from XML or from a log are
 * divided by a speed factor that GetSpeedFactor reads once and caches for the process. Because
 * registration is static, no platform instance holds loaded data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders;
using Galrivan.Mobile.Radio.Diagnostics;
using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Radio.SRead.NMEASentences;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    /// <summary>
    /// Only the two driver getters and the platform id need an instance; every loading member is
    /// static and can run before any platform object exists.
    /// </summary>
    public class FakeBlePlatform : Galrivan.Mobile.Radio.Platform
    {
        /// <summary>
        /// Compared with the low four bits of the endpoint type's byte value in the
        /// channel-interval commands; only when they match may those interval counts be negative.
        /// </summary>
        private const byte ChannelIntervalProductId = 14;

        /// <summary>
        /// The reported platform id is a fixed constant and does not depend on any loaded
        /// configuration.
        /// </summary>
        public override PlatformId PlatformId
        {
            get { return PlatformId.iOS; }
        }

        /// <summary>
        /// Set to true at the end of LoadJSONConfiguration and of LoadConfiguration(XDocument);
        /// nothing in this class ever sets it back to false.
        /// </summary>
        public static bool IsConfigured { get; private set; }

        /// <summary>
        /// Null until a GetSpeedFactor call finds the ChoiceConnectSimulator root; from then on the
        /// same divisor applies to every later load in the process.
        /// </summary>
        private static int? m_SpeedFactor;

        /// <summary>
        /// A new fake BLE port is created on every call and comm_type is not consulted; the port
        /// gets no arguments, so loaded scripts reach it only through the static registrations made
        /// by the loaders below.
        /// </summary>
        public override ISerialPort GetSReadDriver(CommunicationType comm_type)
        {
            return new FakeBleSerialPort();
        }

        /// <summary>
        /// Same pattern for GPS: a new fake GPS port per call regardless of comm_type, while NMEA
        /// sentences are registered statically on FakeGPSSerialPort by the loaders.
        /// </summary>
        public override ISerialPort GetGPSDriver(CommunicationType comm_type)
        {
            return new FakeGPSSerialPort();
        }

        /// <summary>
        /// Returns the divisor used to shrink scripted delays, e.g. SpeedFactor="4" turns a 2000 ms
        /// delay into 500 ms; the first call that finds the ChoiceConnectSimulator root decides the
        /// value for the rest of the process.
        /// </summary>
        public static int GetSpeedFactor(XDocument configuration)
        {
            // Once a value is cached the document argument is not read at all, so a second
            // configuration with a different SpeedFactor has no effect.
            if(!m_SpeedFactor.HasValue)
            {
                // Default used when the root exists but has no SpeedFactor attribute; this 1 is
                // still cached, which leaves all delays unscaled.
                int speed = 1;
                // XDocument.Element looks only at the document's top-level element, so the factor
                // must be an attribute of a root element named ChoiceConnectSimulator.
                XElement cc = configuration.Element("ChoiceConnectSimulator");
                if(cc!=null)
                {
                    XAttribute sf = cc.Attribute("SpeedFactor");
                    if (sf != null)
                    {
                        if (int.TryParse(sf.Value, out speed))
                        {
                            Log.Information("FakeBlePlatform", $"SpeedFactor attribute set to {speed}");
                        }
                        else
                        {
                            Diagnostics.Log.Error("FakeBlePlatform", $"SpeedFactor could not be parsed");
                        }
                    }
                    // Caching happens only inside this branch; callers must pass a document with
                    // the ChoiceConnectSimulator root on first use, because if nothing is cached,
                    // reading Value below throws InvalidOperationException.
                    m_SpeedFactor = speed;
                }
            }
            return m_SpeedFactor.Value;
        }

        /// <summary>
        /// Registers every packet builder of every endpoint, stamping each with its endpoint's id;
        /// all of them get a fixed 100 ms delay and no speed factor is applied on this path.
        /// </summary>
        public static void LoadJSONConfiguration(IMRFakeConfiguration configuration)
        {
            foreach (Endpoint endpoint in configuration.Endpoints)
            {
                foreach (PacketBuilder packet in endpoint.Packets)
                {
                    // Check and program responses wrap an inner response object: the endpoint id
                    // goes onto that inner object, which is registered as an expected reading
                    // together with its program code rather than as raw bytes.
                    if (packet is CheckResponsePacketBuilder)
                    {
                        CheckResponsePacketBuilder checkResponse = packet as CheckResponsePacketBuilder;
                        checkResponse.CheckResponse.EndpointId = endpoint.EndpointId;
                        FakeSerialPort.AddExpectedReading(checkResponse.CheckResponse, checkResponse.CheckProgramCode, 100);
                    }
                    else if (packet is ProgramResponsePacketBuilder)
                    {
                        ProgramResponsePacketBuilder programResponse = packet as ProgramResponsePacketBuilder;
                        programResponse.ProgramResponse.EndpointId = endpoint.EndpointId;
                        FakeSerialPort.AddExpectedReading(programResponse.ProgramResponse,programResponse.CheckProgramCode, 100);
                    }
                    else
                    {
                        // Other builders get the id before ToPacket is called, so the id is
                        // already in place when the bytes are produced; the byte packet is then
                        // registered as a plain expected response.
                        packet.EndpointId = endpoint.EndpointId;
                        FakeSerialPort.AddExpectedResponse(packet.ToPacket(), 100);
                    }
                }
            }
            // The flag is set only after every endpoint has been processed; an exception from any
            // builder leaves it unchanged, while registrations made before the exception are not
            // undone here.
            IsConfigured = true;
        }

        /// <summary>
        /// Loads an XML script in three passes over the same document: BLE devices to discover,
        /// endpoint reading groups, then GPS sentences. Each pass returns quietly when its section
        /// is absent, so a document holding only some sections is accepted.
        /// </summary>
        public static void LoadConfiguration(XDocument configuration)
        {
            // Device registration does not use the speed factor; LoadEndpointReadings is the first
            // pass to call GetSpeedFactor and therefore the one that fixes its cached value for
            // the XML path.
            LoadBleDevices(configuration);
            LoadEndpointReadings(configuration);
            LoadNMEASentences(configuration);
            IsConfigured = true;
        }

        /// <summary>
        /// Builds the minimal document used when an MC3 log is loaded without a configuration: a
        /// ChoiceConnectSimulator root with SpeedFactor 1 and one BLE device entry with a 100 ms
        /// delay, a name and a port. It has no Readings or NMEASentences sections; the log loader
        /// appends those.
        /// </summary>
        private static XDocument GetDefaultConfiguration()
        {
            XDocument simConfiguration = new XDocument();
            XElement cc = new XElement("ChoiceConnectSimulator");
            cc.SetAttributeValue("SpeedFactor", 1);

            XElement bleDevices = new XElement("BleDevices");
            XElement bleDevice = new XElement("BleDevice");
            bleDevice.SetAttributeValue("Delay", 100);
            bleDevice.SetAttributeValue("Name", "MC3 Simulator");
            bleDevice.SetAttributeValue("Port", "Fake01");
            bleDevices.Add(bleDevice);
            cc.Add(bleDevices);
            simConfiguration.Add(cc);
            return simConfiguration;
        }

        /// <summary>
        /// Replays an MC3 log: the parser yields reads and timestamped NMEA sentences, which are
        /// registered with the fake ports and appended to the configuration. The returned document
        /// holds a Readings section and, when GPS data exist, an NMEASentences section, in the same
        /// element layout that LoadConfiguration(XDocument) reads.
        /// </summary>
        public static XDocument LoadConfiguration(string mc3LogFilePath, XDocument configuration = null)
        {
            List<Tuple<DateTime, string>> nmeaSentences = new List<Tuple<DateTime, string>>();
            Galrivan.Mobile.Radio.Communication.SRead.Simulator.MC3LogParser parser = new Galrivan.Mobile.Radio.Communication.SRead.Simulator.MC3LogParser(
                mc3LogFilePath, MC3Log.ReadMC3LogEntries, MC3Log.AsciiEncoder);
            // ParseForReads returns reads grouped in lists under string keys and fills
            // nmeaSentences through the ref argument, which is why that list is created empty just
            // above; later filtering keeps only bubble-up packet types.
            var reads = parser.ParseForReads(ref nmeaSentences);
            // A caller-supplied document is modified in place and also returned; the default
            // document is built only when none is passed.
            if (configuration == null)
            {
                configuration = GetDefaultConfiguration();
            }
            // Read before the document is changed; if an earlier call already cached a factor,
            // that cached value is used here even when this document says otherwise.
            int speedFactor = GetSpeedFactor(configuration);
            LoadBleDevices(configuration);
            XElement cc = configuration.Element("ChoiceConnectSimulator");
            // Records in the document which log file produced this script, so a saved copy names
            // its source.
            cc.SetAttributeValue("Mc3LogFileSource", mc3LogFilePath);
            // NMEA sentences are appended before readings, so in the returned document
            // NMEASentences precedes Readings when both are present.
            LoadNMEASentences(cc, nmeaSentences, speedFactor);
            LoadEndpointReadings(cc, reads, speedFactor);
            return configuration;
        }

        /// <summary>
        /// Writes one read as a Reading element holding a single BubbleUp step, so every logged
        /// read becomes its own group; when the XML is loaded again, each group starts from fresh
        /// endpoint defaults and carries its own endpoint type and id.
        /// </summary>
        private static void AddBubbleUpReading(XElement readings, MC3LogRead reading, int delay)
        {
            XElement readElement = new XElement("Reading");
            XElement bubbleUp = new XElement("BubbleUp");
            // The delay written here is the already scaled value computed by the caller, the same
            // one it registered with the fake port.
            bubbleUp.SetAttributeValue("Delay", delay);
            bubbleUp.SetAttributeValue("PacketType", reading.PacketType);
            bubbleUp.SetAttributeValue("EndpointType", reading.EndpointType);
            // The log read carries no subtype, so 0 is written; the XML loader requires a Subtype
            // attribute for Scm_Plus and Secure_Scm_Plus steps, and this value keeps such a saved
            // step loadable.
            bubbleUp.SetAttributeValue("Subtype", 0);
            bubbleUp.SetAttributeValue("EndpointId", reading.EndpointId);
            bubbleUp.SetAttributeValue("Reading", reading.RawReading);
            bubbleUp.SetAttributeValue("MsbTamper", reading.MsbTamper);
            bubbleUp.SetAttributeValue("LsbTamper", reading.LsbTamper);
            readElement.Add(bubbleUp);
            readings.Add(readElement);
        }

        /// <summary>
        /// Turns the log's reads into timed bubble-up packets for the fake serial port and mirrors
        /// each one into a new Readings element under the given root. Delays are measured from one
        /// start time and divided by speedFactor, so reads play back with their logged spacing,
        /// compressed by that factor.
        /// </summary>
        private static void LoadEndpointReadings(XElement xElementChoiceConnectSimulator, Dictionary<string, List<MC3LogRead>> reads, int speedFactor)
        {
            XElement readings = new XElement("Readings");
            // The start time is the first read of the first list in enumeration order; reads and
            // its lists must be non-empty, or First and Last throw InvalidOperationException.
            DateTime startTime = reads.Select(x => x.Value).First().First().TimeOccurred;
            DateTime endTime = reads.Select(x => x.Value).Last().Last().TimeOccurred;

            foreach (var endpointProbe in reads)
            {
                // Only bubble-up packet types are replayed; other logged packets in the same list
                // are skipped without a log entry.
                foreach (MC3LogRead read in endpointProbe.Value.Where(x => x.PacketType.IsBubbleUpPacket()))
                {

                    // Worked example: a read 7503.8 ms after start is truncated to 7503, divided
                    // by a speed factor of 2 to 3751.5, and passed on as 3751 after the int casts
                    // in the calls below.
                    double delayd = (int)(read.TimeOccurred - startTime).TotalMilliseconds;
                    delayd = delayd / speedFactor;
                    // Only these three packet types are registered and written; any other
                    // bubble-up type passes the filter but produces neither a registration nor an
                    // XML entry.
                    switch (read.PacketType)
                    {
                        case PacketType.Scm:
                            // Every log read is registered with listen tone 0 and the same
                            // trailing flag true that the XML loader uses for bubble-ups;
                            // RawReading is cast to uint for the builder.
                            FakeSerialPort.AddExpectedReading(new ScmPacketBuilder(read.EndpointType)
                            {
                                EndpointId = read.EndpointId,
                                Reading = (uint)read.RawReading,
                                MostSignificantByteTamper = read.MsbTamper,
                                LeastSignificantByteTamper = read.LsbTamper
                            }, (int)delayd, (byte)0, true);
                            AddBubbleUpReading(readings, read, (int)delayd);
                            break;
                        case PacketType.Scm_Plus:
                            FakeSerialPort.AddExpectedReading(new ScmPlusPacketBuilder(read.EndpointType)
                            {
                                EndpointId = read.EndpointId,
                                Reading = (uint)read.RawReading,
                                MostSignificantByteTamper = read.MsbTamper,
                                LeastSignificantByteTamper = read.LsbTamper
                            }, (int)delayd, (byte)0, true);
                            AddBubbleUpReading(readings, read, (int)delayd);
                            break;
                        // The secure form adds the secure flag and an endpoint time; that time is
                        // the clock at load time, not the time logged for the read, and it is not
                        // written to the XML.
                        case PacketType.Secure_Scm_Plus:
                            FakeSerialPort.AddExpectedReading(new ScmPlusPacketBuilder(read.EndpointType)
                            {
                                IsSecureFormat = true,
                                EndpointId = read.EndpointId,
                                EndpointTime = DateTime.UtcNow,
                                Reading = (uint)read.RawReading,
                                MostSignificantByteTamper = read.MsbTamper,
                                LeastSignificantByteTamper = read.LsbTamper
                            }, (int)delayd, (byte)0, true);
                            AddBubbleUpReading(readings, read, (int)delayd);
                            break;
                    }
                }
            }
            xElementChoiceConnectSimulator.Add(readings);
        }


        /// <summary>
        /// Converts logged GPS sentences into simulator form and schedules them on the fake GPS
        /// port in time order, relative to the earliest sentence, while recording each one under a
        /// new NMEASentences element.
        /// </summary>
        private static void LoadNMEASentences(XElement xElementChoiceConnectSimulator, List<Tuple<DateTime, string>> nmeaSentences, int speedFactor)
        {
            if (nmeaSentences != null && nmeaSentences.Count > 0)
            {

                XElement xNmeaSentences = new XElement("NMEASentences");
                // Min and OrderBy make the result independent of the list's order: sentences
                // stamped 3000 ms and 1500 ms after some reference, with a speed factor of 3, are
                // replayed in that reversed order at 0 ms and 500 ms.
                var start = nmeaSentences.Min(x => x.Item1);
                var end = nmeaSentences.Max(x => x.Item1);
                foreach (var nmea in nmeaSentences.OrderBy(x => x.Item1))
                {
                    // Same truncate-then-divide as for reads; the value is cast to int again when
                    // it is stored and registered.
                    double delay = (int)(nmea.Item1 - start).TotalMilliseconds;
                    delay = delay / speedFactor;
                    // The converted text, not the logged one, is both parsed and saved, so loading
                    // the saved XML later feeds the factory exactly this string.
                    string convertedSentence = NMEASentence.GetSimulatedSentence(nmea.Item2);
                    INMEASentence s = NMEASentenceFactory.GetNMEASentence(convertedSentence);
                    // Sentences the factory cannot turn into an INMEASentence are dropped from
                    // both the GPS script and the XML.
                    if ((s != null))
                    {
                        XElement x = new XElement("NMEASentence");
                        x.SetAttributeValue("Delay", (int)delay);
                        x.SetAttributeValue("Sentence", convertedSentence);
                        xNmeaSentences.Add(x);
                        FakeGPSSerialPort.AddExpectedNMEASentence(s, (int)delay);
                    }

                }
                xElementChoiceConnectSimulator.Add(xNmeaSentences);
            }
            else
            {
                // With no GPS data only an error is logged and no NMEASentences element is added;
                // the caller still loads endpoint readings afterwards.
                Log.Error("FakeBlePlatform", "GPS Data are missing from MC3 log file");
            }
        }


        /// <summary>
        /// Registers each child of BleDevices, whatever its element name, as a device the fake BLE
        /// port can discover. A missing root or BleDevices section is not an error; the method then
        /// registers nothing.
        /// </summary>
        private static void LoadBleDevices(XDocument configuration)
        {
            XElement xElementChoiceConnectSimulator = configuration.Element("ChoiceConnectSimulator");
            if (xElementChoiceConnectSimulator == null)
                return;
            XElement xElementBleDevices = xElementChoiceConnectSimulator.Element("BleDevices");
            if (xElementBleDevices == null)
                return;
            foreach (XElement x in xElementBleDevices.Elements())
            {
                // Name, Port and Delay are required: a missing one makes .Value throw
                // NullReferenceException, and a non-integer Delay makes int.Parse throw
                // FormatException, stopping the load partway through the list.
                string name = x.Attribute("Name").Value;
                string port = x.Attribute("Port").Value;
                // This delay is used as written; unlike reading and sentence delays it is not
                // divided by the speed factor.
                int delay = int.Parse(x.Attribute("Delay").Value);
                // SendTone is optional and defaults to 0; when present it must parse as a byte, 0
                // to 255.
                byte sendTone = x.Attribute("SendTone") != null ? byte.Parse(x.Attribute("SendTone").Value) : (byte)0;
                FakeBleSerialPort.AddBleDeviceToDiscover(name, port, delay, sendTone);
            }
        }

        /// <summary>
        /// Loads endpoint scripts from Readings: each child is one group of steps sharing an
        /// endpoint type, endpoint id and listen tone. A BubbleUp step sets those for the group and
        /// registers a bubble-up reading; any other step is a command response built from its
        /// attributes and registered as packet bytes. Steps run in document order, each with its
        /// own delay.
        /// </summary>
        private static void LoadEndpointReadings(XDocument configuration)
        {
            // Fetched before the root check, so on the XML path this call caches the factor; the
            // NMEA pass then reuses it.
            int speedFactor = GetSpeedFactor(configuration);
            XElement xElementChoiceConnectSimulator = configuration.Element("ChoiceConnectSimulator");
            if (xElementChoiceConnectSimulator == null)
                return;
            XElement xElementReadings = xElementChoiceConnectSimulator.Element("Readings");
            if (xElementReadings == null)
                return;
            foreach (XElement xReading in xElementReadings.Elements())
            {
                // Reset for every group: steps placed before a group's BubbleUp, or in a group
                // without one, use this endpoint type and endpoint id 1.
                EndpointType endpointType = EndpointType.CENTRON_AMR_MANUFACTURING;
                UInt32 uid = 1;
                byte listenTone = 1;
                int delay = 100;
                // Element order matters: a command step uses the endpoint type and id of the most
                // recent BubbleUp before it in the same group.
                foreach (XElement xStep in xReading.Elements())
                {
                    string commandName = xStep.Name.LocalName;
                    // Delay is required on every step and integer-divided by the speed factor,
                    // e.g. Delay 1000 with a factor of 3 gives 333 ms.
                    delay = int.Parse(xStep.Attribute("Delay").Value);
                    delay = delay / speedFactor;
                    // Every step, command steps included, must carry a PacketType naming a
                    // PacketType member (Enum.Parse also accepts a number); otherwise Enum.Parse
                    // throws and the load stops.
                    PacketType packetType = (PacketType)Enum.Parse(typeof(PacketType), xStep.Attribute("PacketType").Value);
                    if (xStep.Name.LocalName == "BubbleUp")
                    {
                        endpointType = (EndpointType)Enum.Parse(typeof(EndpointType), xStep.Attribute("EndpointType").Value);
                        uid = uint.Parse(xStep.Attribute("EndpointId").Value);
                        // For the COMMERCIAL_W_W_E_CL_200_400_CL endpoint type the Reading
                        // attribute is not read at all and 0 is used; every other type requires it
                        // as an unsigned integer.
                        UInt32 reading = endpointType == EndpointType.COMMERCIAL_W_W_E_CL_200_400_CL ? 0 : uint.Parse(xStep.Attribute("Reading").Value);
                        // Both tamper bytes are required on every bubble-up and must parse as 0 to
                        // 255.
                        byte msbtamper = byte.Parse(xStep.Attribute("MsbTamper").Value);
                        byte lsbtamper = byte.Parse(xStep.Attribute("LsbTamper").Value);
                        // ListenTone and RSSI are optional: a missing ListenTone becomes 0,
                        // replacing the group default of 1, and a missing RSSI becomes 0.
                        listenTone = xStep.Attribute("ListenTone") != null ? byte.Parse(xStep.Attribute("ListenTone").Value) : (byte)0;
                        double rssi = xStep.Attribute("RSSI") != null ? double.Parse(xStep.Attribute("RSSI").Value) : (double)0;
                        uint deviceId = 0;
                        int channel1Reading = 0;
                        int channel2Reading = 0;
                        DeviceClass deviceClass = default(DeviceClass);
                        // Device id, two channel readings and device class are read only for this
                        // endpoint type, each optional; for any other type a T_BUP step is built
                        // with zeros and the default device class.
                        if (endpointType == EndpointType.COMMERCIAL_W_W_E_CL_200_400_CL)
                        {
                            deviceId =
                                (uint) (xStep.Attribute("DeviceId") != null
                                    ? uint.Parse(xStep.Attribute("DeviceId").Value)
                                    : 0);
                            channel1Reading = xStep.Attribute("Channel1Reading") != null
                                ? int.Parse(xStep.Attribute("Channel1Reading").Value)
                                : 0;
                            channel2Reading = xStep.Attribute("Channel2Reading") != null
                                ? int.Parse(xStep.Attribute("Channel2Reading").Value)
                                : 0;
                            deviceClass = xStep.Attribute("DeviceClass") != null
                                ? (DeviceClass) Enum.Parse(typeof(DeviceClass),
                                    xStep.Attribute("DeviceClass").Value)
                                : default(DeviceClass);
                        }
                        // PacketType selects the builder; a BubbleUp whose type has no case here
                        // still updates the group's endpoint type, id and listen tone but
                        // registers nothing.
                        switch (packetType)
                        {
                            case PacketType.Scm:
                                // Plain Scm needs no Subtype; every bubble-up case registers with
                                // the group's listen tone and the trailing flag true.
                                FakeSerialPort.AddExpectedReading(new ScmPacketBuilder(endpointType)
                                {
                                    EndpointId = uid,
                                    Reading = reading,
                                    MostSignificantByteTamper = msbtamper,
                                    LeastSignificantByteTamper = lsbtamper,
                                    Rssi = rssi
                                }, delay, listenTone, true);
                                break;
                            case PacketType.Scm_Plus:
                                // Scm_Plus and Secure_Scm_Plus require a Subtype byte; a missing
                                // attribute throws NullReferenceException.
                                byte subType = byte.Parse(xStep.Attribute("Subtype").Value);

                                FakeSerialPort.AddExpectedReading(new ScmPlusPacketBuilder(endpointType, subType)
                                {
                                    EndpointId = uid,
                                    Reading = reading,
                                    MostSignificantByteTamper = msbtamper,
                                    LeastSignificantByteTamper = lsbtamper,
                                    Rssi = rssi
                                }, delay, listenTone, true);
                                break;
                            // The secure variant stamps EndpointTime with the UTC clock at load
                            // time rather than a value from the document.
                            case PacketType.Secure_Scm_Plus:
                                subType = byte.Parse(xStep.Attribute("Subtype").Value);

                                FakeSerialPort.AddExpectedReading(new ScmPlusPacketBuilder(endpointType, subType)
                                {
                                    IsSecureFormat = true,
                                    EndpointId = uid,
                                    Reading = reading,
                                    EndpointTime = DateTime.UtcNow,
                                    MostSignificantByteTamper = msbtamper,
                                    LeastSignificantByteTamper = lsbtamper,
                                    Rssi = rssi
                                }, delay, listenTone, true);
                                break;
                            // T_BUP builders take the device class in the constructor and use the
                            // device id and channel values read above.
                            case PacketType.T_BUP:
                                FakeSerialPort.AddExpectedReading(new TBupPacketBuilder(endpointType, deviceClass)
                                    {
                                        EndpointId = uid,
                                        DeviceId = deviceId,
                                        Channel1Reading = channel1Reading,
                                        Channel2Reading = channel2Reading,
                                        MostSignificantByteTamper = msbtamper,
                                        LeastSignificantByteTamper = lsbtamper,
                                        Rssi = rssi
                                    }, delay, listenTone, true);
                                break;
                            case PacketType.Secure_T_BUP:
                                FakeSerialPort.AddExpectedReading(new TBupPacketBuilder(endpointType, deviceClass)
                                {
                                    IsSecureFormat = true,
                                    EndpointId = uid,
                                    DeviceId = deviceId,
                                    Channel1Reading = channel1Reading,
                                    Channel2Reading = channel2Reading,
                                    MostSignificantByteTamper = msbtamper,
                                    LeastSignificantByteTamper = lsbtamper,
                                    Rssi = rssi
                                }, delay, listenTone, true);
                                break;
                        }
                        continue;
                    }
                    else
                    {
                        // Subtype and Seqnum are parsed before the command name is examined, so
                        // every non-BubbleUp step, even one with an unrecognised name, must carry
                        // both as bytes.
                        byte subType = byte.Parse(xStep.Attribute("Subtype").Value);
                        byte seqnum = byte.Parse(xStep.Attribute("Seqnum").Value);
                        char[] delimiterChars = { ',' };
                        // Low four bits of the endpoint type's byte value, compared below with
                        // ProductID.AMI or ChannelIntervalProductId to gate negative counts and
                        // the TwentyDayLS and EventLog steps; e.g. a value of 0x3E gives 0x0E,
                        // which is 14.
                        byte reportPeriod = (byte)(((byte)endpointType) & 0xF);
                        byte msgnum, errorCode, subcommand;
                        PassFailErrorCode passFailCode;
                        uint trackingid;
                        bool isSecure = false;
                        uint mimoReading, requestedReading, closestGoodReading, currentReading;
                        CBEnergyType energyType;
                        DeviceClass type;
                        int chn;
                        UInt32 endpointTime, historicReading;
                        CountRate countRate;
                        RolloverCode rolloverCode;
                        ushort pressureCompensationFactor;
                        string[] words;
                        int[] intervalCountData;
                        IntervalDataType archType;
                        RolloverCode rolloverCodeVal;
                        bool isSignedIntervals;
                        ushort pulseConstant;
                        UInt32 energyConsumption;
                        IntervalType intervalLength;
                        byte hardwareVersion, firmwareVersion;
                        string[] leakSensorData;
                        UInt32[] leakSensorDataArray;
                        string[] eventLogData;
                        UInt16[] eventLogDataArray;
                        byte[] errorInfoData;
                        bool dataAreValid;
                        UInt32 maxWatts, cumulativeWatts, continuousWatts;
                        // The step's element name selects the response builder; a name without a
                        // case has its Delay, PacketType, Subtype and Seqnum parsed and is then
                        // ignored.
                        switch (commandName)
                        {
                            case "Mimo":
                                // IsSecure is optional in every command: a missing attribute
                                // (NullReferenceException on .Value) or text other than true or
                                // false is caught and treated as false.
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                mimoReading = uint.Parse(xStep.Attribute("MimoReading").Value);
                                // The MsbTamper and LsbTamper attributes feed the tamper bytes
                                // through the reused msgnum and errorCode locals.
                                msgnum = byte.Parse(xStep.Attribute("MsbTamper").Value);
                                errorCode = byte.Parse(xStep.Attribute("LsbTamper").Value);
                                // Command responses are turned into bytes immediately and
                                // registered with the scaled delay; unlike bubble-ups they are
                                // registered without a listen tone.
                                FakeSerialPort.AddExpectedResponse(new MimoPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        MimoReading = mimoReading,
                                        MostSignificantByteTamper = msgnum,
                                        LeastSignificantByteTamper = errorCode,
                                        SequenceNumber = seqnum
                                    }.ToPacket(), delay);

                                break;
                            case "Emimo":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                requestedReading = uint.Parse(xStep.Attribute("RequestedReading").Value);
                                closestGoodReading = uint.Parse(xStep.Attribute("ClosestGoodReading").Value);
                                msgnum = byte.Parse(xStep.Attribute("MsbTamper").Value);
                                errorCode = byte.Parse(xStep.Attribute("LsbTamper").Value);
                                FakeSerialPort.AddExpectedResponse(new EmimoPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        RequestedReading = requestedReading,
                                        ClosestGoodReading = closestGoodReading,
                                        MostSignificantByteTamper = msgnum,
                                        LeastSignificantByteTamper = errorCode,
                                        SequenceNumber = seqnum
                                    }.ToPacket(), delay);
                                break;
                            case "ChannelizedEmimo":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                requestedReading = uint.Parse(xStep.Attribute("RequestedReading").Value);
                                closestGoodReading = uint.Parse(xStep.Attribute("ClosestGoodReading").Value);
                                msgnum = byte.Parse(xStep.Attribute("MsbTamper").Value);
                                errorCode = byte.Parse(xStep.Attribute("LsbTamper").Value);
                                energyType = (CBEnergyType)Enum.Parse(typeof(CBEnergyType),
                                    xStep.Attribute("EnergyType").Value);
                                // DeviceClass here is a number cast to the enum, so any integer is
                                // accepted without a check; the BubbleUp path uses Enum.Parse,
                                // which also takes a member name.
                                type = (DeviceClass)int.Parse(xStep.Attribute("DeviceClass").Value);
                                chn = int.Parse(xStep.Attribute("Channel").Value);
                                FakeSerialPort.AddExpectedResponse(new ChannelizedEmimoPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        RequestedReading = requestedReading,
                                        ClosestGoodReading = closestGoodReading,
                                        EnergyType = energyType,
                                        MostSignificantByteTamper = msgnum,
                                        LeastSignificantByteTamper = errorCode,
                                        SequenceNumber = seqnum,
                                        MeterDeviceClass = type,
                                        Channel = chn
                                    }.ToPacket(), delay);
                                break;
                            case "TwentyFourHourly":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                historicReading = uint.Parse(xStep.Attribute("HistoricReading").Value);
                                // CountRate and RolloverCode are integer casts to their enums with
                                // no range check.
                                countRate = (CountRate)int.Parse(xStep.Attribute("CountRate").Value);
                                rolloverCode = (RolloverCode)int.Parse(xStep.Attribute("RolloverCode").Value);
                                pressureCompensationFactor = ushort.Parse(xStep.Attribute("PComp").Value);
                                // Interval counts are comma separated and the array gets one
                                // element per token, so "5,7,9" gives three counts, while an empty
                                // token, such as one left by a trailing comma, makes int.Parse
                                // throw FormatException.
                                words = xStep.Attribute("IntervalData").Value.Split(delimiterChars);
                                intervalCountData = new int[words.Length];
                                for (int i = 0; i < intervalCountData.Length; ++i)
                                {
                                    int val = int.Parse(words[i]);
                                    // A negative count is rejected unless the endpoint type's low
                                    // nibble equals ProductID.AMI; the exception stops the whole
                                    // load.
                                    if (val < 0 && reportPeriod != (byte)ProductID.AMI)
                                    {
                                        throw new ArgumentException("Negative interval counts only allowed for 100W");
                                    }
                                    intervalCountData[i] = val;
                                }
                                FakeSerialPort.AddExpectedResponse(new TwentyFourHourlyPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        HistoricReading = historicReading,
                                        CountRate = countRate,
                                        RolloverCode = rolloverCode,
                                        PressureCompensationFactor = pressureCompensationFactor,
                                        IntervalCountData = intervalCountData,
                                        SequenceNumber = seqnum
                                    }.ToPacket(), delay);
                                break;

                            case "TwentyFourHourlyChannelInterval":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                archType = (IntervalDataType)Enum.Parse(typeof(IntervalDataType),
                                    xStep.Attribute("DataType").Value);
                                type = (DeviceClass)int.Parse(xStep.Attribute("DeviceClass").Value);
                                energyType = (CBEnergyType)Enum.Parse(typeof(CBEnergyType),
                                    xStep.Attribute("EnergyType").Value);
                                rolloverCodeVal = (RolloverCode)int.Parse(xStep.Attribute("RolloverCode").Value);
                                isSignedIntervals = bool.Parse(xStep.Attribute("IntervalsAreSigned").Value);
                                pulseConstant = ushort.Parse(xStep.Attribute("PulseConstant").Value);
                                energyConsumption = uint.Parse(xStep.Attribute("EndConsumption").Value);
                                intervalLength = (IntervalType)Enum.Parse(typeof(IntervalType),
                                    xStep.Attribute("IntervalType").Value);
                                chn = int.Parse(xStep.Attribute("Channel").Value);
                                words = xStep.Attribute("IntervalData").Value.Split(delimiterChars);
                                // Channel-interval 24-hour data has a fixed size: 24 counts for
                                // Hourly, 96 for any other interval type. Extra tokens are
                                // ignored; fewer tokens throw IndexOutOfRangeException.
                                intervalCountData = new int[intervalLength == IntervalType.Hourly ? 24 : 96];
                                for (int i = 0; i < intervalCountData.Length; ++i)
                                {
                                    int val = int.Parse(words[i]);
                                    // For channel-interval commands negatives are checked against
                                    // ChannelIntervalProductId instead of ProductID.AMI.
                                    if (val < 0 && reportPeriod != ChannelIntervalProductId)
                                    {
                                        throw new ArgumentException("Negative interval counts only allowed for 100W");
                                    }
                                    intervalCountData[i] = val;
                                }
                                // EndpointTime is a raw 32-bit value converted to a DateTime by
                                // FromRelativeTimeReference32ToDateTime before it reaches the
                                // builder.
                                endpointTime = uint.Parse(xStep.Attribute("EndpointTime").Value);
                                FakeSerialPort.AddExpectedResponse(new TwentyFourHourChannelIntervalPacketBuilder(endpointType, subType, archType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        DataType = archType,
                                        MeterDeviceClass = type,
                                        EnergyDemandUnit = energyType,
                                        RolloverCodeValue = rolloverCodeVal,
                                        IsSignedIntervals = isSignedIntervals,
                                        PulseConstant = pulseConstant,
                                        EnergyConsumption = energyConsumption,
                                        IntervalLength = intervalLength,
                                        Channel = chn,
                                        IntervalCountData = intervalCountData,
                                        SequenceNumber = seqnum,
                                        EndpointTime = endpointTime.FromRelativeTimeReference32ToDateTime()
                                    }.ToPacket(), delay);
                                break;

                            case "FortyDaily":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                currentReading = uint.Parse(xStep.Attribute("CurrentReading").Value);
                                countRate = (CountRate)int.Parse(xStep.Attribute("CountRate").Value);
                                rolloverCode = (RolloverCode)int.Parse(xStep.Attribute("RolloverCode").Value);
                                pressureCompensationFactor = ushort.Parse(xStep.Attribute("PComp").Value);
                                words = xStep.Attribute("IntervalData").Value.Split(delimiterChars);
                                // Exactly the first 40 tokens are used; more are ignored and fewer
                                // throw IndexOutOfRangeException.
                                intervalCountData = new int[40];
                                for (int i = 0; i < intervalCountData.Length; ++i)
                                {
                                    int val = int.Parse(words[i]);
                                    if (val < 0 && reportPeriod != (byte)ProductID.AMI)
                                    {
                                        throw new ArgumentException("Negative interval counts only allowed for 100W");
                                    }
                                    intervalCountData[i] = val;
                                }
                                FakeSerialPort.AddExpectedResponse(new FortyDailyPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        CurrentReading = currentReading,
                                        CountRate = countRate,
                                        RolloverCode = rolloverCode,
                                        PressureCompensationFactor = pressureCompensationFactor,
                                        IntervalCountData = intervalCountData,
                                        SequenceNumber = seqnum
                                    }.ToPacket(), delay);
                                break;

                            case "FortyDailyChannelInterval":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                archType = (IntervalDataType)Enum.Parse(typeof(IntervalDataType),
                                    xStep.Attribute("DataType").Value);
                                type = (DeviceClass)int.Parse(xStep.Attribute("DeviceClass").Value);
                                energyType = (CBEnergyType)Enum.Parse(typeof(CBEnergyType),
                                    xStep.Attribute("EnergyType").Value);
                                rolloverCodeVal = (RolloverCode)int.Parse(xStep.Attribute("RolloverCode").Value);
                                isSignedIntervals = bool.Parse(xStep.Attribute("IntervalsAreSigned").Value);
                                pulseConstant = ushort.Parse(xStep.Attribute("PulseConstant").Value);
                                energyConsumption = uint.Parse(xStep.Attribute("EndConsumption").Value);
                                intervalLength = (IntervalType)Enum.Parse(typeof(IntervalType),
                                    xStep.Attribute("IntervalType").Value);
                                chn = int.Parse(xStep.Attribute("Channel").Value);
                                words = xStep.Attribute("IntervalData").Value.Split(delimiterChars);
                                // Unlike the 24-hour channel-interval case, the array length
                                // follows the number of tokens rather than the interval type.
                                intervalCountData = new int[words.Length];
                                for (int i = 0; i < intervalCountData.Length; ++i)
                                {
                                    int val = int.Parse(words[i]);
                                    if (val < 0 && reportPeriod != ChannelIntervalProductId)
                                    {
                                        throw new ArgumentException("Negative interval counts only allowed for 100W");
                                    }
                                    intervalCountData[i] = val;
                                }
                                endpointTime = uint.Parse(xStep.Attribute("EndpointTime").Value);
                                FakeSerialPort.AddExpectedResponse(new FortyDailyChannelIntervalPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        DataType = archType,
                                        MeterDeviceClass = type,
                                        EnergyDemandUnit = energyType,
                                        RolloverCodeValue = rolloverCodeVal,
                                        IsSignedIntervals = isSignedIntervals,
                                        PulseConstant = pulseConstant,
                                        EnergyConsumption = energyConsumption,
                                        IntervalLength = intervalLength,
                                        Channel = chn,
                                        IntervalCountData = intervalCountData,
                                        SequenceNumber = seqnum,
                                        EndpointTime = endpointTime.FromRelativeTimeReference32ToDateTime()
                                    }.ToPacket(), delay);
                                break;
                            case "TableReadHeader":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                // The Reading attribute is parsed into the reused endpointTime
                                // local and passed on as the header's Reading.
                                endpointTime = uint.Parse(xStep.Attribute("Reading").Value);
                                countRate = (CountRate)int.Parse(xStep.Attribute("CountRate").Value);
                                rolloverCode = (RolloverCode)int.Parse(xStep.Attribute("RolloverCode").Value);
                                pressureCompensationFactor = ushort.Parse(xStep.Attribute("PComp").Value);
                                FakeSerialPort.AddExpectedResponse(new TableReadHeaderPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        Reading = endpointTime,
                                        CountRate = countRate,
                                        RolloverCode = rolloverCode,
                                        PressureCompensationFactor = pressureCompensationFactor,
                                        SequenceNumber = seqnum
                                    }.ToPacket(), delay);
                                break;

                            case "TableReadRow":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                byte rownum = byte.Parse(xStep.Attribute("Rownum").Value);
                                words = xStep.Attribute("IntervalData").Value.Split(delimiterChars);
                                // Rows also take exactly 40 counts, with the same ProductID.AMI
                                // rule for negative values.
                                intervalCountData = new int[40];
                                for (int i = 0; i < intervalCountData.Length; ++i)
                                {
                                    int val = int.Parse(words[i]);
                                    if (val < 0 && reportPeriod != (byte)ProductID.AMI)
                                    {
                                        throw new ArgumentException("Negative interval counts only allowed for 100W");
                                    }
                                    intervalCountData[i] = val;
                                }
                                FakeSerialPort.AddExpectedResponse(new TableReadRowPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        Rownum = rownum,
                                        IntervalCountData = intervalCountData,
                                        SequenceNumber = seqnum
                                    }.ToPacket(), delay);
                                break;

                            case "TableReadChannelInterval":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                archType = (IntervalDataType)Enum.Parse(typeof(IntervalDataType),
                                    xStep.Attribute("DataType").Value);
                                type = (DeviceClass)int.Parse(xStep.Attribute("DeviceClass").Value);
                                energyType = (CBEnergyType)Enum.Parse(typeof(CBEnergyType),
                                    xStep.Attribute("EnergyType").Value);
                                rolloverCodeVal = (RolloverCode)int.Parse(xStep.Attribute("RolloverCode").Value);
                                isSignedIntervals = bool.Parse(xStep.Attribute("IntervalsAreSigned").Value);
                                pulseConstant = ushort.Parse(xStep.Attribute("PulseConstant").Value);
                                energyConsumption = uint.Parse(xStep.Attribute("EndConsumption").Value);
                                intervalLength = (IntervalType)Enum.Parse(typeof(IntervalType),
                                    xStep.Attribute("IntervalType").Value);
                                chn = int.Parse(xStep.Attribute("Channel").Value);
                                words = xStep.Attribute("IntervalData").Value.Split(delimiterChars);
                                // No sign check here: negative counts are accepted for any
                                // endpoint type, and the number of tokens sets the array length.
                                intervalCountData = new int[words.Length];
                                for (int i = 0; i < intervalCountData.Length; ++i)
                                {
                                    int val = int.Parse(words[i]);
                                    intervalCountData[i] = val;
                                }
                                endpointTime = uint.Parse(xStep.Attribute("EndpointTime").Value);
                                FakeSerialPort.AddExpectedResponse(new TableReadChannelIntervalPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        DataType = archType,
                                        MeterDeviceClass = type,
                                        EnergyDemandUnit = energyType,
                                        RolloverCodeValue = rolloverCodeVal,
                                        IsSignedIntervals = isSignedIntervals,
                                        PulseConstant = pulseConstant,
                                        EnergyConsumption = energyConsumption,
                                        IntervalLength = intervalLength,
                                        Channel = chn,
                                        IntervalCountData = intervalCountData,
                                        SequenceNumber = seqnum,
                                        EndpointTime = endpointTime.FromRelativeTimeReference32ToDateTime()
                                    }.ToPacket(), delay);
                                break;
                            case "TwentyDayLS":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                // Checked before any data attribute is read: for a non-matching
                                // endpoint type the step throws ArgumentException whatever it
                                // contains.
                                if (reportPeriod != (byte)ProductID.AMI)
                                {
                                    throw new ArgumentException("Read leak sensor data only allowed for 100W");
                                }
                                hardwareVersion = byte.Parse(xStep.Attribute("HardwareVers").Value);
                                firmwareVersion = byte.Parse(xStep.Attribute("FirmwareVers").Value);
                                leakSensorData = xStep.Attribute("LeakSensorData").Value.Split(delimiterChars);
                                // Exactly 20 values are taken; each must parse as UInt32, so a
                                // negative token throws OverflowException and fewer than 20 tokens
                                // throw IndexOutOfRangeException.
                                leakSensorDataArray = new UInt32[20];
                                for (int i = 0; i < leakSensorDataArray.Length; i++)
                                {
                                    UInt32 val = UInt32.Parse(leakSensorData[i]);
                                    leakSensorDataArray[i] = val;
                                }
                                FakeSerialPort.AddExpectedResponse(new TwentyDayLeakSensorPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        LeakSensorFirmwareVersion = firmwareVersion,
                                        LeakSensorHardwareVersion = hardwareVersion,
                                        LeakSensorData = leakSensorDataArray,
                                        SequenceNumber = seqnum
                                    }.ToPacket(), delay);
                                break;
                            case "EventLog":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                // Same low-nibble gate as TwentyDayLS, checked before the event
                                // log data is read.
                                if (reportPeriod != (byte)ProductID.AMI)
                                {
                                    throw new ArgumentException("Read leak sensor data only allowed for 100W");
                                }
                                eventLogData = xStep.Attribute("EventLogData").Value.Split(delimiterChars);
                                // Exactly 16 values are taken, each in the UInt16 range 0 to
                                // 65535.
                                eventLogDataArray = new UInt16[16];
                                for (int i = 0; i < eventLogDataArray.Length; i++)
                                {
                                    UInt16 val = UInt16.Parse(eventLogData[i]);
                                    eventLogDataArray[i] = val;
                                }
                                FakeSerialPort.AddExpectedResponse(new EventLogPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        EventLogData = eventLogDataArray,
                                        SequenceNumber = seqnum
                                    }.ToPacket(), delay);
                                break;
                            case "PassFail":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                // The code is an integer cast, so values that match no
                                // PassFailErrorCode member pass unchecked.
                                passFailCode = (PassFailErrorCode)int.Parse(xStep.Attribute("PassFailErrorCode").Value);
                                msgnum = byte.Parse(xStep.Attribute("DownlinkMessageNum").Value);
                                FakeSerialPort.AddExpectedResponse(new PassFailPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        PassFailCode = passFailCode,
                                        DownlinkMessageNum = msgnum,
                                        SequenceNumber = seqnum
                                    }.ToPacket(), delay);
                                break;
                            case "UnsupportedCmd":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                msgnum = byte.Parse(xStep.Attribute("DownlinkMessageNum").Value);
                                FakeSerialPort.AddExpectedResponse(new UnsupportedCmdPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        DownlinkMessageNum = msgnum,
                                        SequenceNumber = seqnum
                                    }.ToPacket(), delay);
                                break;
                            case "SecureCommandResponse":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                passFailCode = (PassFailErrorCode)int.Parse(xStep.Attribute("PassFailErrorCode").Value);
                                msgnum = byte.Parse(xStep.Attribute("DownlinkMessageNum").Value);
                                byte uplinkMsgnum = byte.Parse(xStep.Attribute("UplinkMessageNum").Value);
                                subcommand = 0;
                                // SubCommand is read, and required, only when the uplink message
                                // number equals ExtendedIntervalData; otherwise 0 is sent and the
                                // attribute may be absent.
                                if (uplinkMsgnum == (byte)UplinkMessageType.ExtendedIntervalData)
                                {
                                    subcommand = byte.Parse(xStep.Attribute("SubCommand").Value);
                                }
                                // TrackingID is required on every secure command response step.
                                trackingid = uint.Parse(xStep.Attribute("TrackingID").Value);
                                errorInfoData = null;
                                // Error info bytes are read only for CommandResponse uplinks. An empty
                                // attribute leaves the data null rather than an empty array.
                                if (uplinkMsgnum == (byte)UplinkMessageType.CommandResponse)
                                {
                                    // When the uplink is CommandResponse the ErrorInfoData
                                    // attribute must exist, even if empty; without it .Value
                                    // throws NullReferenceException, which nothing here catches.
                                    String errorInfoDataText = xStep.Attribute("ErrorInfoData").Value;
                                    if (errorInfoDataText != "")
                                    {
                                        String[] errorInfos = errorInfoDataText.Split(',');
                                        errorInfoData = new byte[errorInfos.Length];

                                        int index = 0;
                                        foreach (String errorInfo in errorInfos)
                                        {
                                            // Each token must be a byte from 0 to 255; "4,,7"
                                            // fails on the empty middle token.
                                            byte errorInfoByte = byte.Parse(errorInfo);
                                            errorInfoData[index++] = errorInfoByte;
                                        }
                                    }
                                }

                                FakeSerialPort.AddExpectedResponse(
                                    new SecureCommandRespPktBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        PassFailCode = passFailCode,
                                        DownlinkMessageNum = msgnum,
                                        UplinkMessageNum = uplinkMsgnum,
                                        SubCommandNum = subcommand,
                                        TrackingID = trackingid,
                                        ErrorInfoData = errorInfoData,
                                        SequenceNumber = seqnum
                                    }.ToPacket(), delay);
                                break;
                            case "DemandReset":
                                try
                                {
                                    isSecure = bool.Parse(xStep.Attribute("IsSecure").Value);
                                }
                                catch
                                {
                                    isSecure = false;
                                }
                                passFailCode = (PassFailErrorCode)int.Parse(xStep.Attribute("PassFailErrorCode").Value);
                                trackingid = uint.Parse(xStep.Attribute("TrackingID").Value);
                                // DataAreValid has no fallback, unlike IsSecure: it must be
                                // present and read true or false.
                                dataAreValid = bool.Parse(xStep.Attribute("DataAreValid").Value);
                                maxWatts = uint.Parse(xStep.Attribute("MaxWatts").Value);
                                cumulativeWatts = uint.Parse(xStep.Attribute("CumulativeWatts").Value);
                                continuousWatts = uint.Parse(xStep.Attribute("ContinuousWatts").Value);
                                FakeSerialPort.AddExpectedResponse(new DemandResetRespPktBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure,
                                        EndpointId = uid,
                                        PassFailCode = passFailCode,
                                        TrackingID = trackingid,
                                        DataAreValid = dataAreValid,
                                        MaxWatts = maxWatts,
                                        CumulativeWatts = cumulativeWatts,
                                        ContinuousWatts = continuousWatts,
                                        SequenceNumber = seqnum
                                    }.ToPacket(), delay);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Schedules every child of NMEASentences on the fake GPS port in document order, each with
        /// its Delay divided by the speed factor. Sentences are taken verbatim with no simulator
        /// conversion; text saved by the MC3 log path is already converted, so it reaches the
        /// factory unchanged.
        /// </summary>
        private static void LoadNMEASentences(XDocument configuration)
        {
            // Like the readings pass, it asks for the factor before checking the root; after
            // LoadEndpointReadings has run this only returns the cached value.
            int speedFactor = GetSpeedFactor(configuration);
            XElement xElementChoiceConnectSimulator = configuration.Element("ChoiceConnectSimulator");
            if (xElementChoiceConnectSimulator == null)
                return;
            XElement xNMEASentences = xElementChoiceConnectSimulator.Element("NMEASentences");
            if (xNMEASentences == null)
                return;
            foreach (XElement x in xNMEASentences.Elements())
            {
                // Sentence and Delay are required on every child; a missing one throws
                // NullReferenceException.
                string sentence = x.Attribute("Sentence").Value;
                int delay = int.Parse(x.Attribute("Delay").Value);
                // Integer division, e.g. Delay 250 with a factor of 2 gives 125 ms.
                delay = delay / speedFactor;
                INMEASentence s = NMEASentenceFactory.GetNMEASentence(sentence);
                // Text the factory does not recognise yields null and is skipped without a log
                // entry.
                if ((s != null))
                {
                    FakeGPSSerialPort.AddExpectedNMEASentence(s, delay);
                }
            }
        }
    }
}
