/*
 * Keeps one shared, in-memory cache of meter sessions, advanced AMR meter sessions and their
 * secure session keys for a set of routes, loaded from the repository registered in the IoC
 * container. Callers reach it through Instance and call IntializeDataManager with route IDs to
 * fill the lists. They then read or change the lists through the properties, and remove read AMR
 * entries with ManageActiveMSAdvancedAMRList. ResetInstance drops the cache by putting a fresh
 * object in its place.
 */
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Repository;
using System.Collections.Generic;

namespace Galrivan.Mobile.Common.Helpers
{
    public class AMRTwoWayHelper
    {
        #region private fields
        private IRepository m_Repository;
        /// <summary>
        /// Created lazily on the first Instance access and replaced by ResetInstance.
        /// </summary>
        private static AMRTwoWayHelper m_Instance = null;
        private bool m_ResetCheckFlag;
        private List<MeterSessionAdvancedAMR> m_ActiveUnreadMeterSessionAdvancedAMR;
        private List<MeterSessionAdvancedAMR> m_AllActiveMeterSessionAdvancedAMR;
        private List<MeterSessionTwoWayHelper> m_ActiveMeterSessionHelpers;
        /// <summary>
        /// The constructor does not create this list, so it is null until IntializeDataManager
        /// runs.
        /// </summary>
        private List<SecureSessionKey> m_ActiveAdvAMRSessionKeys;
        #endregion

        #region public properties
        public static AMRTwoWayHelper Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new AMRTwoWayHelper();
                }

                return m_Instance;
            }
        }

        /// <summary>
        /// Gets or sets the reset check flag.
        /// Flag will be set true if any of the meter sessions has ResetCheckRequired flag set to true.
        /// </summary>
        public bool ResetCheckFlag
        {
            get { return m_ResetCheckFlag; }
            set { m_ResetCheckFlag = value; }
        }
        #endregion

        private AMRTwoWayHelper()
        {
            // The repository is resolved from SimpleIoc once per instance, so IRepository must be
            // registered before the first Instance access or ResetInstance call.
            m_Repository = SimpleIoc.Default.GetInstance<IRepository>();
            m_ActiveMeterSessionHelpers = new List<MeterSessionTwoWayHelper>();
            m_ActiveUnreadMeterSessionAdvancedAMR = new List<MeterSessionAdvancedAMR>();
            m_AllActiveMeterSessionAdvancedAMR = new List<MeterSessionAdvancedAMR>();
        }
        /// <summary>
        /// Context of the list can be changed.
        /// e.g Using at stage 1, Both stages
        /// </summary>
        public List<MeterSessionAdvancedAMR> ActiveUnreadMeterSessionAdvancedAMR
        {
            // The getter hands out the field itself, so an Add or Remove by any caller changes the
            // cache that everyone sees.
            get { return m_ActiveUnreadMeterSessionAdvancedAMR; }
        }
        /// <summary>
        /// Shared amongst both stage 1 and stage 2
        /// </summary>
        public List<MeterSessionAdvancedAMR> AllActiveMeterSessionAdvancedAMR
        {
            get { return m_AllActiveMeterSessionAdvancedAMR; }
        }

        public List<MeterSessionTwoWayHelper> ActiveMeterSessionHelpers
        {
            get { return m_ActiveMeterSessionHelpers; }
        }

        public List<SecureSessionKey> ActiveAdvAMRSessionKeys
        {
            get { return m_ActiveAdvAMRSessionKeys; }
        }

        public bool ManageActiveMSAdvancedAMRList(string msAdvAMRID)
        {
            // Only the unread list is touched; the entry stays in AllActiveMeterSessionAdvancedAMR
            // and its key stays in ActiveAdvAMRSessionKeys. Find returns the first match by Id, so
            // one call removes at most one entry, and an unknown ID returns false.
            MeterSessionAdvancedAMR msAdvanced = m_ActiveUnreadMeterSessionAdvancedAMR.Find(item => item.Id == msAdvAMRID);
            if (msAdvanced != null)
            {
                return m_ActiveUnreadMeterSessionAdvancedAMR.Remove(msAdvanced);
            }
            return false;
        }

        public void IntializeDataManager(string[] routeIDs)
        {
            List<MeterSession> meterSessions = new List<MeterSession>();
            // These null checks cover lists that were never created, such as the key list, before
            // all four lists are emptied below.
            if (this.m_ActiveMeterSessionHelpers == null)
            {
                this.m_ActiveMeterSessionHelpers = new List<MeterSessionTwoWayHelper>();
            }
            if (this.m_ActiveUnreadMeterSessionAdvancedAMR == null)
            {
                this.m_ActiveUnreadMeterSessionAdvancedAMR = new List<MeterSessionAdvancedAMR>();
            }
            if (this.m_AllActiveMeterSessionAdvancedAMR == null)
            {
                this.m_AllActiveMeterSessionAdvancedAMR = new List<MeterSessionAdvancedAMR>();
            }
            if (this.m_ActiveAdvAMRSessionKeys == null)
            {
                this.m_ActiveAdvAMRSessionKeys = new List<SecureSessionKey>();
            }

            m_ActiveAdvAMRSessionKeys.Clear();
            this.m_ActiveMeterSessionHelpers.Clear();
            this.m_ActiveUnreadMeterSessionAdvancedAMR.Clear();
            this.m_AllActiveMeterSessionAdvancedAMR.Clear();

            // Each route's results are appended in route order, e.g. routes A then B give A's
            // sessions followed by B's; a route listed twice is loaded twice.
            foreach (string routeID in routeIDs)
            {
                meterSessions.AddRange(this.m_Repository.GetMeterSessionsByRouteId(routeID));

                this.m_ActiveUnreadMeterSessionAdvancedAMR.AddRange(this.m_Repository.GetUnreadMeterSessionAdvancedAMRsByRouteId(routeID));

                this.m_AllActiveMeterSessionAdvancedAMR.AddRange(this.m_Repository.GetMeterSessionAdvancedAMRsByRouteId(routeID));
            }

            // Create MeterSessionHelper objects.
            foreach (MeterSession meterSessionItem in meterSessions)
            {
                this.m_ActiveMeterSessionHelpers.Add(new MeterSessionTwoWayHelper(meterSessionItem));

                // The flag is only raised here and never cleared, so a true from an earlier load
                // stays until a caller sets it false or ResetInstance builds a new instance.
                if (meterSessionItem.ResetCheckReq)
                {
                    this.ResetCheckFlag = true;
                }
            }

            // There is one key lookup per advanced AMR session across all routes, and sessions
            // without a key are skipped. This list can therefore be shorter than
            // AllActiveMeterSessionAdvancedAMR, and its positions need not line up with it.
            foreach (MeterSessionAdvancedAMR msAdvAmr in m_AllActiveMeterSessionAdvancedAMR)
            {
                SecureSessionKey secureSessionKey = m_Repository.GetMSAAMRSecureSessionKey(msAdvAmr.Id);
                if (secureSessionKey != null)
                {
                    m_ActiveAdvAMRSessionKeys.Add(secureSessionKey);
                }
            }
        }

        public void ResetInstance()
        {
            // Code still holding the old instance or its lists keeps that data; only later
            // Instance reads see the new, empty object.
            m_Instance = new AMRTwoWayHelper();
        }
    }
}
