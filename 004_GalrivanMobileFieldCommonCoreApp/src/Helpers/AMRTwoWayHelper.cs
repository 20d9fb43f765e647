/*
 * Keeps one shared instance that holds the meter sessions and advanced AMR sessions for a set of
 * routes, using the repository resolved through SimpleIoc. IntializeDataManager refills all four
 * lists from the given route IDs, wraps each meter session in a MeterSessionTwoWayHelper, and
 * collects a secure session key for each advanced AMR session that has one. Callers read the lists
 * through the properties and use ManageActiveMSAdvancedAMRList to drop entries from the unread
 * list. ResetInstance swaps in a fresh, empty instance.
 */
using System.Collections.Generic;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Common.Data;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public class AMRTwoWayHelper
    {
        IRepository m_Repository;
        private static AMRTwoWayHelper m_Instance;
        /// <summary>
        /// IntializeDataManager sets this to true when any loaded meter session requires a reset
        /// check, but the initializer never clears it. It stays true across reloads until a caller
        /// sets it to false or the instance is replaced.
        /// </summary>
        private bool m_ResetCheckFlag;

        private List<MeterSessionAdvancedAMR> m_ActiveUnreadMeterSessionAdvancedAMR;
        private List<MeterSessionAdvancedAMR> m_AllActiveMeterSessionAdvancedAMR;
        private List<MeterSessionTwoWayHelper> m_ActiveMeterSessionHelpers;
        /// <summary>
        /// The constructor leaves this null, so ActiveAdvAMRSessionKeys returns null until
        /// IntializeDataManager has run once.
        /// </summary>
        private List<SecureSessionKey> m_ActiveAdvAMRSessionKeys; //updated with active sessions only.

        public static AMRTwoWayHelper Instance
        {
            get
            {
                if(m_Instance == null)
                {
                    m_Instance = new AMRTwoWayHelper();
                }
                return m_Instance;
            }
        }

        public bool ResetCheckFlag
        {
            get
            {
                return this.m_ResetCheckFlag;
            }
            set
            {
                this.m_ResetCheckFlag = value;
            }
        }

        private AMRTwoWayHelper()
        {
            m_Repository = SimpleIoc.Default.GetInstance<IRepository>();
            m_ActiveMeterSessionHelpers = new List<MeterSessionTwoWayHelper>();
            m_ActiveUnreadMeterSessionAdvancedAMR = new List<MeterSessionAdvancedAMR>();
            m_AllActiveMeterSessionAdvancedAMR = new List<MeterSessionAdvancedAMR>();
        }

        public List<MeterSessionAdvancedAMR> ActiveUnreadMeterSessionAdvancedAMR
        {
            get
            {
                return m_ActiveUnreadMeterSessionAdvancedAMR;
            }
        }

        public List<MeterSessionAdvancedAMR> AllActiveMeterSessionAdvancedAMR
        {
            get
            {
                return m_AllActiveMeterSessionAdvancedAMR;
            }
        }

        public List<MeterSessionTwoWayHelper> ActiveMeterSessionHelpers
        {
            get
            {
                return m_ActiveMeterSessionHelpers;
            }
        }

        public List<SecureSessionKey> ActiveAdvAMRSessionKeys
        {
            get
            {
                return m_ActiveAdvAMRSessionKeys;
            }
        }

        /// <summary>
        /// Removes the first unread advanced AMR session whose Id matches msAdvAMRID and returns
        /// true. When no entry matches, it returns false and leaves the list unchanged.
        /// </summary>
        public bool ManageActiveMSAdvancedAMRList(string msAdvAMRID)
        {
            bool result = false;

            MeterSessionAdvancedAMR msAdvAMRElement = m_ActiveUnreadMeterSessionAdvancedAMR.Find(item => item.Id == msAdvAMRID);
            if (msAdvAMRElement != null)
            {
                result = m_ActiveUnreadMeterSessionAdvancedAMR.Remove(msAdvAMRElement);
            }
            return result;
        }

        public void IntializeDataManager(string[] routeIDs)
        {
            List<MeterSession> meterSessions = new List<MeterSession>();

            if (m_ActiveMeterSessionHelpers == null)
            {
                m_ActiveMeterSessionHelpers = new List<MeterSessionTwoWayHelper>();
            }
            if (m_ActiveUnreadMeterSessionAdvancedAMR == null)
            {
                m_ActiveUnreadMeterSessionAdvancedAMR = new List<MeterSessionAdvancedAMR>();
            }
            if (m_AllActiveMeterSessionAdvancedAMR == null)
            {
                m_AllActiveMeterSessionAdvancedAMR = new List<MeterSessionAdvancedAMR>();
            }
            if (m_ActiveAdvAMRSessionKeys == null)
            {
                m_ActiveAdvAMRSessionKeys = new List<SecureSessionKey>();
            }

            // The lists are cleared in place rather than replaced, so references already taken
            // from the list properties see the reloaded contents.
            m_ActiveAdvAMRSessionKeys.Clear();
            m_ActiveMeterSessionHelpers.Clear();
            m_ActiveUnreadMeterSessionAdvancedAMR.Clear();
            m_AllActiveMeterSessionAdvancedAMR.Clear();

            // Every route adds to the same lists, so a route ID given twice loads its sessions
            // twice. An empty routeIDs array leaves every list empty.
            foreach (string id in routeIDs)
            {
                meterSessions.AddRange(m_Repository.GetMeterSessionsByRouteId(id));
                m_ActiveUnreadMeterSessionAdvancedAMR.AddRange(m_Repository.GetUnreadMeterSessionAdvancedAMRsByRouteId(id));
                m_AllActiveMeterSessionAdvancedAMR.AddRange(m_Repository.GetMeterSessionAdvancedAMRsByRouteId(id));
            }

            foreach (MeterSession ms in meterSessions)
            {
                m_ActiveMeterSessionHelpers.Add(new MeterSessionTwoWayHelper(ms));

                if (ms.ResetCheckReq)
                {
                    this.ResetCheckFlag = true;
                }
            }

            // Keys are looked up for every advanced AMR session of the routes, whether read or
            // unread. A null result from the repository is skipped.
            foreach (MeterSessionAdvancedAMR advms in m_AllActiveMeterSessionAdvancedAMR)
            {
                var key = m_Repository.GetMSAAMRSecureSessionKey(advms.Id);
                if(key != null)
                { 
                    //add only active keys
                    m_ActiveAdvAMRSessionKeys.Add(key);
                }
            }
        }

        public void ResetInstance()
        {
            // Callers that already hold the old object keep using it. The new one starts with
            // ResetCheckFlag false and no key list until it is initialized.
            m_Instance = new AMRTwoWayHelper();
            return;
        }
    }
}
