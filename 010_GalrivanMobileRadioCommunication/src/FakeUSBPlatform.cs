/*
 * Supplies simulated radio and GPS serial ports, and fills static queues of endpoint packets and
 * NMEA sentences for them from an XML document. That document is either one saved earlier or one
 * built here from an MC3 log. The XML path reads the ChoiceConnectSimulator/Readings and
 * ChoiceConnectSimulator/NMEASentences sections, turns each recognised child into a packet builder
 * or a parsed sentence, and queues it with a delay. The log path parses reads and sentences,
 * queues them at once, and writes matching elements into the document it returns, so that document
 * can later be passed to LoadConfiguration(XDocument) to replay the session. Every delay is
 * divided by a speed factor that is read once and cached in static state, so the first document
 * consulted fixes it for the process.
 */
using System;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders;
using Galrivan.Mobile.Radio.Diagnostics;
using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Radio.SRead.NMEASentences;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    /// <summary>
    /// The static members hold the shared configuration state. Instances only hand out the fake
    /// port objects that the platform abstraction asks for.
    /// </summary>
    public class FakeUSBPlatform : Platform
    {
        #region Fields

        public override PlatformId PlatformId => PlatformId.PC;
      
        /// <summary>
        /// Cached speed factor. It stays null until GetSpeedFactor finds a ChoiceConnectSimulator
        /// root element, and nothing in this class clears it afterwards.
        /// </summary>
        private static int? m_SpeedFactor;

        #endregion

        #region Properties

        /// <summary>
        /// When set, GetSReadDriver passes this radio type to each new fake port. When null, the
        /// port's parameterless constructor is used instead.
        /// </summary>
        public RadioType? RadioType { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Ignores the communication type and builds a new fake USB port on every call, so two
        /// requests give two separate port objects.
        /// </summary>
        public override ISerialPort GetSReadDriver(CommunicationType comm_type)
        {
            if (RadioType.HasValue)
            {
                return new FakeUSBSerialPort(RadioType.Value);
            }

            return new FakeUSBSerialPort();
        }

        /// <summary>
        /// Also ignores the communication type. The sentences loaded below are queued through
        /// static FakeGPSSerialPort methods, not through the instance returned here.
        /// </summary>
        public override ISerialPort GetGPSDriver(CommunicationType comm_type)
        {
            return new FakeGPSSerialPort();
        }

        /// <summary>
        /// Set only by LoadConfiguration(XDocument), after both section loaders return. The MC3-log
        /// overload leaves it unchanged, and nothing here sets it back to false.
        /// </summary>
        public static bool IsConfigured { get; private set; }

        /// <summary>
        /// Reads the integer SpeedFactor attribute of the root ChoiceConnectSimulator element on
        /// the first successful call and caches it; later calls return the cached value whatever
        /// document they are given. A missing attribute gives 1, and an unparseable one gives 1
        /// with an error logged. Example: SpeedFactor="4" makes every delay loaded afterwards a
        /// quarter of its stored or measured value.
        /// </summary>
        public static int GetSpeedFactor(XDocument configuration)
        {
            if (!m_SpeedFactor.HasValue)
            {
                int speedFactor = 1;

                // Element on an XDocument matches only the root element, so a
                // ChoiceConnectSimulator element nested deeper is not found.
                XElement xElementChoiceConnectSimulator = configuration.Element("ChoiceConnectSimulator");
                if (xElementChoiceConnectSimulator != null)
                {
                    XAttribute xAttributeSpeedFactor = xElementChoiceConnectSimulator.Attribute("SpeedFactor");

                    if (xAttributeSpeedFactor != null)
                    {
                        // TryParse uses the current culture's integer rules, so values like "2" or
                        // " 3 " parse, while "1.5" does not and falls to the else branch.
                        if (Int32.TryParse(xAttributeSpeedFactor.Value, out speedFactor))
                        {
                            Log.Information("FakeUSBPlatform", string.Format("SpeedFactor attribute set to {0}", speedFactor));
                        }
                        else
                        {
                            Log.Error("FakeUSBPlatform", "SpeedFactor could not be parsed");
                            // TryParse writes 0 to its out variable on failure, so the default has
                            // to be restored here, or the cached factor would be 0.
                            speedFactor = 1;
                        }
                    }

                    // The value is cached only when the root element exists; a root without the
                    // attribute still caches 1.
                    m_SpeedFactor = speedFactor;
                }
            }

            return m_SpeedFactor.Value;
        }

        /// <summary>
        /// Queues endpoint packets first and GPS sentences second from a saved document, then flags
        /// the platform as configured. Each loader returns without queueing anything when its
        /// section element is absent, so a document with only one section loads just that section.
        /// </summary>
        public static void LoadConfiguration(XDocument configuration)
        {
            LoadEndpointReadings(configuration);
            LoadNMEASentences(configuration);

            IsConfigured = true;
        }

        /// <summary>
        /// Builds the smallest document the MC3-log path needs when no configuration is passed: a
        /// ChoiceConnectSimulator root with SpeedFactor 1. The log path then adds its source
        /// attribute and both sections to this root.
        /// </summary>
        private static XDocument GetDefaultConfiguration()
        {
            XDocument defaultConfiguration = new XDocument();

            XElement xElementChoiceConnectSimulator = new XElement("ChoiceConnectSimulator");
            xElementChoiceConnectSimulator.SetAttributeValue("SpeedFactor", 1);
            defaultConfiguration.Add(xElementChoiceConnectSimulator);

            return defaultConfiguration;
        }

        /// <summary>
        /// Parses the MC3 log into per-endpoint reads and timestamped raw NMEA sentences, queues
        /// them on the fake ports, and records them in the document it returns. The speed factor is
        /// fetched before anything is added, so a factor already cached by an earlier call wins
        /// over the one in the given document. Sections are appended with Add rather than replaced,
        /// so calling this twice on the same document leaves two Readings and two NMEASentences
        /// elements.
        /// </summary>
        public static XDocument LoadConfiguration(string mc3LogFilePath, XDocument configuration = null)
        {
            // Passed by ref to ParseForReads, which fills it with each sentence's timestamp and
            // raw text.
            List<Tuple<DateTime, string>> nmeaSentences = new List<Tuple<DateTime, string>>();
            MC3LogParser mc3LogParser = new MC3LogParser(mc3LogFilePath, MC3Log.ReadMC3LogEntries, MC3Log.AsciiEncoder);
            // The result holds one list of log reads per string key. The readings loader takes the
            // first read of the first list as its time origin.
            var reads = mc3LogParser.ParseForReads(ref nmeaSentences);

            // A null document is replaced by the default one, so the ChoiceConnectSimulator
            // element looked up below exists.
            if (configuration == null)
            {
                configuration = GetDefaultConfiguration();
            }

            int speedFactor = GetSpeedFactor(configuration);

            XElement xElementChoiceConnectSimulator = configuration.Element("ChoiceConnectSimulator");
            // Records which log the sections came from. Nothing in this class reads the attribute
            // back.
            xElementChoiceConnectSimulator.SetAttributeValue("Mc3LogFileSource", mc3LogFilePath);

            // Sentences are added before readings here, so in the saved document NMEASentences
            // comes before Readings. LoadConfiguration(XDocument) finds both by name, so that
            // order does not affect a replay.
            LoadNMEASentences(xElementChoiceConnectSimulator, nmeaSentences, speedFactor);
            LoadEndpointReadings(xElementChoiceConnectSimulator, reads, speedFactor);

            return configuration;
        }

        /// <summary>
        /// Writes one Reading element holding a single BubbleUp child, with the attributes the XML
        /// loader reads back for bubble-up packets. Subtype is always written as 0, the same
        /// subtype the log path gives SCM+ builders. No ListenTone is written, so a replay uses
        /// listen action 0, just as the log path queued it without one.
        /// </summary>
        private static void AddBubbleUpReading(XElement readings, MC3LogRead reading, int delay)
        {
            // Each reading gets its own wrapper, which the XML loader treats as a delay group of
            // one element, so endpoint type and id never carry over between readings written here.
            XElement xElementReading = new XElement("Reading");

            XElement xElementBubbleUpReading = new XElement("BubbleUp");
            xElementBubbleUpReading.SetAttributeValue("Delay", delay);
            xElementBubbleUpReading.SetAttributeValue("PacketType", reading.PacketType);
            xElementBubbleUpReading.SetAttributeValue("EndpointType", reading.EndpointType);
            xElementBubbleUpReading.SetAttributeValue("Subtype", 0);
            xElementBubbleUpReading.SetAttributeValue("EndpointId", reading.EndpointId);
            // RawReading is written with its own value, while the builders above receive it cast
            // to uint.
            xElementBubbleUpReading.SetAttributeValue("Reading", reading.RawReading);
            xElementBubbleUpReading.SetAttributeValue("MsbTamper", reading.MsbTamper);
            xElementBubbleUpReading.SetAttributeValue("LsbTamper", reading.LsbTamper);

            xElementReading.Add(xElementBubbleUpReading);

            readings.Add(xElementReading);
        }

        /// <summary>
        /// Queues each bubble-up read from the log and mirrors it as XML. Its delay is measured
        /// from the first read of the first endpoint, in the dictionary's enumeration order, and
        /// divided by the speed factor. Reads whose type passes IsBubbleUpPacket but is not Scm,
        /// Scm_Plus or Secure_Scm_Plus fall through the switch and are neither queued nor written.
        /// </summary>
        private static void LoadEndpointReadings(XElement xElementChoiceConnectSimulator, Dictionary<string, List<MC3LogRead>> reads, int speedFactor)
        {
            XElement xElementReadings = new XElement("Readings");

            // First() on both the outer and inner sequence needs at least one endpoint with at
            // least one read. An empty dictionary or an empty first list makes it throw
            // InvalidOperationException before anything is queued.
            DateTime startTime = reads.Select(x => x.Value).First().First().TimeOccurred;
            DateTime endTime = reads.Select(x => x.Value).Last().Last().TimeOccurred;

            foreach (KeyValuePair<string, List<MC3LogRead>> endpoint in reads)
            {
                // Reads with other packet types in the same endpoint list are skipped here and
                // take no part in timing except through the origin taken above.
                foreach (MC3LogRead logread in endpoint.Value.Where(x => x.PacketType.IsBubbleUpPacket()))
                {
                    // The elapsed time is cut to whole milliseconds before the division and again
                    // by the int casts below. Example: a read 3,750.6 ms after the origin becomes
                    // 3750; divided by a factor of 4 that is 937.5, and 937 is passed to both the
                    // port and the XML.
                    double timeDelta = (int)(logread.TimeOccurred - startTime).TotalMilliseconds;

                    // adjust timing to speed up / slow down our simulated time
                    timeDelta = timeDelta / speedFactor;

                    switch (logread.PacketType)
                    {
                        case PacketType.Scm:
                            // A log read supplies only what an SCM packet needs: endpoint id, raw
                            // reading and the two tamper bytes. The endpoint type goes to the
                            // constructor.
                            FakeSerialPort.AddExpectedReading(
                                new ScmPacketBuilder(logread.EndpointType)
                                {
                                    EndpointId = logread.EndpointId,
                                    Reading = (uint)logread.RawReading,
                                    MostSignificantByteTamper = logread.MsbTamper,
                                    LeastSignificantByteTamper = logread.LsbTamper
                                },
                                (int)timeDelta);

                            // Written with the same truncated delay that was just queued, so
                            // replaying the saved document with a factor of 1 reproduces these
                            // delays.
                            AddBubbleUpReading(xElementReadings, logread, (int)timeDelta);
                            break;

                        case PacketType.Scm_Plus:
                            // Subtype 0 here matches the Subtype attribute AddBubbleUpReading
                            // writes, so a replay of the saved document builds the same packet.
                            FakeSerialPort.AddExpectedReading(
                                new ScmPlusPacketBuilder(logread.EndpointType, 0)
                                {
                                    EndpointId = logread.EndpointId,
                                    Reading = (uint)logread.RawReading,
                                    MostSignificantByteTamper = logread.MsbTamper,
                                    LeastSignificantByteTamper = logread.LsbTamper
                                },
                                (int)timeDelta);

                            AddBubbleUpReading(xElementReadings, logread, (int)timeDelta);
                            break;

                        case PacketType.Secure_Scm_Plus:
                            // EndpointTime comes from the clock when this method runs, not from
                            // the log. The saved XML carries no time, so a replay stamps its own
                            // load time instead.
                            FakeSerialPort.AddExpectedReading(
                                new ScmPlusPacketBuilder(logread.EndpointType, 0)
                                {
                                    IsSecureFormat = true,
                                    EndpointId = logread.EndpointId,
                                    EndpointTime = DateTime.UtcNow,
                                    Reading = (uint)logread.RawReading,
                                    MostSignificantByteTamper = logread.MsbTamper,
                                    LeastSignificantByteTamper = logread.LsbTamper
                                },
                                (int)timeDelta);

                            AddBubbleUpReading(xElementReadings, logread, (int)timeDelta);
                            break;
                    }
                }
            }

            // Appended once after all endpoints, even when no read qualified, which leaves an
            // empty Readings element.
            xElementChoiceConnectSimulator.Add(xElementReadings);
        }

        /// <summary>
        /// Queues each logged sentence on the fake GPS port and mirrors it as an NMEASentence
        /// element, in time order, with its delay measured from the earliest sentence and divided
        /// by the speed factor. Each raw sentence first goes through
        /// NMEASentence.GetSimulatedSentence, and that converted text, not the raw one, is what
        /// gets parsed, queued and saved.
        /// </summary>
        private static void LoadNMEASentences(XElement xElementChoiceConnectSimulator, List<Tuple<DateTime, string>> nmeaSentences, int speedFactor)
        {
            XElement xElementNMEASentences = new XElement("NMEASentences");

            // Sentences are sorted and measured from the earliest timestamp, so every delay is
            // zero or more. An empty list gives default times and adds no sentences.
            DateTime startTime = nmeaSentences.Select(x => x.Item1).DefaultIfEmpty().Min();
            DateTime endTime = nmeaSentences.Select(x => x.Item1).DefaultIfEmpty().Max();

            // OrderBy is a stable sort, so sentences with equal timestamps keep their log order.
            foreach (Tuple<DateTime, string> item in nmeaSentences.OrderBy(x => x.Item1))
            {
                // As with readings, the gap is cut to whole milliseconds, divided, then cut again.
                // Example: a sentence 1,999.9 ms after the first one, with a factor of 2, gives
                // 1999 / 2 = 999.5, which is saved and queued as 999.
                double timeDelta = (int)(item.Item1 - startTime).TotalMilliseconds;

                // adjust timing to speed up / slow down our simulated time
                timeDelta = timeDelta / speedFactor;

                string s_nmeaSentence = NMEASentence.GetSimulatedSentence(item.Item2);

                INMEASentence sentence = NMEASentenceFactory.GetNMEASentence(s_nmeaSentence);

                // A sentence the factory cannot turn into an INMEASentence is left out of both the
                // queue and the document. The saved list therefore holds only sentences the replay
                // path's factory call also accepts.
                if( sentence != null )
                {
                    XElement xElementNMEASentence = new XElement("NMEASentence");
                    xElementNMEASentence.SetAttributeValue("Delay", (int)timeDelta);
                    xElementNMEASentence.SetAttributeValue("Sentence", s_nmeaSentence);
                    xElementNMEASentences.Add(xElementNMEASentence);

                    // Queued with the same delay that was just written, so the document and the
                    // live queue agree.
                    FakeGPSSerialPort.AddExpectedNMEASentence(sentence, (int)timeDelta);
                }                
            }

            // Appended even when no sentence survived, which leaves an empty NMEASentences
            // element.
            xElementChoiceConnectSimulator.Add(xElementNMEASentences);
        }

        /// <summary>
        /// Rebuilds endpoint packets from a saved Readings section. Each child of Readings is a
        /// delay group, and its children are handled in document order. A BubbleUp child sets the
        /// endpoint type and id that any later response elements in the same group use. Every other
        /// element name is treated as a response and queued with AddExpectedResponse; a name that
        /// matches no case is still parsed for Subtype and Seqnum and then ignored. A parse failure
        /// or a missing required attribute throws and stops loading part way, leaving the items
        /// before it queued.
        /// </summary>
        private static void LoadEndpointReadings(XDocument configuration)
        {
            // Fetched before the root check, so this call also fills the cache when this document
            // is the first one consulted.
            int speedFactor = GetSpeedFactor(configuration);

            XElement xElementChoiceConnectSimulator = configuration.Element("ChoiceConnectSimulator");
            if (xElementChoiceConnectSimulator == null)
            {
                return;
            }

            XElement xElementReadings = xElementChoiceConnectSimulator.Element("Readings");
            if (xElementReadings == null)
            {
                return;
            }

            // Group element names are not checked; any child of Readings counts as a group.
            foreach (XElement xElementDelayGroup in xElementReadings.Elements())
            {
                // These defaults are reset for every group. A response element with no earlier
                // BubbleUp in its group is therefore built with endpoint type Undefined and
                // endpoint id 1. subType is overwritten by each element that parses a Subtype
                // attribute.
                EndpointType endpointType = EndpointType.Undefined;
                uint endpointId = 1;
                byte subType = 1;
                // The initial 100 is never used, because each element overwrites it from its Delay
                // attribute before anything is queued.
                int delay = 100;

                foreach (XElement xmlElementRead in xElementDelayGroup.Elements())
                {
                    // Kept for the inner switch of the response branch, which dispatches on the
                    // same name.
                    string xmlElementType = xmlElementRead.Name.LocalName;

                    // Every element, bubble-up or response, needs a Delay attribute. Integer
                    // division truncates: Delay 2501 with a factor of 2 gives 1250.
                    delay = Int32.Parse(xmlElementRead.Attribute("Delay").Value);
                    delay = delay / speedFactor;

                    // Parsed for every element, so response elements also need a PacketType
                    // attribute even though only BubbleUp uses it. Enum.Parse accepts either a
                    // member name or its numeric value.
                    PacketType packetType = (PacketType)Enum.Parse(typeof(PacketType), xmlElementRead.Attribute("PacketType").Value);

                    switch (xmlElementRead.Name.LocalName)
                    {
                        case "BubbleUp":                            
                            // Stored in the group-level locals, so responses that follow this
                            // BubbleUp in the same group are addressed to the same endpoint and
                            // use its application id.
                            endpointType = (EndpointType)Enum.Parse(typeof(EndpointType), xmlElementRead.Attribute("EndpointType").Value);
                            endpointId = UInt32.Parse(xmlElementRead.Attribute("EndpointId").Value);

                            uint reading = UInt32.Parse(xmlElementRead.Attribute("Reading").Value);
                            byte msbTamper = Byte.Parse(xmlElementRead.Attribute("MsbTamper").Value);
                            byte lsbTamper = Byte.Parse(xmlElementRead.Attribute("LsbTamper").Value);

                            // ListenTone is optional and gives listen action 0 when absent. The
                            // log path's saved readings never write it.
                            byte listenAction = xmlElementRead.Attribute("ListenTone") != null ? Byte.Parse(xmlElementRead.Attribute("ListenTone").Value) : (byte)0;

                            // Packet types other than these three leave this switch without
                            // queueing anything, though the endpoint type and id above have
                            // already been updated for the group.
                            switch (packetType)
                            {
                                case PacketType.Scm:
                                    FakeSerialPort.AddExpectedReading(new ScmPacketBuilder(endpointType)
                                    {
                                        EndpointId = endpointId,
                                        Reading = reading,
                                        MostSignificantByteTamper = msbTamper,
                                        LeastSignificantByteTamper = lsbTamper
                                    }, delay, listenAction);
                                    break;

                                case PacketType.Scm_Plus:
                                    // Only the SCM+ variants read Subtype. A plain Scm BubbleUp
                                    // leaves subType unchanged.
                                    subType = Byte.Parse(xmlElementRead.Attribute("Subtype").Value);
                                    FakeSerialPort.AddExpectedReading(new ScmPlusPacketBuilder(endpointType, subType)
                                    {
                                        EndpointId = endpointId,
                                        Reading = reading,
                                        MostSignificantByteTamper = msbTamper,
                                        LeastSignificantByteTamper = lsbTamper
                                    }, delay, listenAction);
                                    break;

                                case PacketType.Secure_Scm_Plus:
                                    subType = Byte.Parse(xmlElementRead.Attribute("Subtype").Value);
                                    FakeSerialPort.AddExpectedReading(new ScmPlusPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = true,
                                        EndpointId = endpointId,
                                        Reading = reading,
                                        EndpointTime = DateTime.UtcNow,
                                        MostSignificantByteTamper = msbTamper,
                                        LeastSignificantByteTamper = lsbTamper
                                    }, delay, listenAction);
                                    break;
                            }

                            break;

                        default:
                            // Every response element needs Subtype and Seqnum, and Seqnum becomes
                            // the SequenceNumber of the packet built below.
                            subType = Byte.Parse(xmlElementRead.Attribute("Subtype").Value);
                            byte responseSequence = Byte.Parse(xmlElementRead.Attribute("Seqnum").Value);

                            // Values are split on commas only. Int32.Parse tolerates spaces around
                            // each value, but an empty entry, such as one from a trailing comma,
                            // throws FormatException.
                            char[] delimitter = { ',' };

                            // The application id is the low four bits of the endpoint type's byte
                            // value; a type whose value is 0x2B gives 0x0B. It comes from the type
                            // set by the group's last BubbleUp, so the negative-interval and 100W
                            // checks below depend on that BubbleUp coming earlier in the group.
                            byte endpointApplicationId = (byte)((byte)endpointType & 0x0F);
                            switch (xmlElementType)
                            {
                                case "Mimo":
                                    bool isSecureMmimo = false;
                                    // IsSecure is optional: the catch turns a missing attribute (a
                                    // null reference on .Value) or an unparseable value into
                                    // false. Each response case below repeats this pattern.
                                    try { isSecureMmimo = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecureMmimo = false; }
                                    uint mimoReading = UInt32.Parse(xmlElementRead.Attribute("MimoReading").Value);
                                    msbTamper = Byte.Parse(xmlElementRead.Attribute("MsbTamper").Value);
                                    lsbTamper = Byte.Parse(xmlElementRead.Attribute("LsbTamper").Value);

                                    // Responses are queued without a listen action, unlike the
                                    // bubble-up calls.
                                    FakeSerialPort.AddExpectedResponse(new MimoPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecureMmimo,
                                        EndpointId = endpointId,
                                        MimoReading = mimoReading,
                                        MostSignificantByteTamper = msbTamper,
                                        LeastSignificantByteTamper = lsbTamper,
                                        SequenceNumber = responseSequence
                                    }, delay);
                                    break;

                                case "Emimo":
                                    bool isSecureEmimo = false;
                                    try { isSecureEmimo = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecureEmimo = false; }
                                    uint emimoReadingReq = UInt32.Parse(xmlElementRead.Attribute("RequestedReading").Value);
                                    // The MIMO variants need the reading and both tamper bytes;
                                    // EMIMO takes a requested and a closest good reading instead
                                    // of one MimoReading.
                                    uint emimoReadingClose = UInt32.Parse(xmlElementRead.Attribute("ClosestGoodReading").Value);
                                    msbTamper = Byte.Parse(xmlElementRead.Attribute("MsbTamper").Value);
                                    lsbTamper = Byte.Parse(xmlElementRead.Attribute("LsbTamper").Value);

                                    FakeSerialPort.AddExpectedResponse(new EmimoPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecureEmimo,
                                        EndpointId = endpointId,
                                        RequestedReading = emimoReadingReq,
                                        ClosestGoodReading = emimoReadingClose,
                                        MostSignificantByteTamper = msbTamper,
                                        LeastSignificantByteTamper = lsbTamper,
                                        SequenceNumber = responseSequence
                                    }, delay);
                                    break;

                                case "ChannelizedEmimo":
                                    bool isSecureChEmimo = false;
                                    try { isSecureChEmimo = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecureChEmimo = false; }
                                    uint chEmimoReadingReq = UInt32.Parse(xmlElementRead.Attribute("RequestedReading").Value);
                                    uint chEmimoReadingClose = UInt32.Parse(xmlElementRead.Attribute("ClosestGoodReading").Value);
                                    msbTamper = Byte.Parse(xmlElementRead.Attribute("MsbTamper").Value);
                                    lsbTamper = Byte.Parse(xmlElementRead.Attribute("LsbTamper").Value);

                                    // EnergyType goes through Enum.Parse, so it may be a name or a
                                    // number. DeviceClass is cast from int.Parse and must be
                                    // numeric.
                                    var energyType = (CBEnergyType)Enum.Parse(typeof(CBEnergyType), xmlElementRead.Attribute("EnergyType").Value);
                                    var deviceClass = (DeviceClass)int.Parse(xmlElementRead.Attribute("DeviceClass").Value);
                                    var channel = Int32.Parse(xmlElementRead.Attribute("Channel").Value);

                                    FakeSerialPort.AddExpectedResponse(new ChannelizedEmimoPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecureChEmimo,
                                        EndpointId = endpointId,
                                        RequestedReading = chEmimoReadingReq,
                                        ClosestGoodReading = chEmimoReadingClose,
                                        EnergyType = energyType,
                                        MostSignificantByteTamper = msbTamper,
                                        LeastSignificantByteTamper = lsbTamper,
                                        SequenceNumber = responseSequence,
                                        MeterDeviceClass = deviceClass,
                                        Channel = channel
                                    }, delay);
                                    break;

                                case "TwentyFourHourly":
                                    bool isSecure24Hr = false;
                                    try { isSecure24Hr = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecure24Hr = false; }

                                    uint historicReading = UInt32.Parse(xmlElementRead.Attribute("CurrentReading").Value);
                                    // CountRate and RolloverCode are cast from integers, so they
                                    // must be numeric, and a value with no named member is still
                                    // accepted.
                                    var countRateCode = (CountRate)Int32.Parse(xmlElementRead.Attribute("CountRate").Value);
                                    var rolloverCodeCode = (RolloverCode)Int32.Parse(xmlElementRead.Attribute("RolloverCode").Value);
                                    // PComp must fit a ushort, 0 to 65535.
                                    ushort pressureComp = UInt16.Parse(xmlElementRead.Attribute("PComp").Value);
                                    // The list length sets the number of intervals, so any count
                                    // is accepted here, and every value must parse as an int.
                                    string[] intervalsText = xmlElementRead.Attribute("IntervalData").Value.Split(delimitter);
                                    int[] intervals = new int[intervalsText.Length];

                                    for (int i = 0; i < intervals.Length; i++)
                                    {
                                        int interval = Int32.Parse(intervalsText[i]);

                                        // Negative intervals are only allowed when the application ID is 11 (ETS/UTS 100W)
                                        if (interval < 0 && endpointApplicationId != 0x0B)
                                        {
                                            throw new ArgumentException("Negative interval counts only allowed for 100W");
                                        }

                                        intervals[i] = interval;
                                    }
                                    
                                    // The CurrentReading attribute becomes the builder's
                                    // HistoricReading.
                                    FakeSerialPort.AddExpectedResponse(new TwentyFourHourlyPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure24Hr,
                                        EndpointId = endpointId,                                        
                                        HistoricReading = historicReading,
                                        CountRate = countRateCode,
                                        RolloverCode = rolloverCodeCode,
                                        PressureCompensationFactor = pressureComp,
                                        IntervalCountData = intervals,
                                        SequenceNumber = responseSequence
                                    }, delay);
                                    break;

                                case "TwentyFourHourlyChannelInterval":
                                    bool isSecureChInt24Hr = false;
                                    try { isSecureChInt24Hr = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecureChInt24Hr = false; }

                                    var dataType = (IntervalDataType)Enum.Parse(typeof(IntervalDataType), xmlElementRead.Attribute("DataType").Value);
                                    var deviceClassEnum = (DeviceClass)int.Parse(xmlElementRead.Attribute("DeviceClass").Value);
                                    var energyDemandUnit = (CBEnergyType)Enum.Parse(typeof(CBEnergyType), xmlElementRead.Attribute("EnergyType").Value);
                                    var rolloverCodeValue = (RolloverCode)Int32.Parse(xmlElementRead.Attribute("RolloverCode").Value);
                                    var isSignedIntervals = Boolean.Parse(xmlElementRead.Attribute("IntervalsAreSigned").Value);
                                    var pulseConstant = UInt16.Parse(xmlElementRead.Attribute("PulseConstant").Value);
                                    var energyConsumption = UInt32.Parse(xmlElementRead.Attribute("EndConsumption").Value);
                                    // Enum.Parse accepts the interval type by name or number. Only
                                    // Hourly is singled out below; every other value takes the
                                    // longer array.
                                    var intervalLength = (IntervalType)Enum.Parse(typeof(IntervalType), xmlElementRead.Attribute("IntervalType").Value);
                                    var ch = Int32.Parse(xmlElementRead.Attribute("Channel").Value);

                                    intervalsText = xmlElementRead.Attribute("IntervalData").Value.Split(delimitter);
                                    // Hourly data gets 24 slots and any other interval type gets
                                    // 96. IntervalData must hold at least that many values, and
                                    // any extra ones are ignored; a 96-value list with
                                    // IntervalType Hourly keeps only its first 24.
                                    intervals = new int[intervalLength == IntervalType.Hourly ? 24 : 96];

                                    for (int i = 0; i < intervals.Length; i++)
                                    {
                                        int interval = Int32.Parse(intervalsText[i]);

                                        // Negative intervals are only allowed when the application ID is 14
                                        if (interval < 0 && endpointApplicationId != 0x0E)
                                        {
                                            throw new ArgumentException("Negative interval counts only allowed for 100W");
                                        }

                                        intervals[i] = interval;
                                    }

                                    // The attribute is a 32-bit count that
                                    // FromRelativeTimeReference32ToDateTime turns into the
                                    // builder's DateTime. The other channel-interval cases use the
                                    // same conversion.
                                    uint endpointTime = UInt32.Parse(xmlElementRead.Attribute("EndpointTime").Value);

                                    // The data type is passed both to the constructor and as the
                                    // DataType property.
                                    FakeSerialPort.AddExpectedResponse(new TwentyFourHourChannelIntervalPacketBuilder(endpointType, subType, dataType)
                                    {
                                        IsSecureFormat = isSecureChInt24Hr,
                                        EndpointId = endpointId,
                                        DataType = dataType,
                                        MeterDeviceClass = deviceClassEnum,
                                        EnergyDemandUnit = energyDemandUnit,
                                        RolloverCodeValue = rolloverCodeValue,
                                        IsSignedIntervals = isSignedIntervals,
                                        PulseConstant = pulseConstant,
                                        EnergyConsumption = energyConsumption,
                                        IntervalLength = intervalLength,
                                        Channel = ch,
                                        IntervalCountData = intervals,
                                        SequenceNumber = responseSequence,
                                        EndpointTime = endpointTime.FromRelativeTimeReference32ToDateTime()
                                    }, delay);
                                    break;

                                case "FortyDaily":
                                    bool isSecure40Day = false;
                                    try { isSecure40Day = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecure40Day = false; }
                                    // Here CurrentReading maps to the builder's CurrentReading,
                                    // unlike the 24-hour case, which stores it as HistoricReading.
                                    uint historicReading40 = UInt32.Parse(xmlElementRead.Attribute("CurrentReading").Value);
                                    var countRateCode40 = (CountRate)Int32.Parse(xmlElementRead.Attribute("CountRate").Value);
                                    var rolloverCodeCode40 = (RolloverCode)Int32.Parse(xmlElementRead.Attribute("RolloverCode").Value);
                                    ushort pressureComp40 = UInt16.Parse(xmlElementRead.Attribute("PComp").Value);
                                    string[] intervalsText40 = xmlElementRead.Attribute("IntervalData").Value.Split(delimitter);
                                    // Exactly the first 40 values are used. A list with fewer than
                                    // 40 makes the indexing throw, and extra values are ignored.
                                    int[] intervals40 = new int[40];


                                    for (int i = 0; i < intervals40.Length; i++)
                                    {
                                        int interval = Int32.Parse(intervalsText40[i]);

                                        // Negative intervals are only allowed when the application ID is 11 (ETS/UTS 100W)
                                        if (interval < 0 && endpointApplicationId != 0x0B)
                                        {
                                            throw new ArgumentException("Negative interval counts only allowed for 100W");
                                        }

                                        intervals40[i] = interval;
                                    }

                                    FakeSerialPort.AddExpectedResponse(new FortyDailyPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecure40Day,
                                        EndpointId = endpointId,
                                        CurrentReading = historicReading40,
                                        CountRate = countRateCode40,
                                        RolloverCode = rolloverCodeCode40,
                                        PressureCompensationFactor = pressureComp40,
                                        IntervalCountData = intervals40,
                                        SequenceNumber = responseSequence
                                    }, delay);
                                    break;

                                case "FortyDailyChannelInterval":
                                    bool isSecureChInt40Day = false;
                                    try { isSecureChInt40Day = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecureChInt40Day = false; };

                                    var dataType40 = (IntervalDataType)Enum.Parse(typeof(IntervalDataType), xmlElementRead.Attribute("DataType").Value);
                                    var deviceClassEnum40 = (DeviceClass)int.Parse(xmlElementRead.Attribute("DeviceClass").Value);
                                    var energyDemandUnit40 = (CBEnergyType)Enum.Parse(typeof(CBEnergyType), xmlElementRead.Attribute("EnergyType").Value);
                                    var rolloverCodeValue40 = (RolloverCode)Int32.Parse(xmlElementRead.Attribute("RolloverCode").Value);
                                    var isSignedIntervals40 = Boolean.Parse(xmlElementRead.Attribute("IntervalsAreSigned").Value);
                                    var pulseConstant40 = UInt16.Parse(xmlElementRead.Attribute("PulseConstant").Value);
                                    var energyConsumption40 = UInt32.Parse(xmlElementRead.Attribute("EndConsumption").Value);
                                    var intervalLength40 = (IntervalType)Enum.Parse(typeof(IntervalType), xmlElementRead.Attribute("IntervalType").Value);
                                    var ch40 = Int32.Parse(xmlElementRead.Attribute("Channel").Value);

                                    // Reuses the 40-day locals, but unlike FortyDaily the array
                                    // takes its length from the list, so the count is not fixed at
                                    // 40.
                                    intervalsText40 = xmlElementRead.Attribute("IntervalData").Value.Split(delimitter);
                                    intervals40 = new int[intervalsText40.Length];

                                    for (int i = 0; i < intervals40.Length; i++)
                                    {
                                        int interval = Int32.Parse(intervalsText40[i]);

                                        // Negative intervals are only allowed when the application ID is 14
                                        if (interval < 0 && endpointApplicationId != 0x0E)
                                        {
                                            throw new ArgumentException("Negative interval counts only allowed for 100W");
                                        }

                                        intervals40[i] = interval;
                                    }

                                    uint endpointTime40 = UInt32.Parse(xmlElementRead.Attribute("EndpointTime").Value);

                                    FakeSerialPort.AddExpectedResponse(new FortyDailyChannelIntervalPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecureChInt40Day,
                                        EndpointId = endpointId,
                                        DataType = dataType40,
                                        MeterDeviceClass = deviceClassEnum40,
                                        EnergyDemandUnit = energyDemandUnit40,
                                        RolloverCodeValue = rolloverCodeValue40,
                                        IsSignedIntervals = isSignedIntervals40,
                                        PulseConstant = pulseConstant40,
                                        EnergyConsumption = energyConsumption40,
                                        IntervalLength = intervalLength40,
                                        Channel = ch40,
                                        IntervalCountData = intervals40,
                                        SequenceNumber = responseSequence,
                                        EndpointTime = endpointTime40.FromRelativeTimeReference32ToDateTime()
                                    }, delay);
                                    break;

                                case "TableReadHeader":
                                    bool isSecureHdr = false;
                                    try { isSecureHdr = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecureHdr = false; };

                                    // The table-read header takes its reading from the Reading
                                    // attribute, not CurrentReading.
                                    uint captureReading = UInt32.Parse(xmlElementRead.Attribute("Reading").Value);
                                    var countRateCodeHdr = (CountRate)Int32.Parse(xmlElementRead.Attribute("CountRate").Value);
                                    var rolloverCodeCodeHdr = (RolloverCode)Int32.Parse(xmlElementRead.Attribute("RolloverCode").Value);
                                    ushort pressureCompHdr = UInt16.Parse(xmlElementRead.Attribute("PComp").Value);

                                    FakeSerialPort.AddExpectedResponse(new TableReadHeaderPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecureHdr,
                                        EndpointId = endpointId,
                                        Reading = captureReading,
                                        CountRate = countRateCodeHdr,
                                        RolloverCode = rolloverCodeCodeHdr,
                                        PressureCompensationFactor = pressureCompHdr,
                                        SequenceNumber = responseSequence
                                    }, delay);
                                    break;

                                case "TableReadRow":
                                    bool isSecureRow = false;
                                    try { isSecureRow = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecureRow = false; };

                                    byte rowNumber = Byte.Parse(xmlElementRead.Attribute("Rownum").Value);

                                    string[] intervalsTextRow = xmlElementRead.Attribute("IntervalData").Value.Split(delimitter);
                                    // Fixed at 40 entries like FortyDaily, so the list needs at
                                    // least 40 values, and any beyond 40 are ignored.
                                    int[] intervalsRow = new int[40];

                                    for (int i = 0; i < intervalsRow.Length; i++)
                                    {
                                        int interval = Int32.Parse(intervalsTextRow[i]);

                                        // Negative intervals are only allowed when the application ID is 11 (ETS/UTS 100W)
                                        if (interval < 0 && endpointApplicationId != 0x0B)
                                        {
                                            throw new ArgumentException("Negative interval counts only allowed for 100W");
                                        }

                                        intervalsRow[i] = interval;
                                    }


                                    FakeSerialPort.AddExpectedResponse(new TableReadRowPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecureRow,
                                        EndpointId = endpointId,
                                        Rownum = rowNumber,
                                        IntervalCountData = intervalsRow,
                                        SequenceNumber = responseSequence
                                    }, delay);
                                    break;

                                case "TableReadChannelInterval":
                                    bool isSecureChInt = false;
                                    try { isSecureChInt = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecureChInt = false; }

                                    // Assigns locals declared in the
                                    // TwentyFourHourlyChannelInterval section. C# scopes them to
                                    // the whole switch block, and each is assigned here before
                                    // use, so moving or deleting that earlier section would stop
                                    // this section compiling.
                                    dataType = (IntervalDataType)Enum.Parse(typeof(IntervalDataType), xmlElementRead.Attribute("DataType").Value);
                                    deviceClassEnum = (DeviceClass)int.Parse(xmlElementRead.Attribute("DeviceClass").Value);
                                    energyDemandUnit = (CBEnergyType)Enum.Parse(typeof(CBEnergyType), xmlElementRead.Attribute("EnergyType").Value);
                                    rolloverCodeValue = (RolloverCode)Int32.Parse(xmlElementRead.Attribute("RolloverCode").Value);
                                    isSignedIntervals = Boolean.Parse(xmlElementRead.Attribute("IntervalsAreSigned").Value);
                                    pulseConstant = UInt16.Parse(xmlElementRead.Attribute("PulseConstant").Value);
                                    energyConsumption = UInt32.Parse(xmlElementRead.Attribute("EndConsumption").Value);
                                    intervalLength = (IntervalType)Enum.Parse(typeof(IntervalType), xmlElementRead.Attribute("IntervalType").Value);
                                    ch = Int32.Parse(xmlElementRead.Attribute("Channel").Value);

                                    intervalsText = xmlElementRead.Attribute("IntervalData").Value.Split(delimitter);
                                    intervals = new int[intervalsText.Length];
                                    
                                    // No sign check here, so negative values pass whatever the
                                    // application id.
                                    for(int i = 0; i < intervals.Length; i++)
                                    {
                                        intervals[i] = Int32.Parse(intervalsText[i]);
                                    }                                    

                                    endpointTime = UInt32.Parse(xmlElementRead.Attribute("EndpointTime").Value);

                                    FakeSerialPort.AddExpectedResponse(new TableReadChannelIntervalPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecureChInt,
                                        EndpointId = endpointId,
                                        DataType = dataType,
                                        MeterDeviceClass = deviceClassEnum,
                                        EnergyDemandUnit = energyDemandUnit,
                                        RolloverCodeValue = rolloverCodeValue,
                                        IsSignedIntervals = isSignedIntervals,
                                        PulseConstant = pulseConstant,
                                        EnergyConsumption = energyConsumption,
                                        IntervalLength = intervalLength,
                                        Channel = ch,
                                        IntervalCountData = intervals,
                                        SequenceNumber = responseSequence,
                                        EndpointTime = endpointTime.FromRelativeTimeReference32ToDateTime()
                                    }, delay);
                                    break;

                                case "TwentyDayLS":
                                    bool isSecureDayLs = false;
                                    try { isSecureDayLs = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecureDayLs = false; }

                                    // The check runs before any of this element's other attributes
                                    // are read.
                                    if(endpointApplicationId != 0x0B)
                                    {
                                        throw new ArgumentException("Read leak sensor data only allowed for 100W");
                                    }

                                    byte hwVersion = Byte.Parse(xmlElementRead.Attribute("HardwareVers").Value);
                                    byte fwVersion = Byte.Parse(xmlElementRead.Attribute("FirmwareVers").Value);

                                    string[] countsRaw = xmlElementRead.Attribute("LeakSensorData").Value.Split(delimitter);
                                    // Exactly 20 counts are taken, each parsed as uint, so a
                                    // negative value in LeakSensorData throws.
                                    uint[] counts = new uint[20];

                                    for (int i = 0; i < counts.Length; i++)
                                    {
                                        uint count = UInt32.Parse(countsRaw[i]);
                                        counts[i] = count;
                                    }                                    

                                    FakeSerialPort.AddExpectedResponse(new TwentyDayLeakSensorPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecureDayLs,
                                        EndpointId = endpointId,
                                        LeakSensorFirmwareVersion = fwVersion,
                                        LeakSensorHardwareVersion = hwVersion,
                                        LeakSensorData = counts,
                                        SequenceNumber = responseSequence
                                    }, delay);
                                    break;

                                case "EventLog":
                                    bool isSecureEvLog = false;
                                    try { isSecureEvLog = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecureEvLog = false; }

                                    // Same 0x0B requirement as the leak-sensor case, with the same
                                    // message.
                                    if (endpointApplicationId != 0x0B)
                                    {
                                        throw new ArgumentException("Read leak sensor data only allowed for 100W");
                                    }

                                    string[] evlogEvents = xmlElementRead.Attribute("EventLogData").Value.Split(new char[] { ',' });

                                    // Exactly 16 event values are taken, each a ushort from 0 to
                                    // 65535.
                                    ushort[] events = new ushort[16];

                                    for (int i = 0; i < events.Length; i++)
                                    {
                                        ushort evt = UInt16.Parse(evlogEvents[i]);
                                        events[i] = evt;
                                    }

                                    FakeSerialPort.AddExpectedResponse(new EventLogPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecureEvLog,
                                        EndpointId = endpointId,
                                        EventLogData = events,
                                        SequenceNumber = responseSequence
                                    }, delay);
                                    break;

                                case "PassFail":
                                    bool isSecurePass = false;
                                    try { isSecurePass = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecurePass = false; }

                                    // PassFailErrorCode is cast from an integer, so it must be
                                    // numeric, and a value with no named member still goes
                                    // through.
                                    PassFailErrorCode passFailCode = (PassFailErrorCode)Int32.Parse(xmlElementRead.Attribute("PassFailErrorCode").Value);
                                    byte downMsgNum = Byte.Parse(xmlElementRead.Attribute("DownlinkMessageNum").Value);

                                    FakeSerialPort.AddExpectedResponse(new PassFailPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecurePass,
                                        EndpointId = endpointId,
                                        PassFailCode = passFailCode,
                                        DownlinkMessageNum = downMsgNum,
                                        SequenceNumber = responseSequence
                                    }, delay);
                                    break;

                                case "UnsupportedCmd":
                                    bool isSecureUnsup = false;
                                    try { isSecureUnsup = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecureUnsup = false; }

                                    // Reuses downMsgNum, declared in the PassFail section.
                                    downMsgNum = Byte.Parse(xmlElementRead.Attribute("DownlinkMessageNum").Value);

                                    FakeSerialPort.AddExpectedResponse(new UnsupportedCmdPacketBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecureUnsup,
                                        EndpointId = endpointId,
                                        DownlinkMessageNum = downMsgNum,
                                        SequenceNumber = responseSequence
                                    }, delay);
                                    break;

                                case "SecureCommandResponse":
                                    bool isSecureCmdRes = false;
                                    try { isSecureCmdRes = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecureCmdRes = false; }

                                    passFailCode = (PassFailErrorCode)Int32.Parse(xmlElementRead.Attribute("PassFailErrorCode").Value);
                                    downMsgNum = Byte.Parse(xmlElementRead.Attribute("DownlinkMessageNum").Value);
                                    byte upMsgNum = Byte.Parse(xmlElementRead.Attribute("UplinkMessageNum").Value);

                                    // SubCommand is read only when the uplink message number
                                    // equals ExtendedIntervalData; otherwise 0 is sent, and the
                                    // attribute may be absent.
                                    byte subCommandNum = 0x00;
                                    if (upMsgNum == (byte)UplinkMessageType.ExtendedIntervalData)
                                    {
                                        subCommandNum = Byte.Parse(xmlElementRead.Attribute("SubCommand").Value);
                                    }                                    

                                    // TrackingID is required here and in DemandReset, and must fit
                                    // a uint.
                                    uint trackingId = UInt32.Parse(xmlElementRead.Attribute("TrackingID").Value);

                                    byte[] errorData = null;
                                    // ErrorInfoData is read only for CommandResponse uplinks, and
                                    // then the attribute must be present. An empty value leaves
                                    // errorData null, as does any other uplink type. Example:
                                    // "3,0,17" gives the bytes 3, 0 and 17.
                                    if (upMsgNum == (byte)UplinkMessageType.CommandResponse)
                                    {
                                        string tempStr = xmlElementRead.Attribute("ErrorInfoData").Value;
                                        if (tempStr != "")
                                        {
                                            string[] strErrorInfo = tempStr.Split(new char[] { ',' });
                                            errorData = new byte[strErrorInfo.Length];
                                            int index = 0;
                                            foreach (string str in strErrorInfo)
                                            {
                                                errorData[index++] = Byte.Parse(str);
                                            }
                                        }
                                    }

                                    FakeSerialPort.AddExpectedResponse(new SecureCommandRespPktBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecureCmdRes,
                                        EndpointId = endpointId,
                                        PassFailCode = passFailCode,
                                        DownlinkMessageNum = downMsgNum,
                                        UplinkMessageNum = upMsgNum,
                                        SubCommandNum = subCommandNum,
                                        TrackingID = trackingId,
                                        ErrorInfoData = errorData,
                                        SequenceNumber = responseSequence
                                    }, delay);
                                    break;

                                case "DemandReset":
                                    bool isSecureDmdRes = false;
                                    try { isSecureDmdRes = Boolean.Parse(xmlElementRead.Attribute("IsSecure").Value); }
                                    catch { isSecureDmdRes = false; }

                                    passFailCode = (PassFailErrorCode)Int32.Parse(xmlElementRead.Attribute("PassFailErrorCode").Value);
                                    trackingId = UInt32.Parse(xmlElementRead.Attribute("TrackingID").Value);

                                    // DataAreValid must parse as a boolean; unlike IsSecure, it
                                    // has no fallback.
                                    bool isDataValidDmdRes = Boolean.Parse(xmlElementRead.Attribute("DataAreValid").Value);
                                    uint maxWattsDmdRes = UInt32.Parse(xmlElementRead.Attribute("MaxWatts").Value);
                                    uint accWattsDmdRes = UInt32.Parse(xmlElementRead.Attribute("CumulativeWatts").Value);
                                    uint curWattsDmdRes = UInt32.Parse(xmlElementRead.Attribute("ContinuousWatts").Value);

                                    FakeSerialPort.AddExpectedResponse(new DemandResetRespPktBuilder(endpointType, subType)
                                    {
                                        IsSecureFormat = isSecureDmdRes,
                                        EndpointId = endpointId,
                                        PassFailCode = passFailCode,
                                        TrackingID = trackingId,
                                        DataAreValid = isDataValidDmdRes,
                                        MaxWatts = maxWattsDmdRes,
                                        CumulativeWatts = accWattsDmdRes,
                                        ContinuousWatts = curWattsDmdRes,
                                        SequenceNumber = responseSequence
                                    }, delay);
                                    break;
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds GPS sentences from a saved NMEASentences section in document order. Each is
        /// queued with its stored delay divided by the speed factor; Delay 3000 with a factor of 3
        /// queues the sentence at 1000. A missing Sentence or Delay attribute, or a delay that is
        /// not an integer, throws and leaves the earlier sentences queued.
        /// </summary>
        private static void LoadNMEASentences(XDocument configuration)
        {
            int speedFactor = GetSpeedFactor(configuration);

            XElement xElementChoiceConnectSimulator = configuration.Element("ChoiceConnectSimulator");
            if (xElementChoiceConnectSimulator == null)
            {
                return;
            }

            XElement xElementNMEASentences = xElementChoiceConnectSimulator.Element("NMEASentences");
            if (xElementNMEASentences == null)
            {
                return;
            }

            foreach (XElement xElementNMEASentence in xElementNMEASentences.Elements())
            {
                // The text is parsed exactly as saved, with no GetSimulatedSentence step, because
                // the log path saves the already converted text.
                string sentence = xElementNMEASentence.Attribute("Sentence").Value;

                int delay = Int32.Parse(xElementNMEASentence.Attribute("Delay").Value);
                delay = delay / speedFactor;

                INMEASentence result = NMEASentenceFactory.GetNMEASentence(sentence);
                // Sentences the factory rejects are skipped without a log entry.
                if (result != null)                
                {
                    FakeGPSSerialPort.AddExpectedNMEASentence(result, delay);
                }
            }            
        }
        #endregion
    }
}
