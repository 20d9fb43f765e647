/*
 * Tests for a meter-radio library. They build simulated radio packets with packet builders and
 * check the endpoint readings, two-way responses, GPS fixes and log reads that the library decodes
 * from them. RadioTests only decodes: each builder goes through ChoiceConnectEndpointFactory, and
 * the result's fields are checked against what was put in. RadioSimulatorTests drives
 * ChoiceConnectRadio and GPSRadio against a fake platform and fake serial port. It collects their
 * events in concurrent queues and polls with WaitFor. Three private builder subclasses reshape the
 * built bytes into the layout the decoder reads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders;
using Galrivan.Mobile.Radio.Diagnostics;
using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Radio.SRead.NMEASentences;
using Xunit;

namespace Galrivan.Tests
{
    public class RadioTests
    {
        [Fact]
        public void ScmBubbleUpDecodesIntoA40GReadingWithItsTampers()
        {
            // The most significant tamper byte should surface as TiltTamper and the least
            // significant as MagneticTamper on a 40G reading.
            var builder = new ScmPacketBuilder(EndpointType.Endpoint40G)
            {
                EndpointId = 0x02ABCDEF, Reading = 0x123456, MostSignificantByteTamper = 2, LeastSignificantByteTamper = 1,
            };

            // Assert.IsType both checks the class chosen by the factory and returns the cast
            // object, so a wrong endpoint class fails here, before any field check.
            var endpoint = Assert.IsType<Endpoint40G>(ChoiceConnectEndpointFactory.BuildEndpoint(builder));
            var reading = Assert.IsType<EndpointReading40G>(endpoint.Reading);

            Assert.Equal(0x02ABCDEFu, endpoint.EndpointId);
            Assert.Equal(MarketType.Gas, endpoint.MarketType);
            Assert.Equal(0x123456u, reading.Read);
            Assert.Equal(2, reading.TiltTamper);
            Assert.Equal(1, reading.MagneticTamper);
            // Validate is called for its effect alone: any exception it throws fails the test.
            reading.RawRead.Validate();
        }

        /// <summary>
        /// Two rows: a plain Phase3 packet and a secure Phase4 packet, each expected to yield its
        /// own EndpointType.
        /// </summary>
        [Theory]
        [InlineData(false, (byte)Endpoint100WSubtype.Phase3, EndpointType.Endpoint100WPhase3)]
        [InlineData(true, (byte)Endpoint100WSubtype.Phase4, EndpointType.Endpoint100WPhase4)]
        public void ScmPlusBubbleUpDecodesIntoA100WReading(bool secure, byte subtype, EndpointType expectedType)
        {
            var endpointTime = new DateTime(2026, 3, 4, 5, 6, 8, DateTimeKind.Utc);
            var builder = new ScmPlusPacketBuilder(EndpointType.Endpoint100W, subtype)
            {
                EndpointId = 87654321, Reading = 4567890, IsSecureFormat = secure, EndpointTime = endpointTime,
                MostSignificantByteTamper = 0x21, LeastSignificantByteTamper = 0x43,
            };

            var endpoint = Assert.IsType<Endpoint100W>(ChoiceConnectEndpointFactory.BuildEndpoint(builder));

            Assert.Equal(expectedType, endpoint.EndpointType);
            Assert.Equal(MarketType.Water, endpoint.MarketType);
            Assert.Equal(87654321u, endpoint.EndpointId);
            Assert.Equal(4567890u, endpoint.Reading.Read);
            Assert.Equal(0x21, endpoint.Reading.PhysicalTamper);
            Assert.Equal(0x43, endpoint.Reading.EncoderTamper);
            // Without the secure format the reading's EndpointTime must be null, not a default
            // date.
            Assert.Equal(secure ? endpointTime : (DateTime?)null, endpoint.Reading.EndpointTime);
            endpoint.Reading.RawRead.Validate();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TBupBubbleUpDecodesIntoA100TValveReading(bool secure)
        {
            // With the GGRD device class the factory picks the GGRD reading type. All five values
            // asserted below come from the two tamper bytes set here.
            var builder = new TBupPacketBuilder(EndpointType.ChoiceConnect100T, DeviceClass.GGRD)
            {
                EndpointId = 5550001, IsSecureFormat = secure,
                MostSignificantByteTamper = 0x42, LeastSignificantByteTamper = 0x0C,
            };

            var endpoint = Assert.IsType<Endpoint100T>(ChoiceConnectEndpointFactory.BuildEndpoint(builder));
            var reading = Assert.IsType<EndpointReading100TGGRD>(endpoint.Reading);

            Assert.Equal(5550001u, endpoint.EndpointId);
            Assert.Equal(DeviceClass.GGRD, endpoint.DeviceClass);
            Assert.Equal(Endpoint100TSubtype.Phase1, endpoint.Subtype);
            Assert.Equal(2, reading.TiltTamper);
            Assert.Equal(1, reading.NonMetrologyProgrammingCounter);
            Assert.Equal(1, reading.LowBatteryTamper);
            Assert.Equal(GGRDValveStatus.ValveArmedCanBeOpened, reading.ValveStatus);
        }

        [Theory]
        [InlineData(EndpointType.Endpoint500G, typeof(Endpoint500G))]
        [InlineData(EndpointType.Endpoint500W, typeof(Endpoint500W))]
        public void Beacon500SDecodesIntoThe500SeriesEndpoint(EndpointType type, Type expected)
        {
            // Every 500-series row uses subtype 1; the row's EndpointType alone decides which
            // endpoint class comes back.
            var endpoint = ChoiceConnectEndpointFactory.BuildEndpoint(new Beacon500SPacketBuilder(type, 1) { EndpointId = 1234567 });

            Assert.IsType(expected, endpoint);
            Assert.Equal(1234567u, endpoint.EndpointId);
            // The extended type reported by the endpoint equals the byte value of the EndpointType
            // given to the builder.
            Assert.Equal((byte)type, ((ISupportExtendedTypes)endpoint).ExtendedType);
            // Only the start of the JSON's Data array is checked, as text.
            Assert.Contains("\"Data\":[104,22,170,", endpoint.ToJson());
        }

        [Fact]
        public void TwentyFourHourlyResponseIsDecodedIntoHourlyIntervals()
        {
            // BuildTwoWayResponse needs an endpoint, so a plain bubble-up for the same id is
            // decoded first.
            var endpoint = ChoiceConnectEndpointFactory.BuildEndpoint(new ScmPlusPacketBuilder(EndpointType.Endpoint100W) { EndpointId = 777 });
            DateTime now = DateTime.UtcNow;
            // Start of the current hour, moved back three hours. For example, at 14:37 this gives
            // 11:00.
            DateTime requested = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0).AddHours(-3);
            var request = new TwentyFourHourlyRequest(777, EndpointType.Endpoint100W, 9, requested, false);
            // Counts 10, 20, … 240, so each interval's count shows which input slot it came from.
            int[] counts = Enumerable.Range(1, 24).Select(i => i * 10).ToArray();
            var builder = new TwentyFourHourlyPacketBuilder(EndpointType.Endpoint100W, 0)
            {
                EndpointId = 777, HistoricReading = 100000, CountRate = CountRate.One0, RolloverCode = RolloverCode.SixDials,
                PressureCompensationFactor = 10000, IntervalCountData = counts, SequenceNumber = 9,
                EndpointTime = now, TransmitTime = now,
            };

            var response = Assert.IsType<TwentyFourHourly100WResponse>(ChoiceConnectEndpointFactory.BuildTwoWayResponse(endpoint, builder, request));

            Assert.Same(request, response.Request);
            Assert.Equal(9, response.SequenceNumber);
            Assert.Equal(777u, response.EndpointID);
            Assert.Equal(100000u, response.HistoricReading);
            // The historic reading's time is the request's time, not the EndpointTime set on the
            // builder.
            Assert.Equal(requested, response.HistoricReadingDateTime);
            Assert.Equal(24, response.Intervals.Count);
            Assert.Equal(10, response.Intervals[0].PulseCount);
            // Intervals step back one hour each from the requested time, so index 2 lies two hours
            // before it. Its read is 100000 − 10 − 20 = 99970.
            Assert.Equal(requested.AddHours(-2), response.Intervals[2].ReadDateTime);
            // The reading at the end of interval 2 is the historic reading less the newer intervals.
            Assert.Equal(100000u - 10 - 20, response.Intervals[2].Read);
        }

        [Fact]
        public void TableReadIntervalsPrePartialConsumptionWrapsBackPastARolloverOfTheEndReading()
        {
            // Only the newest of the 960 counts is non-zero.
            int[] counts = new int[960];
            counts[0] = 30;
            var builder = new PlainTableReadChannelIntervalPacketBuilder
            {
                EndpointId = 888, DataType = IntervalDataType.SixteenBitHourly, RolloverCodeValue = RolloverCode.SixDials,
                PulseConstant = 100, EnergyConsumption = 10, IntervalLength = IntervalType.Hourly, IntervalCountData = counts,
                EndpointTime = DateTime.UtcNow,
            };

            // With six dials the register wraps at 1,000,000. An end reading of 10 less a partial
            // interval of 30 gives −20, which wraps to 999980.
            var packet = Assert.IsType<TableReadChannelIntervalsResponsePacket>(builder.ToPacket());

            // The register rolled over to 10 during the partial interval of 30.
            Assert.Equal(999980u, packet.PrePartialConsumption);
        }

        /// <summary>The table-read builder with the plain two-way header that the decoder reads.</summary>
        private class PlainTableReadChannelIntervalPacketBuilder : TableReadChannelIntervalPacketBuilder
        {
            /// <summary>
            /// The header is made short here, but the base still writes the long lead that
            /// BuildPacketData then cuts out.
            /// </summary>
            public PlainTableReadChannelIntervalPacketBuilder() : base(EndpointType.CentronBridge, 0) { IsLongFormat = false; }

            protected override void BuildPacketData(PacketBuilder<TableReadChannelIntervalsResponsePacket> builder)
            {
                // The base must fill PacketData first, or there would be no lead to splice.
                base.BuildPacketData(builder);
                // The builder writes a nine-byte long-format lead; the decoder reads the six-byte
                // plain one: count, packet type (T25), length, two spare bytes, uplink message number.
                PacketData.RemoveRange(1, 9);
                // The removal and the insertion both happen at index 1, so byte 0 and everything
                // after the old lead keep their order. The packet ends three bytes shorter.
                PacketData.InsertRange(1, new byte[] { 0x3D, 0x82, 0x1D, 0x00, 0x00, 0x29 });
            }
        }

        [Fact]
        public void ChannelIntervalsResponseReportsTheIntervalLengthItsTimesStepBy()
        {
            DateTime now = DateTime.UtcNow;
            // Start of the current UTC hour, moved back one hour.
            DateTime requested = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0, DateTimeKind.Utc).AddHours(-1);
            var packet = (TwentyFourHourlyChannelIntervalsResponsePacket)new ThirteenHourChannelIntervalPacketBuilder { EndpointId = 889, EndpointTime = now }.ToPacket();
            // As the radio library does with an answer (internal there): the requested time from the request, then the response.
            typeof(TwentyFourHourlyChannelIntervalsResponsePacket).GetMethod("CalcReadingConsumptionTime", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(packet, new object[] { new TwentyFourHourlyChannelIntervalRequest(889, EndpointType.CentronBridge, 4, requested, false, 1, 0) });
            // The response's constructor is not public, so Activator is called with NonPublic
            // binding. The null binder and null culture take the defaults.
            var response = (TwentyFourHourlyChannelIntervalsCentronBridgeResponse)Activator.CreateInstance(typeof(TwentyFourHourlyChannelIntervalsCentronBridgeResponse),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { packet }, null);

            Assert.Equal(13, response.Intervals.Count);
            // Index 0 is the newest interval, and each later index is one hour earlier.
            Assert.Equal(TimeSpan.FromHours(1), response.Intervals[0].ReadDateTime - response.Intervals[1].ReadDateTime);
            // The response must report the hourly length its times step by.
            Assert.Equal(IntervalType.Hourly, response.IntervalType);
        }

        /// <summary>An hourly channel-interval answer that carries 13 hours: the builder's 24 counts cut after the 13th.</summary>
        private class ThirteenHourChannelIntervalPacketBuilder : TwentyFourHourChannelIntervalPacketBuilder
        {
            public ThirteenHourChannelIntervalPacketBuilder() : base(EndpointType.CentronBridge, 6, IntervalDataType.SixteenBitHourly)
            {
                IsLongFormat = false;
                IntervalLength = IntervalType.Hourly;
                // Twenty-four counts 1 to 24, of which BuildPacketData keeps 13.
                IntervalCountData = Enumerable.Range(1, 24).ToArray();
            }

            protected override void BuildPacketData(PacketBuilder<TwentyFourHourlyChannelIntervalsResponsePacket> builder)
            {
                // The base writes all 24 counts first. Removing 22 bytes from offset 22 + 26 = 48
                // drops counts 14 through 24.
                base.BuildPacketData(builder);
                // The counts, two bytes each, follow the 22 bytes of lead, endpoint and interval header.
                PacketData.RemoveRange(22 + 13 * 2, 11 * 2);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OpenWayLeakSensorLongFrameLengthsCountItsBytes(bool secure)
        {
            // Eighty entries make the frame long enough to need the long format.
            var builder = new OpenWayLeakSensorFrameBuilder { EndpointId = 999, IsSecureFormat = secure, LeakSensorData = new ulong[80] };

            // ToPacket returns null here, so only the bytes left in PacketData are checked.
            builder.ToPacket();
            byte[] data = builder.PacketData.ToArray();

            // The radio's framing keeps a long frame only when its length (bytes 1-2) counts the bytes
            // after it; the message length (bytes 5-6) counts from byte 7 up to the CRC16.
            Assert.Equal(data.Length - 3, (data[1] << 8) | data[2]);
            // Both lengths are read big-endian, high byte first. For example, bytes 0x01, 0x2C
            // read as 300.
            Assert.Equal(data.Length - 21, (data[5] << 8) | data[6]);
        }

        /// <summary>The leak sensor builder's long frame as built; the decoder reads short frames only.</summary>
        private class OpenWayLeakSensorFrameBuilder : OpenWayLeakSensorPacketBuilder
        {
            public OpenWayLeakSensorFrameBuilder() : base(EndpointType.Endpoint100W, 0) { }

            /// <summary>
            /// With this override the build finishes without decoding the long frame.
            /// </summary>
            protected override OpenWayLeakSensorResponsePacket BuildPacket(byte[] packetData) => null;
        }

        [Theory]
        [InlineData(PassFailErrorCode.Success)]
        [InlineData(PassFailErrorCode.ParameterOutOfRange)]
        public void PassFailResponseCarriesTheEndpointsVerdict(PassFailErrorCode code)
        {
            var endpoint = ChoiceConnectEndpointFactory.BuildEndpoint(new ScmPlusPacketBuilder(EndpointType.Gas, 2) { EndpointId = 4242 });
            var request = new TimeSyncRequest(4242, EndpointType.Gas, 3, true);
            // The builder's sequence number 3 matches the request's, and both use the same
            // endpoint id.
            var builder = new PassFailPacketBuilder(EndpointType.Gas, 2) { EndpointId = 4242, PassFailCode = code, DownlinkMessageNum = 0x21, SequenceNumber = 3 };

            Assert.IsType<Endpoint100G>(endpoint);
            // The response is built from the endpoint, the answer bytes and the request together.
            var response = Assert.IsType<PassFailResponse>(ChoiceConnectEndpointFactory.BuildTwoWayResponse(endpoint, builder, request));

            Assert.Equal(code, response.PassFailCode);
            Assert.Equal(0x21, response.DownlinkMessageNum);
            Assert.Equal(3, response.SequenceNumber);
            Assert.Equal(4242u, response.EndpointID);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SimulatedTwoWayAnswersCarryTheirFormatAndLengthsInTheHeader(bool secure)
        {
            var events = Enumerable.Range(0, 16).Select(i => (ushort)(((int)EventLog.Leak << 10) | i)).ToArray();
            // Leak values 100, 200, … 2000.
            var leaks = Enumerable.Range(1, 20).Select(i => (uint)i * 100).ToArray();
            // Assigning a builder to a packet variable relies on the builder converting to its
            // packet type.
            EventLogResponsePacket eventLog = new EventLogPacketBuilder(EndpointType.Endpoint100W, 0) { IsSecureFormat = secure, EventLogData = events };
            TwentyDayLeakSensorResponsePacket leak = new TwentyDayLeakSensorPacketBuilder(EndpointType.Endpoint100W, 0)
            {
                IsSecureFormat = secure, LeakSensorData = leaks, LeakSensorHardwareVersion = 2, LeakSensorFirmwareVersion = 3,
            };
            UnsupportedCmdResponsePacket unsupported = new UnsupportedCmdPacketBuilder(EndpointType.Endpoint100W, 0) { IsSecureFormat = secure, DownlinkMessageNum = 0x21 };

            // The same header rules are checked on all three packet kinds.
            Assert.All(new SReadPacket[] { eventLog, leak, unsupported }, packet =>
            {
                Assert.Equal(secure, packet.IsSecureFormat);
                // Byte 1 counts the bytes after it; byte 4 the same less the sixteen it leaves out.
                Assert.Equal(packet.Data.Length - 2, packet.Data[1]);
                // For example, a 40-byte packet needs 38 in byte 1 and 22 in byte 4.
                Assert.Equal(packet.Data.Length - 18, packet.Data[4]);
            });
            Assert.Equal(Enumerable.Repeat(EventLog.Leak, 16), eventLog.EventLogData.Select(e => e.EventLog));
            Assert.Equal(leaks, leak.LeakSensorData);
            Assert.Equal(3, leak.LeakSensorFirmwareVersion);
            Assert.Equal(0x21, unsupported.DownlinkMessageNum);
        }
    }

    /// <summary>
    /// These tests change process-wide state: the PlatformHost platform and FakeSerialPort's static
    /// queues. xUnit runs test classes in the same collection one after another, never in parallel.
    /// </summary>
    [Collection("RadioProcessState")]
    public class RadioSimulatorTests
    {
        /// <summary>
        /// The platform must be set before the settings are built, because they read
        /// PlatformHost.Platform. Clearing the expected readings stops packets queued by an earlier
        /// test from showing up here.
        /// </summary>
        private static ChoiceConnectRadio SimulatedRadio()
        {
            PlatformHost.SetPlatform(new FakeBlePlatform());
            FakeSerialPort.ClearExpectedReadings();
            return new ChoiceConnectRadio(new ChoiceConnectRadioSettings(PlatformHost.Platform, "MC3 Simulator", "Fake01"));
        }

        /// <summary>
        /// Polls every 20 ms for up to 10 seconds. A timeout returns silently, so the assertions
        /// that follow report the failure.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(20);
            }
        }

        [Fact]
        public async Task BubbleUpsFromTheSimulatedRadioArriveAsEndpointReads()
        {
            var radio = SimulatedRadio();
            var reads = new ConcurrentQueue<ChoiceConnectEndpoint>();
            // The handler is attached before Connect, so no early read is missed.
            radio.EndpointRead += (s, e) => reads.Enqueue(e.Data);
            // The simulator configuration is loaded before Connect. It holds two bubble-ups, one
            // SCM and one SCM+, at different delays.
            FakeBlePlatform.LoadConfiguration(XDocument.Parse(
                "<ChoiceConnectSimulator SpeedFactor=\"1\"><Readings>" +
                "<Reading><BubbleUp Delay=\"10\" PacketType=\"Scm\" EndpointType=\"Endpoint40G\" EndpointId=\"3100001\" Reading=\"4321\" MsbTamper=\"0\" LsbTamper=\"0\"/></Reading>" +
                "<Reading><BubbleUp Delay=\"20\" PacketType=\"Scm_Plus\" EndpointType=\"Endpoint100W\" Subtype=\"0\" EndpointId=\"3100002\" Reading=\"98765\" MsbTamper=\"0\" LsbTamper=\"0\"/></Reading>" +
                "</Readings></ChoiceConnectSimulator>"));

            await radio.Connect();
            Assert.Equal(ConnectionState.Connected, radio.RadioStatistics.ConnectionState);
            await radio.StartRead();
            // Reading is stopped before Disconnect, after both reads have come in.
            WaitFor(() => reads.Count >= 2);
            await radio.StopRead();
            await radio.Disconnect();

            // Arrival order is not asserted, so the readings are sorted before comparing.
            Assert.Equal(new uint[] { 4321, 98765 }, reads.Select(r => ((ISupportConsumption)r).Reading.Read).OrderBy(x => x));
            Assert.Contains(reads, r => r is Endpoint40G && r.EndpointId == 3100001);
            Assert.Contains(reads, r => r is Endpoint100W && r.EndpointId == 3100002);
        }

        [Fact]
        public void NmeaFromTheSimulatedGpsArrivesAsAPositionFix()
        {
            // Only the platform is set here; this test queues nothing on the fake serial port.
            PlatformHost.SetPlatform(new FakeBlePlatform());
            FakeBlePlatform.LoadConfiguration(XDocument.Parse(
                "<ChoiceConnectSimulator SpeedFactor=\"1\"><NMEASentences>" +
                "<NMEASentence Delay=\"10\" Sentence=\"$GPRMC,135339.000,A,3707.3345,N,12209.4481,W,6.249,121.06,180113,,,A*46\"/>" +
                "</NMEASentences></ChoiceConnectSimulator>"));
            var fixes = new ConcurrentQueue<RMC>();
            var gps = new GPSRadio(CommunicationType.BlueToothClassic);
            // Only RMC sentences are queued; any other sentence type is ignored.
            gps.PacketReceived += (s, e) => { if (e.NMEASentence is RMC rmc) { fixes.Enqueue(rmc); } };

            gps.Connect("GPS");
            WaitFor(() => fixes.Count >= 1);
            gps.Disconnect();

            RMC fix = Assert.Single(fixes);
            // The latitude keeps the sentence's degrees-and-minutes figure as it stands, not
            // decimal degrees.
            Assert.Equal(3707.3345, fix.LatitudeDegrees);
            Assert.Equal(Direction.West, fix.LongitudeDirection);
            // The fix time joins the sentence's time 135339.000 with its date 180113, read as day,
            // month, year.
            Assert.Equal(new DateTime(2013, 1, 18, 13, 53, 39), fix.FixDateTimeUTC);
        }

        [Fact]
        public void NmeaNumbersKeepTheirDecimalPointUnderACommaDecimalCulture()
        {
            // The thread's culture is saved here and restored in finally, so later tests on this
            // thread are unaffected.
            var before = CultureInfo.CurrentCulture;
            try
            {
                // German formatting uses a comma as the decimal separator, so culture-sensitive
                // parsing would misread the sentence's dot-decimal numbers.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                var rmc = Assert.IsType<RMC>(NMEASentenceFactory.GetNMEASentence("$GPRMC,135339.000,A,3707.3345,N,12209.4481,W,6.249,121.06,180113,,,A*46"));
                var gga = Assert.IsType<GGA>(NMEASentenceFactory.GetNMEASentence("$GPGGA,024852.000,3702.4392,N,12208.4335,W,2,12,0.65,-23.8,M,-26.4,M,,0000*4F"));

                Assert.Equal(3707.3345, rmc.LatitudeDegrees);
                Assert.Equal(12209.4481, rmc.LongitudeDegrees);
                Assert.Equal(121.06, rmc.HeadingInDegrees);
                Assert.Equal(0.65, gga.HDOP);
                // Negative values must parse too, with both the sign and the decimal point kept.
                Assert.Equal(-23.8, gga.Altitude);
            }
            finally
            {
                CultureInfo.CurrentCulture = before;
            }
        }

        /// <summary>
        /// Rows: a Water filter reads both water endpoints, 41 and 42. A Gas filter reads only 43.
        /// Water with id 42 on the ERT list reads only 42.
        /// </summary>
        [Theory]
        [InlineData(MarketType.Water, null, new uint[] { 41, 42 })]
        [InlineData(MarketType.Gas, null, new uint[] { 43 })]
        [InlineData(MarketType.Water, 42u, new uint[] { 42 })]
        public void MarketTypeFilterAndErtFilterListDecideWhichBubbleUpsAreRead(MarketType market, uint? listed, uint[] expected)
        {
            // No platform is set and no connection is made. Packets go straight to PacketReceived,
            // and the result is checked right after the three calls, with no wait.
            var radio = new ChoiceConnectRadio(new ChoiceConnectRadioSettings(new FakeBlePlatform(), "MC3 Simulator", "Fake01"));
            var reads = new ConcurrentQueue<uint>();
            radio.EndpointRead += (s, e) => reads.Enqueue(e.Data.EndpointId);
            radio.LoadMarketTypeFilter(new[] { market });
            if (listed.HasValue)
            {
                // The list entry is marked with the water market mask.
                radio.Add(new ErtFilterListRec(listed.Value, MarketType.Water.ToMarketTypeBitMask()));
            }

            // Fed in id order, 41, 42, 43, which the expected arrays follow.
            radio.PacketReceived(new ScmPacketBuilder(EndpointType.Endpoint40W) { EndpointId = 41 }.ToPacket());
            radio.PacketReceived(new ScmPlusPacketBuilder(EndpointType.Endpoint100W) { EndpointId = 42 }.ToPacket());
            radio.PacketReceived(new ScmPacketBuilder(EndpointType.Endpoint40G) { EndpointId = 43 }.ToPacket());

            Assert.Equal(expected, reads.ToArray());
        }

        [Fact]
        public async Task TwoWayRequestIsAnsweredByTheSimulatedEndpoint()
        {
            var radio = SimulatedRadio();
            var responses = new ConcurrentQueue<TwoWayResponseReceivedEventArgs>();
            radio.TwoWayResponseReceived += (s, e) => responses.Enqueue(e);
            // The request is added before Connect. Its sequence number 5 is the one the first
            // queued answer carries.
            var request = new TimeSyncRequest(3200001, EndpointType.Endpoint100W, 5, true);
            radio.Add(request);
            // The last argument differs between the two queued answers: 10 for this one and 5 for
            // the one with sequence 6.
            FakeSerialPort.AddExpectedResponse(new PassFailPacketBuilder(EndpointType.Endpoint100W, 0)
            {
                EndpointId = 3200001, PassFailCode = PassFailErrorCode.Success, SequenceNumber = 5,
            }.ToPacket(), 10);
            // The endpoint's answer to a command nobody sent it does not come.
            FakeSerialPort.AddExpectedResponse(new PassFailPacketBuilder(EndpointType.Endpoint100W, 0)
            {
                EndpointId = 3200001, PassFailCode = PassFailErrorCode.Success, SequenceNumber = 6,
            }.ToPacket(), 5);

            await radio.Connect();
            await radio.StartRead();
            WaitFor(() => responses.Count >= 1);
            await radio.Disconnect();

            // Exactly one response is expected: the one with sequence 5.
            var answer = Assert.Single(responses);
            var passFail = Assert.IsType<PassFailResponse>(answer.TwoWayResponse);
            // The response carries the very request object that was added.
            Assert.Same(request, passFail.Request);
            Assert.Equal(PassFailErrorCode.Success, passFail.PassFailCode);
            Assert.Equal(3200001u, answer.Endpoint.EndpointId);
        }

        /// <summary>
        /// One read session delivers a reading and is stopped. A second session then gets a request
        /// whose answer is queued only after the restart.
        /// </summary>
        [Fact]
        public async Task ReadStartedAgainAfterEveryPacketWentOutStillSendsTheAnswerAskedFor()
        {
            var radio = SimulatedRadio();
            var reads = new ConcurrentQueue<ChoiceConnectEndpoint>();
            var responses = new ConcurrentQueue<TwoWayResponseReceivedEventArgs>();
            radio.EndpointRead += (s, e) => reads.Enqueue(e.Data);
            radio.TwoWayResponseReceived += (s, e) => responses.Enqueue(e);
            // A plain reading is queued, as opposed to the two-way answers queued with
            // AddExpectedResponse.
            FakeSerialPort.AddExpectedReading(new ScmPacketBuilder(EndpointType.Endpoint40W) { EndpointId = 3200001 }.ToPacket(), 10);

            await radio.Connect();
            await radio.StartRead();
            WaitFor(() => reads.Count >= 1);
            await radio.StopRead();
            await radio.StartRead();
            FakeSerialPort.AddExpectedResponse(new PassFailPacketBuilder(EndpointType.Endpoint100W, 0)
            {
                EndpointId = 3200002, PassFailCode = PassFailErrorCode.Success, SequenceNumber = 7,
            }.ToPacket(), 10);
            radio.Add(new TimeSyncRequest(3200002, EndpointType.Endpoint100W, 7, true));
            WaitFor(() => responses.Count >= 1);
            await radio.Disconnect();

            // The queued reading arrives once across both sessions.
            Assert.Single(reads);
            Assert.Equal(3200002u, Assert.Single(responses).Endpoint.EndpointId);
        }

        [Fact]
        public void LogParseKeepsItsReadsPastACutShortGpsSentence()
        {
            // A sentence cut short under source 8, followed one second later by a packet under
            // source 1.
            var at = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);
            var entries = new[]
            {
                new Mc3LogEntry { MessageSource = 8, Data = Encoding.ASCII.GetBytes("$GPRMC,123519"), TimeOccurred = at },
                new Mc3LogEntry
                {
                    MessageSource = 1, TimeOccurred = at.AddSeconds(1),
                    Data = new byte[] { 0x68, 15, 0x8A, 0x1E, 0x0B, 0x00, 0x2F, 0x4D, 0x61, 0x00, 0x00, 0x10, 0xE1, 0x00, 0x00, 0x12, 0x34 },
                },
            };
            // Entries are served by the lambda whatever the path, and bytes are turned into text
            // as ASCII.
            var parser = new MC3LogParser("field.mc3", path => entries, bytes => Encoding.ASCII.GetString(bytes));
            var nmeaSentences = new List<Tuple<DateTime, string>>();

            // NMEA sentences found in the log are gathered into the list passed by ref.
            var reads = parser.ParseForReads(ref nmeaSentences);

            // One group holding one read: the packet after the broken sentence must still be read,
            // with id 3100001 and reading 4321.
            MC3LogRead read = Assert.Single(Assert.Single(reads).Value);
            Assert.Equal(3100001u, read.EndpointId);
            Assert.Equal(4321, read.RawReading);
        }

        [Fact]
        public void BadAuthScmPlusLogPacketTakesItsSignalFromTheCorrelator()
        {
            // All bytes not set below stay zero.
            var bytes = new byte[36];
            bytes[0] = 0x9A;
            bytes[2] = 0x0B;
            bytes[30] = 100;  // correlation peak
            bytes[33] = 0x03; // AC RSSI 1000, -80 dB
            bytes[34] = 0xE8;

            // Neither the entry source nor the text decoder is needed to parse a single packet, so
            // both are null.
            MC3LogRead read = new MC3LogParser("field.mc3", null, null).ParseSCMPlusBytes(0x9A, bytes);

            // This packet is reported as unauthenticated SCM+, with its RSSI taken from the bytes
            // set above.
            Assert.Equal(PacketType.Unauthenticated_Scm_Plus, read.PacketType);
            Assert.Equal(-80, read.RSSI);
        }
    }
}
