using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Droid;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// The pages of the current meter that change it: log a break (BreakViewModel), resequence the
    /// meter (ResequenceViewModel) and the customer's information (CustomerInfoViewModel), on route
    /// R100 loaded from the head-end stand-in (started here on a free 127.0.0.1 port) into the app's
    /// SQLite database. Navigation, dialogs and sounds are recorders.
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class EditPagesTests : IAsyncLifetime
    {
        private const string RouteId = "route-r100";
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "galrivan-edit-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> m_Calls = new List<string>();
        private SyncedPhone m_Phone;
        private SqliteDatabaseManager m_Database;
        private DataRepository m_Repository;
        private ServerCommunicationController m_Controller;
        private IAppSettings m_Settings;
        private CurrentModelManager m_Manager;
        private IMobileNavigationService m_Navigation;
        private IDialogs m_Dialogs;

        public async Task InitializeAsync()
        {
            var settings = m_Settings = new AppSettings(new MemorySecureSettings());
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();
            m_Phone = await SyncedPhone.StartAsync(m_Dir, settings, phone =>
            {
                var repository = m_Repository = phone.Repository;
                SimpleIoc.Default.Reset();
                SimpleIoc.Default.Register<IRepository>(() => repository);
                SimpleIoc.Default.Register(() => settings);
                SimpleIoc.Default.Register(() => DispatchProxy.Create<ISurveyHelper, CoreTests.DefaultsProxy>());
                // What a meter's survey model looks up.
                var dialogs = m_Dialogs = Recorder.Create<IDialogs>(m_Calls);
                SimpleIoc.Default.Register(() => dialogs);
            });
            m_Database = m_Phone.Database;
            m_Controller = m_Phone.Controller;

            m_Navigation = Recorder.Create<IMobileNavigationService>(m_Calls);
            NotificationHelper.Initialize(Recorder.Create<IVibrate>(m_Calls), Recorder.Create<INotificationAudio>(m_Calls));
            m_Manager = new CurrentModelManager(m_Repository, settings);
        }

        public async Task DisposeAsync()
        {
            await m_Phone.DisposeAsync();
        }

        // Job: a break is logged from the reading screen: its page starts the break, the comment
        // is kept, and Save ends it, stores the pause and resume of the route with the comment and
        // closes the page.
        [Fact]
        public async Task BreakIsLoggedWithItsCommentAndStored()
        {
            await OpenRouteAt("route-r100-m1");
            new RouteStatisticsManager(m_Manager, m_Controller, m_Settings, m_Repository, DispatchProxy.Create<IUserManager, CoreTests.DefaultsProxy>());
            m_Manager.StartRouteProcessing();

            var brk = new BreakViewModel(m_Navigation, m_Manager, Telemetry(), m_Dialogs, m_Repository, null);
            Assert.Equal(WorkFlowType.BreakWorkFlow, m_Manager.CurrentWorkFlow);
            brk.Comment = "Lunch at the depot";
            brk.SaveCommand.Execute(null);

            var stored = m_Database.GetWhere<UserStatistics>(item => item.RouteId == RouteId).OrderBy(item => item.EventDateTime).ToList();
            Assert.Equal(new[] { UserStatisticsType.StartOfRoute, UserStatisticsType.PauseWork, UserStatisticsType.ResumeWork }, stored.Select(item => item.EventType));
            Assert.Equal("Lunch at the depot", stored.Last().BreakComment);
            Assert.Equal(WorkFlowType.None, m_Manager.CurrentWorkFlow);
            Assert.Equal(string.Empty, brk.Comment);
            Assert.Contains("PopModalAsync False", m_Calls);
        }

        // Rule: after the app restarts mid-route, a break taken before any read is stored, timed
        // from the route's stored start.
        [Fact]
        public async Task BreakAfterARestartMidRouteIsStored()
        {
            m_Repository.InsertUserStatistic(new UserStatistics { EventType = UserStatisticsType.StartOfRoute, RouteId = RouteId, UserName = m_Settings.UserName, EventDateTime = DateTime.Now.AddMinutes(-30) });
            await OpenRouteAt("route-r100-m1");
            new RouteStatisticsManager(m_Manager, m_Controller, m_Settings, m_Repository, DispatchProxy.Create<IUserManager, CoreTests.DefaultsProxy>());

            new BreakViewModel(m_Navigation, m_Manager, Telemetry(), m_Dialogs, m_Repository, null);

            var pause = m_Database.GetWhere<UserStatistics>(item => item.RouteId == RouteId && item.EventType == UserStatisticsType.PauseWork).Single();
            Assert.InRange(pause.ElapsedTime, 1790, 1810);
        }

        // Rule: a break comment keeps its first 40 characters and sounds the stop tone.
        [Fact]
        public async Task BreakCommentIsCutToFortyCharacters()
        {
            await OpenRouteAt("route-r100-m1");
            var brk = new BreakViewModel(m_Navigation, m_Manager, Telemetry(), m_Dialogs, m_Repository, null);

            brk.Comment = new string('c', 45);

            Assert.Equal(new string('c', 40), m_Manager.Comment);
            Assert.Contains("PlaySoundFile Stop", m_Calls);
        }

        // Job: the current meter is moved in the sequence: the page suggests the number after the
        // last processed meter's (skipping one in use), and Save stores it and closes the page.
        [Fact]
        public async Task MeterIsResequencedAfterTheLastProcessedMeter()
        {
            SetUtilitySequence("route-r100-m1", 10, readOrder: 1);
            SetUtilitySequence("route-r100-m2", 11, readOrder: 0);
            await OpenRouteAt("route-r100-m3");

            var reseq = new ResequenceViewModel(m_Navigation, m_Repository, m_Manager, Telemetry(), m_Dialogs, null);
            Assert.Equal("10", reseq.LastProcessedSequence);
            await reseq.OnAppearing();
            Assert.Equal("12", reseq.NewSequence);
            reseq.SaveCommand.Execute(null);

            var stored = m_Database.GetWhere<Meter>(item => item.Id == "route-r100-m3").Single();
            Assert.Equal((12, true), (stored.UtilitySequenceNumber, stored.UtilitySequenceNumberChanged));
            Assert.Contains("PopModalAsync False", m_Calls);
        }

        // Rule: the suggestion is 1 when nothing is processed, and empty when every number up to
        // the field length's maximum is in use.
        [Theory]
        [InlineData(null, 0, 0, "1")]
        [InlineData("2", 98, 99, "")]
        public async Task SuggestedSequenceFollowsTheLastProcessedMeter(string fieldLength, int lastProcessed, int inUse, string expected)
        {
            if (fieldLength != null)
            {
                AddParameter(DataCollectorParameterNames.AdditionalInfo_NumOfDigitsInUtilitySeqNum, DataCollectorParameterType.Integer, fieldLength);
            }
            SetUtilitySequence("route-r100-m1", lastProcessed, readOrder: lastProcessed == 0 ? 0 : 1);
            SetUtilitySequence("route-r100-m2", inUse, readOrder: 0);
            await OpenRouteAt("route-r100-m3");
            var reseq = new ResequenceViewModel(m_Navigation, m_Repository, m_Manager, Telemetry(), m_Dialogs, null);

            _ = reseq.LastProcessedSequence;
            await reseq.OnAppearing();

            Assert.Equal(expected, reseq.NewSequence);
        }

        // Rule: the entry takes whole numbers from 0 to the maximum of the field length; anything
        // else is refused with the stop tone and the entry keeps its value; leading zeros go.
        [Theory]
        [InlineData("007", "7", false)]
        [InlineData("00", "0", false)]
        [InlineData("99999999", "99999999", false)]
        [InlineData("100000000", "5", true)]
        [InlineData("-3", "5", true)]
        [InlineData("1.5", "5", true)]
        [InlineData("12a", "5", true)]
        public async Task SequenceEntryKeepsToTheAllowedRange(string typed, string expected, bool refused)
        {
            await OpenRouteAt("route-r100-m3");
            var reseq = new ResequenceViewModel(m_Navigation, m_Repository, m_Manager, Telemetry(), m_Dialogs, null) { NewSequence = "5" };

            reseq.NewSequence = typed;

            Assert.Equal(expected, reseq.NewSequence);
            Assert.Equal(refused, m_Calls.Contains("PlaySoundFile Stop"));
        }

        // Rule: Save refuses an empty number, and a number another meter of the route has unless
        // the utility allows duplicates; a refused number leaves the page open and the meter as it was.
        [Theory]
        [InlineData("", null, false)]
        [InlineData("20", null, false)]
        [InlineData("20", "True", true)]
        public async Task SaveRefusesAnInvalidOrDuplicateNumber(string entered, string allowDuplicates, bool saved)
        {
            if (allowDuplicates != null)
            {
                AddParameter(DataCollectorParameterNames.HHCGen_AllowDuplicateResequenceNumbers, DataCollectorParameterType.Boolean, allowDuplicates);
            }
            SetUtilitySequence("route-r100-m1", 20, readOrder: 0);
            await OpenRouteAt("route-r100-m3");
            var reseq = new ResequenceViewModel(m_Navigation, m_Repository, m_Manager, Telemetry(), m_Dialogs, null) { NewSequence = entered };

            reseq.SaveCommand.Execute(null);

            Assert.Equal(saved ? 20 : 0, m_Database.GetWhere<Meter>(item => item.Id == "route-r100-m3").Single().UtilitySequenceNumber);
            Assert.Equal(saved, m_Calls.Contains("PopModalAsync False"));
            Assert.Equal(!saved, m_Calls.Any(call => call.StartsWith("AlertAsync")));
        }

        // Job: the customer's information is viewed, edited and saved; an edit that is cancelled
        // keeps the stored value.
        [Fact]
        public async Task CustomerInformationIsEditedAndSavedOrCancelled()
        {
            var info = await OpenCustomerInfo("route-r100-m1");
            Assert.False(info.CanEditCustomerInfo);

            info.EditCommand.Execute(null);
            Assert.True(info.CanEditCustomerInfo);
            info.ContactInformation = "Ring twice";
            info.EditCommand.Execute(null);

            Assert.Equal("Ring twice", StoredCustomer("route-r100-c1").ContactInformation);

            info.EditCommand.Execute(null);
            info.ContactInformation = "Knock";
            info.CancelEditCommand.Execute(null);

            Assert.True(info.IsReadOnlyMode);
            Assert.Equal("Ring twice", info.ContactInformation);
            Assert.Equal("Ring twice", StoredCustomer("route-r100-c1").ContactInformation);
        }

        // Rule: going back from edit mode saves the changes; leaving edit mode with none saves nothing.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task BackFromEditModeSavesOnlyAChange(bool changed)
        {
            var info = await OpenCustomerInfo("route-r100-m1");
            info.EditCommand.Execute(null);
            if (changed)
            {
                info.LocationInformation = "Side gate";
            }
            // Only in the file: the page's customer still has the old value.
            m_Database.ExecuteNonQuery("UPDATE Customer SET LocationInformation = ? WHERE Id = ?", "elsewhere", "route-r100-c1");

            info.OnBackButtonPressed();

            Assert.True(info.IsReadOnlyMode);
            Assert.Equal(changed ? "Side gate" : "elsewhere", StoredCustomer("route-r100-c1").LocationInformation);
        }

        // Rule: each text field keeps its first characters up to its limit, with the stop tone.
        [Theory]
        [InlineData(nameof(CustomerInfoViewModel.CustomerMessage), 160)]
        [InlineData(nameof(CustomerInfoViewModel.FullAddress), 60)]
        [InlineData(nameof(CustomerInfoViewModel.ContactInformation), 30)]
        [InlineData(nameof(CustomerInfoViewModel.LocationInformation), 21)]
        public async Task CustomerFieldsAreCutToTheirLimit(string field, int limit)
        {
            var info = await OpenCustomerInfo("route-r100-m1");
            var property = typeof(CustomerInfoViewModel).GetProperty(field);

            property.SetValue(info, new string('a', limit) + "bcdef");

            Assert.Equal(new string('a', limit), property.GetValue(info));
            Assert.Contains("PlaySoundFile Stop", m_Calls);
        }

        // Rule: the utility's additional information is one fixed-width text split into three
        // fields by the configured start positions and lengths; saving puts an edited field back
        // in its place.
        [Fact]
        public async Task AdditionalInformationFieldsAreSplitAndJoinedByPosition()
        {
            AddUtilityField(1, "1", "5");
            AddUtilityField(2, "6", "5");
            AddUtilityField(3, "11", "3");
            UpdateCustomer("route-r100-c1", customer => customer.UtilityCustomData = "ABCDEFGHIJKLM");

            var info = await OpenCustomerInfo("route-r100-m1");
            Assert.Equal(("ABCDE", "FGHIJ", "KLM"), (info.UtilityCustomData1, info.UtilityCustomData2, info.UtilityCustomData3));

            info.EditCommand.Execute(null);
            info.UtilityCustomData2 = "XY";
            info.EditCommand.Execute(null);

            Assert.Equal("ABCDEXY   KLM", StoredCustomer("route-r100-c1").UtilityCustomData);
        }

        // Rule: a role that disables an edit permission keeps its fields read-only in edit mode;
        // a new-service account never edits its message.
        [Theory]
        [InlineData(null, false, true, true)]
        [InlineData(RoleOperationType.EnableEditCustomerInformation, false, false, true)]
        [InlineData(RoleOperationType.EnableEditCustomerMessage, false, true, false)]
        [InlineData(null, true, true, false)]
        public async Task RolesAndNewServiceDecideWhatCanBeEdited(RoleOperationType? disabled, bool newService, bool info, bool message)
        {
            if (disabled != null)
            {
                m_Repository.Insert(new DataCollectorRole { Id = "role-x", RoleName = "Meter Reader", RolePropertyName = disabled.ToString(), RolePropertyValue = RoleAuthorizationType.Disabled });
            }
            if (newService)
            {
                UpdateCustomer("route-r100-c1", customer => customer.NewServiceType = (NewServiceType)1);
            }

            var customerInfo = await OpenCustomerInfo("route-r100-m1");
            customerInfo.EditCommand.Execute(null);

            Assert.Equal((info, message), (customerInfo.CanEditCustomerInfo, customerInfo.CanEditCustomerMessage));
        }

        private async Task<CustomerInfoViewModel> OpenCustomerInfo(string meterId)
        {
            await OpenRouteAt(meterId);
            DataCollectorRoleManager.Default.Initialize();
            var info = new CustomerInfoViewModel(m_Navigation, m_Manager, Telemetry(), m_Dialogs, m_Repository, null);
            await info.OnAppearing();
            return info;
        }

        private async Task OpenRouteAt(string meterId)
        {
            m_Manager.ActiveRoutes.Add(m_Repository.GetRoutes().Single(route => route.Id == RouteId));
            await m_Manager.LoadAllItems();
            m_Manager.SetCurrentMeterSession(meterId);
            Assert.NotNull(m_Manager.CurrentMeterSessionInfo);
        }

        private Customer StoredCustomer(string id)
        {
            return m_Database.GetWhere<Customer>(item => item.Id == id).Single();
        }

        private void SetUtilitySequence(string meterId, int utilitySequence, int readOrder)
        {
            var meter = m_Repository.GetMeter(meterId);
            meter.UtilitySequenceNumber = utilitySequence;
            m_Repository.UpdateMeter(meter);
            var session = m_Repository.GetMeterSession(meterId.Replace("-m", "-s"));
            session.ReadOrder = readOrder;
            m_Repository.UpdateMeterSession(session);
        }

        private void UpdateCustomer(string id, Action<Customer> change)
        {
            var customer = m_Repository.GetCustomer(id);
            change(customer);
            m_Repository.UpdateCustomer(customer);
        }

        private void AddUtilityField(int field, string start, string length)
        {
            AddParameter((DataCollectorParameterNames)Enum.Parse(typeof(DataCollectorParameterNames), "AdditionalInfo_StartPositionCustomerInfoField" + field), DataCollectorParameterType.Integer, start);
            AddParameter((DataCollectorParameterNames)Enum.Parse(typeof(DataCollectorParameterNames), "AdditionalInfo_LengthOfCustomerInfoField" + field), DataCollectorParameterType.Integer, length);
        }

        private void AddParameter(DataCollectorParameterNames name, DataCollectorParameterType type, string value)
        {
            m_Repository.Insert(new HandheldParameters { Id = name.ToString(), ParameterName = name, ParameterType = type, ParameterValue = value });
        }

        private static ITelemetryManager Telemetry()
        {
            return DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>();
        }

        /// <summary>
        /// Notes each call as "Name firstArgument"; tasks complete at once.
        /// </summary>
        public class Recorder : CoreTests.DefaultsProxy
        {
            private List<string> m_Calls;

            public static T Create<T>(List<string> calls)
            {
                var proxy = DispatchProxy.Create<T, Recorder>();
                ((Recorder)(object)proxy).m_Calls = calls;
                return proxy;
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                m_Calls.Add((targetMethod.Name + " " + (args.Length > 0 ? args[0] : null)).Trim());
                if (targetMethod.ReturnType == typeof(Task))
                {
                    return Task.CompletedTask;
                }
                if (targetMethod.ReturnType.IsGenericType && targetMethod.ReturnType.GetGenericTypeDefinition() == typeof(Task<>))
                {
                    var result = targetMethod.ReturnType.GetGenericArguments()[0];
                    return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(result)
                        .Invoke(null, new[] { result.IsValueType ? Activator.CreateInstance(result) : null });
                }
                return base.Invoke(targetMethod, args);
            }
        }
    }
}
