using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Droid;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// The current model manager on the same small database.
    /// </summary>
    public partial class CoreServicesModelTests
    {
        private CurrentModelManager m_CurrentModelManager;

        private CurrentModelManager m_Manager => m_CurrentModelManager ?? (m_CurrentModelManager = new CurrentModelManager(m_Repository, m_AppSettings));

        // Job: the reader opens the selected routes and sees their meters, filtered and in route order.
        [Theory]
        [InlineData(StatusType.All, MeterSessionSearchFields.None, "", new[] { "M-1", "M-2", "M-3", "M-4", "M-5" })]
        [InlineData(StatusType.No_Read, MeterSessionSearchFields.None, "", new[] { "M-1", "M-2", "M-5" })]
        [InlineData(StatusType.Done, MeterSessionSearchFields.None, "", new[] { "M-2", "M-3", "M-4" })]
        [InlineData(StatusType.Missed, MeterSessionSearchFields.CustomerAddress, "elm", new[] { "M-5" })]
        public async Task SelectedRoutesAreListedInRouteOrderThroughTheCurrentFilter(StatusType status, MeterSessionSearchFields field, string text, string[] expected)
        {
            await AddRoutesAndLoad();

            await m_Manager.SetCurrentFilter("meters", status, field, text, MeterCategoryFilter.All, ReadMethodFilter.None, SortType.RouteSequence);

            Assert.Equal(expected, m_Manager.FilteredMeterSessionInfoProxyList.Select(p => p.MeterNumber).ToArray());
            Assert.Equal(new[] { "R1", "R2" }, m_Manager.ActiveRoutes.Select(r => r.DisplayId).ToArray());
            Assert.Equal(5, m_Manager.TotalMeterSessionCount);
        }

        // Next and previous follow the filtered list in the processing direction; by customer skips the
        // current customer's other meters; the ends are reported.
        [Fact]
        public async Task NextMeterFollowsTheFilteredListInTheProcessingDirection()
        {
            await AddRoutesAndLoad();
            await m_Manager.SetCurrentFilter("meters", StatusType.All, MeterSessionSearchFields.None, "", MeterCategoryFilter.All, ReadMethodFilter.None, SortType.RouteSequence);

            Assert.Equal(PageChangeResult.Success, await m_Manager.GetNext(NextBy.MeterSession, ProcessingDirection.FrontToBack));
            Assert.Equal("M-1", m_Manager.CurrentMeterSessionInfo.MeterNumber);
            // M-1 and M-2 belong to one customer.
            Assert.Equal(PageChangeResult.Success, await m_Manager.GetNext(NextBy.Customer, ProcessingDirection.FrontToBack));
            Assert.Equal("M-3", m_Manager.CurrentMeterSessionInfo.MeterNumber);
            Assert.True(m_Manager.CustomerChanged);
            Assert.Equal(PageChangeResult.Success, await m_Manager.GetNext(NextBy.MissedRead, ProcessingDirection.FrontToBack));
            Assert.Equal("M-5", m_Manager.CurrentMeterSessionInfo.MeterNumber);
            Assert.Equal(PageChangeResult.LastPage, await m_Manager.GetNext(NextBy.MeterSession, ProcessingDirection.FrontToBack));
            Assert.Equal(PageChangeResult.NextMissedReadEnd, await m_Manager.GetNext(NextBy.MissedRead, ProcessingDirection.FrontToBack));

            // Back to front is the setting's direction when none is given.
            m_Manager.SystemProcessingDirection = ProcessingDirection.BackToFront;
            Assert.Equal(PageChangeResult.Success, await m_Manager.GetNext());
            Assert.Equal("M-4", m_Manager.CurrentMeterSessionInfo.MeterNumber);
            m_Manager.SetCurrentMeterSession(m_Manager.FilteredMeterSessionInfoProxyList[0].MeterId);
            Assert.Equal(PageChangeResult.FirstPage, await m_Manager.GetNext());
        }

        // A read saved through the manager leaves the unread list and counts on its route.
        [Fact]
        public async Task ASavedReadLeavesTheUnreadListAndCountsOnItsRoute()
        {
            await AddRoutesAndLoad();
            await m_Manager.SetCurrentFilter("meters", StatusType.No_Read, MeterSessionSearchFields.None, "", MeterCategoryFilter.All, ReadMethodFilter.None, SortType.RouteSequence);
            var first = m_Manager.RouteHelpers.Single(h => h.Model.DisplayId == "R1").Model;
            Assert.Equal((4, 2, 1, 1), (first.TotalMeterSessionCount, first.ReadMeterSessionCount, first.SkippedMeterSessionCount, first.MissedMeterSessionCount));

            var proxy = m_Manager.FilteredMeterSessionInfoProxyList[0];
            var session = m_Repository.GetMeterSession(proxy.MeterSessionId);
            session.ReadCode = ReadCodeType.Keyed;
            session.MeterValue = "00042";
            m_Manager.UpdateMeterInformation(m_Repository.GetMeter(proxy.MeterId), session);

            Assert.Equal(new[] { "M-2", "M-5" }, m_Manager.FilteredMeterSessionInfoProxyList.Select(p => p.MeterNumber).ToArray());
            Assert.Equal((3, 0, 1f, true), (first.ReadMeterSessionCount, first.MissedMeterSessionCount, first.PercentComplete, first.IsRouteComplete));
            Assert.Equal(ReadCodeType.Keyed, m_Repository.GetMeterSession(proxy.MeterSessionId).ReadCode);
        }

        // A read saved while the filter searches by endpoint id keeps a meter with no endpoint out
        // of the list, as the search itself does.
        [Fact]
        public async Task ASavedReadOfAMeterWithNoEndpointStaysOutOfAnEndpointSearch()
        {
            await AddRoutesAndLoad();
            await m_Manager.SetCurrentFilter("meters", StatusType.All, MeterSessionSearchFields.EndpointID, "1", MeterCategoryFilter.All, ReadMethodFilter.None, SortType.RouteSequence);
            Assert.Empty(m_Manager.FilteredMeterSessionInfoProxyList);

            var proxy = m_Manager.AllMeterSessionInfoProxyList.First(p => p.MeterNumber == "M-1");
            var session = m_Repository.GetMeterSession(proxy.MeterSessionId);
            session.ReadCode = ReadCodeType.Keyed;
            m_Manager.UpdateMeterInformation(m_Repository.GetMeter(proxy.MeterId), session);

            Assert.Empty(m_Manager.FilteredMeterSessionInfoProxyList);
        }

        /// <summary>
        /// R1: customer A with M-1 (missed) and M-2 (skipped), B with M-3 (keyed), C with M-4 (walk-by);
        /// R2: D with M-5 (missed) on Elm Street, both active; R3 is not.
        /// </summary>
        private async Task AddRoutesAndLoad()
        {
            var first = AddRoute("R1");
            var customerA = AddCustomer(first, "Ann", "1 Oak Street", 1);
            AddMeterSession(first, customerA, "M-1", ReadCodeType.Missed, 1);
            AddMeterSession(first, customerA, "M-2", ReadCodeType.Skipped, 2);
            AddMeterSession(first, AddCustomer(first, "Bob", "2 Oak Street", 2), "M-3", ReadCodeType.Keyed, 3);
            AddMeterSession(first, AddCustomer(first, "Cy", "3 Oak Street", 3), "M-4", ReadCodeType.WalkBy, 4);
            var second = AddRoute("R2");
            AddMeterSession(second, AddCustomer(second, "Di", "4 Elm Street", 1), "M-5", ReadCodeType.Missed, 1);
            var notSelected = AddRoute("R3");
            AddMeterSession(notSelected, AddCustomer(notSelected, "Ed", "5 Elm Street", 1), "M-6", ReadCodeType.Missed, 1);

            // The route list makes the chosen routes the active ones.
            m_Manager.ActiveRoutes.AddRange(m_Repository.GetRoutes().Where(r => r.Id != notSelected.Id).OrderBy(r => r.DisplayId));
            await m_Manager.LoadAllItems();
        }
    }
}
