/*
 * Checks how MeterSessionHelper saves radio reads and two-way answers into meter sessions, on
 * routes a SyncedPhone loads from the head-end into the app's SQLite database. xUnit runs
 * InitializeAsync before each test. It starts the phone in a fresh folder and swaps the
 * container's repository and settings for the phone's through the start callback. It then
 * refreshes the app data and builds the helper over a RouteStatisticsManager with
 * default-answering proxies. Tests read sessions back by their head-end ids, such as
 * route-r100-s1, and compare stored fields; NewRequest adds the advanced AMR requests that answers
 * are matched to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.HeadEnd;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications;
using Galrivan.Mobile.Field.Droid;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders;
using Galrivan.Mobile.Radio.SRead;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// Radio reads and two-way answers applied to the meter sessions of routes loaded from the
    /// head-end stand-in (started here on a free 127.0.0.1 port), on the app's SQLite database.
    /// </summary>
    public class MeterSessionHelperTests : IAsyncLifetime
    {
        /// <summary>
        /// A new GUID per test instance keeps each phone's data under its own temp folder.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "galrivan-msh-" + Guid.NewGuid().ToString("N"));
        private SyncedPhone m_Phone;
        private SqliteDatabaseManager m_Database;
        private DataRepository m_Repository;
        private ServerCommunicationController m_Controller;
        private MeterSessionHelper m_Helper;
        private IAppSettings m_Settings;

        public async Task InitializeAsync()
        {
            // Settings are held in memory, so nothing one test writes reaches another.
            IAppSettings settings = m_Settings = new AppSettings(new MemorySecureSettings());
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();
            // The callback gets the started phone's repository; the old IRepository and
            // IAppSettings registrations are removed first so the container hands out this test's
            // instances.
            m_Phone = await SyncedPhone.StartAsync(m_Dir, settings, phone =>
            {
                var repository = m_Repository = phone.Repository;
                SimpleIoc.Default.Unregister<IRepository>();
                SimpleIoc.Default.Unregister<IAppSettings>();
                SimpleIoc.Default.Register<IRepository>(() => repository);
                SimpleIoc.Default.Register<IAppSettings>(() => settings);
            });
            // The phone owns the database and the controller; they are kept here for direct
            // queries and for synchronising.
            m_Database = m_Phone.Database;
            m_Controller = m_Phone.Controller;
            // Runs only after the callback above has swapped the repository and settings
            // registrations.
            AppDataController.Instance.RefreshData();

            var statistics = new RouteStatisticsManager(DispatchProxy.Create<ICurrentModelManager, CoreTests.DefaultsProxy>(), m_Controller, settings, m_Repository,
                DispatchProxy.Create<IUserManager, CoreTests.DefaultsProxy>());
            // The helper gets the same repository and settings the container hands out, so its
            // writes are read back below through m_Repository.
            m_Helper = new MeterSessionHelper(m_Repository, settings, statistics);
        }

        public async Task DisposeAsync()
        {
            // Stops the phone once the test ends, whether it passed or not.
            await m_Phone.DisposeAsync();
        }

        // Job: a drive-by read of the endpoint of a loaded route's meter is saved into its meter
        // session, and the next synchronise carries it to the head-end, which stores it.
        [Fact]
        public async Task DriveByReadOfARouteEndpointReachesTheHeadEnd()
        {
            // Endpoint 3100001 with reading 1012 is built as a 100W SCM+ packet; route-r100-s1 is
            // the session of the loaded meter on that endpoint.
            var endpoint = ChoiceConnectEndpointFactory.BuildEndpoint(new ScmPlusPacketBuilder(EndpointType.Endpoint100W) { EndpointId = 3100001, Reading = 1012 });
            var session = m_Repository.GetMeterSession("route-r100-s1");

            // Continuous mode makes this a drive-by read; the latitude 51.5 is checked again on
            // the head-end's copy.
            m_Helper.SaveRadioRead(endpoint, RFReadStatus.ReadSuccessful, RadioCommandMode.Continuous, 51.5, -0.12, false, session);

            // Synchronising as device-1 carries the saved session up, and the device id comes back
            // as DataCollectorID.
            var delivered = await m_Controller.SynchronizeDataAsync("device-1", false);
            Assert.True(delivered.IsOk, delivered.ErrorMessage);
            var stored = m_Phone.HeadEnd.Store.Query<MeterSession>("SELECT * FROM MeterSession WHERE Id = ?", "route-r100-s1").Single();
            // The read 1012 is expected as meter value "1012" and as a raw read padded to ten
            // digits.
            Assert.Equal((ReadCodeType.DriveBy, RFReadStatus.ReadSuccessful, "1012", "0000001012", "device-1"),
                (stored.ReadCode, stored.RFReadStatus, stored.MeterValue, stored.RawRead, stored.DataCollectorID));
            Assert.Equal(51.5, stored.ReadLatitude);
        }

        // The read code follows the radio's mode; a beacon is no read, and in the targeted and
        // continuous modes it skips the session with QZ.
        [Theory]
        [InlineData(RadioCommandMode.Continuous, false, ReadCodeType.DriveBy, null)]
        [InlineData(RadioCommandMode.ReadAny, false, ReadCodeType.WalkBy, null)]
        [InlineData(RadioCommandMode.TargetedRead, true, ReadCodeType.Skipped, "QZ")]
        [InlineData(RadioCommandMode.ReadAny, true, ReadCodeType.Missed, null)]
        public void RadioReadCodeFollowsTheModeAndBeacons(RadioCommandMode mode, bool beacon, ReadCodeType readCode, string skipCode)
        {
            // The beacon packet carries no reading; the other case sends reading 1085 from the
            // same endpoint.
            var endpoint = beacon
                ? ChoiceConnectEndpointFactory.BuildEndpoint(new Beacon500SPacketBuilder(EndpointType.Endpoint500W, 1) { EndpointId = 3100002 })
                : ChoiceConnectEndpointFactory.BuildEndpoint(new ScmPlusPacketBuilder(EndpointType.Endpoint100W) { EndpointId = 3100002, Reading = 1085 });

            m_Helper.SaveRadioRead(endpoint, RFReadStatus.ReadSuccessful, mode, null, null, beacon, m_Repository.GetMeterSession("route-r100-s3"));

            var stored = m_Repository.GetMeterSession("route-r100-s3");
            // An empty skip code is compared as null. ReadAttempts is 1 in every row, so even a
            // beacon counts as one attempt; a beacon in targeted mode gives Skipped with QZ, and
            // in ReadAny mode gives Missed.
            Assert.Equal((readCode, skipCode, 1), (stored.ReadCode, string.IsNullOrEmpty(stored.SkipCode) ? null : stored.SkipCode, stored.ReadAttempts));
        }

        // A pass/fail answer gives its request the endpoint's verdict; an answer to a request
        // already answered, or to no request of the session, is refused.
        [Theory]
        [InlineData(PassFailErrorCode.Success, AdvancedAMRCommandIdType.NoResponse, true)]
        [InlineData(PassFailErrorCode.ParameterOutOfRange, AdvancedAMRCommandIdType.NoResponse, true)]
        [InlineData(PassFailErrorCode.Success, AdvancedAMRCommandIdType.PassFail, false)]
        public void PassFailAnswerGivesTheRequestTheEndpointsVerdict(PassFailErrorCode code, AdvancedAMRCommandIdType before, bool accepted)
        {
            var session = m_Repository.GetMeterSession("route-r100-s3");
            // The request starts with the given response type and with GeneralFailure from
            // NewRequest, so a refused answer leaves both as they were.
            var request = NewRequest(session, AdvancedAMRRequestTypes.TimeSync, before);
            var endpoint = ChoiceConnectEndpointFactory.BuildEndpoint(new ScmPlusPacketBuilder(EndpointType.Endpoint100W) { EndpointId = 3100002 });
            // The pass/fail packet and the time sync request share sequence number 3 and endpoint
            // 3100002, and the request carries request.Id.
            var answer = ChoiceConnectEndpointFactory.BuildTwoWayResponse(endpoint,
                new PassFailPacketBuilder(EndpointType.Endpoint100W, 0) { EndpointId = 3100002, PassFailCode = code, SequenceNumber = 3 },
                new TimeSyncRequest(3100002, EndpointType.Endpoint100W, 3, true, request.Id));

            // Only the first call's out values are kept and checked; the second call, with an
            // unknown request id, is refused in every row.
            Assert.Equal(accepted, m_Helper.SaveTwoWayResponse(request.Id, answer, session, out bool intervals, out var unsaved));
            Assert.False(m_Helper.SaveTwoWayResponse("no-such-request", answer, session, out _, out _));

            var stored = m_Repository.GetMeterSessionAdvancedAMR(request.Id);
            Assert.Equal((false, (MeterSessionAdvancedAMR)null), (intervals, unsaved));
            // Worked row: before NoResponse with ParameterOutOfRange, the stored record becomes
            // PassFail with ParameterOutOfRange; before PassFail it stays PassFail with
            // GeneralFailure.
            Assert.Equal(accepted ? (AdvancedAMRCommandIdType.PassFail, code, AdvAMRStatusCode.None) : (before, PassFailErrorCode.GeneralFailure, AdvAMRStatusCode.None),
                (stored.ResponseCommandType, stored.CommandStatusCode, stored.StatusCode));
        }

        // An hourly answer: its intervals become the session's interval reads, and the start read
        // is the historic read less the pulses of the run of good intervals up to the newest; a
        // bad interval ends the run, and the older good reads before it are not usable.
        [Theory]
        [InlineData(-1, "99880", 24)]
        [InlineData(10, "99950", 10)]
        public void HourlyAnswerGivesIntervalReadsAndTheStartRead(int badInterval, string startRead, int usable)
        {
            var session = m_Repository.GetMeterSession("route-r100-s3");
            var request = NewRequest(session, AdvancedAMRRequestTypes.TwentyFourHourlyReads, AdvancedAMRCommandIdType.NoResponse);
            var endpoint = ChoiceConnectEndpointFactory.BuildEndpoint(new ScmPlusPacketBuilder(EndpointType.Endpoint100W) { EndpointId = 3100002 });
            DateTime now = DateTime.UtcNow;
            // The request asks for the start of the hour three hours back.
            DateTime requested = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0).AddHours(-3);
            // Interval 0 is the newest; the bad one is unused.
            int[] counts = Enumerable.Range(0, 24).Select(i => i == badInterval ? 0xFFFF : 5).ToArray();
            var answer = ChoiceConnectEndpointFactory.BuildTwoWayResponse(endpoint,
                new TwentyFourHourlyPacketBuilder(EndpointType.Endpoint100W, 0)
                {
                    EndpointId = 3100002, HistoricReading = 100000, CountRate = CountRate.One0, RolloverCode = RolloverCode.SixDials,
                    PressureCompensationFactor = 10000, IntervalCountData = counts, SequenceNumber = 9, EndpointTime = now, TransmitTime = now,
                },
                new TwentyFourHourlyRequest(3100002, EndpointType.Endpoint100W, 9, requested, false, request.Id));

            // Worked numbers: with no bad interval all 24 counts of 5 are usable, so 100000 − 24 ×
            // 5 = 99880. With interval 10 bad, only intervals 0 to 9 form the run, so 100000 − 10
            // × 5 = 99950.
            Assert.True(m_Helper.SaveTwoWayResponse(request.Id, answer, session, out bool intervals, out var unsaved));

            Assert.True(intervals);
            // unsaved is the request record as updated from the answer, and the raw read is the
            // historic reading 100000.
            Assert.Equal((AdvancedAMRCommandIdType.TwentyFourHour, "100000", startRead), (unsaved.ResponseCommandType, unsaved.RawRead, unsaved.RawIntervalStartRead));
            Assert.Equal(24, session.AdvancedAMRReads.Count);
            Assert.Equal(usable, session.AdvancedAMRReads.Count(r => r.IntervalStatus == (int)IntervalStatus.Success));
            Assert.Equal(usable, session.AdvancedAMRReads.Count(r => !string.IsNullOrEmpty(r.RawRead)));
            // The older reads are marked MeterRolloverGain: 24 − 10 − 1 = 13 when interval 10 is
            // bad, and none when all are good. The bad interval itself is counted neither as
            // Success nor as MeterRolloverGain.
            Assert.Equal(24 - usable - (badInterval < 0 ? 0 : 1), session.AdvancedAMRReads.Count(r => r.IntervalStatus == (int)IntervalStatus.MeterRolloverGain));
        }

        // Job: the head-end's advanced AMR requests of a radio meter are listed with their state;
        // after the licence server refused the licence, a read of the meter goes ahead and tells
        // the user that its requests are not sent.
        [Fact]
        public async Task AdvancedAmrRequestsAreListedAndTheLicenceKeepsThemFromTheRead()
        {
            // The current meter is session route-r100-s3 on endpoint 3100002, as a water meter.
            var meter = new MeterSessionInfoProxy { MeterSessionId = "route-r100-s3", EndpointId = 3100002, MeterCategory = MeterCategoryType.Water };
            // Only these two getters are answered; any other member called on the model throws,
            // since Answering looks answers up by name.
            var model = LicenseCheckTests.Answering<ICurrentModelManager>.With(new Dictionary<string, Func<object>>
            {
                ["get_CurrentMeterSessionInfo"] = () => meter,
                ["get_AtLeastOneActiveRouteHasRFReads"] = () => true,
            }, out _);
            var dialogs = HeadEndTests.DialogsRecorder.Create();
            var list = new AdvancedAMRListViewModel(DispatchProxy.Create<IMobileNavigationService, CoreTests.DefaultsProxy>(),
                DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(), dialogs, m_Repository, model);
            // The list reads the session's requests from the repository the head-end data was
            // loaded into.
            await list.RefreshDataAsync();

            Assert.Equal(new[] { "Twenty-Four Hourly Reads: No Response", "Time Sync: No Response", "Event Log: Optional" },
                list.AdvancedAMRs.Select(a => a.RequestTypeName + ": " + a.StatusStamp));

            var licence = new LicenseCheck();
            // SetLicenseStatus runs with an empty token store and the phone's controller; the
            // alert below shows that the Drive-by Plus licence is not held afterwards.
            await licence.SetLicenseStatus(new AuthTokenHelper(new MemorySecureSettings()), m_Controller);
            // The radio answers only these three members, so StartRadio must call nothing else on
            // it.
            var radio = LicenseCheckTests.Answering<IRadioManager>.With(new Dictionary<string, Func<object>>
            {
                ["IsInvalidFrequency"] = () => null,
                ["ExecuteAsync"] = () => Task.FromResult(true),
                ["get_EndpointList"] = () => new Dictionary<ulong, List<MeterSessionInfoProxy>> { [3100002] = new List<MeterSessionInfoProxy> { meter } },
            }, out _);
            // The radio name and port go into the same settings object the helper is given.
            m_Settings.ChoiceConnectRadioName = "MC3 Simulator";
            m_Settings.ChoiceConnectRadioPort = "Fake01";

            // StartRadio still returns true: the read goes ahead, and the requests that are not
            // sent raise only the single alert checked next.
            Assert.True(await new RadioHelper(radio, m_Settings, dialogs, model, licence).StartRadio(RadioCommandMode.TargetedRead));

            Assert.Equal(new[] { "Radio: Advanced AMR requests are not sent: they need the Drive-by Plus licence." }, ((HeadEndTests.DialogsRecorder)(object)dialogs).Alerts);
        }

        private MeterSessionAdvancedAMR NewRequest(MeterSession session, AdvancedAMRRequestTypes type, AdvancedAMRCommandIdType response)
        {
            // Each request is tied to the session's route, id and endpoint, with sequence number 1
            // and GeneralFailure until an answer is saved.
            var request = new MeterSessionAdvancedAMR
            {
                RouteId = session.RouteId, MeterSessionId = session.Id, AssociatedEndpointId = session.EndpointId, SequenceNumber = 1,
                RequestType = type, ResponseCommandType = response, CommandStatusCode = PassFailErrorCode.GeneralFailure,
            };
            m_Repository.InsertMeterSessionAdvancedAMR(request);
            return request;
        }
    }
}
