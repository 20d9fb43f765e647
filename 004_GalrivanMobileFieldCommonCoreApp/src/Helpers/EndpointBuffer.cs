using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Collections.Generic;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Holds new endpoint reads in memory and writes them to the database every SAVE_INTERVAL
    /// milliseconds; the key maps let a read be found whether it is still in memory or already
    /// saved.
    /// </summary>
    public class EndpointBuffer : IEndpointBuffer
    {
        /// <summary>
        /// Lock object used interally, should use shared lock containing synchronize (if created outside sqlitedatabasemanager
        /// class)
        /// </summary>
        private object m_DbLock;

        /// <summary>
        /// Database manager instance
        /// </summary>
        private IDatabaseManager m_Db;

        /// <summary>
        /// Timer instance
        /// </summary>
        internal ITimer m_Timer;

        /// <summary>
        /// Dictionary to hold keys the endpoints in buffer
        /// </summary>
        private Dictionary<ulong, string> m_EPKeys;

        /// <summary>
        /// Dictionary to hold active reader keys the endpoints in buffer
        /// </summary>
        private Dictionary<ulong, string> m_ActiveReaderEPKeys;

        /// <summary>
        /// Dictionary containing endpoint reads in buffer
        /// </summary>
        private Dictionary<ulong,EndpointRead> m_Buffer;

        /// <summary>
        /// Bool flag to indicate whether timer was started or not
        /// </summary>
        private bool TimerStarted { get; set; }

        /// <summary>
        /// user name of the user.
        /// </summary>
        public String UserName { get; set; }

        public bool CollectElectric { get; set; } = true;
        public bool CollectGas { get; set; } = true;
        public bool CollectWater { get; set; } = true;
        public bool CollectOther { get; set; } = true;

        /// <summary>
        /// Buffer save interval in milliseconds
        /// </summary>
        private int SAVE_INTERVAL = 30000;

        /// <summary>
        /// Assume shared lock, pass in at creation
        /// </summary>
        /// <param name="db"></param>
        public EndpointBuffer(IDatabaseManager db, object sharedLock)
        {
            //Store shared lock object, reference at creation from remote interface
            m_Db = db;
            // Keys are reloaded when the database is initialised, and the pending save timer is
            // finished when it closes.
            m_Db.Initialized += OnDatabaseInitialized;
            m_Db.Closing += OnDatabaseClose;
            // Every public operation locks on this object, so it must be the same lock the
            // database manager uses or writes can interleave.
            m_DbLock = sharedLock;

            m_Timer = new Timer();

            m_EPKeys = new Dictionary<ulong, string>();
            m_ActiveReaderEPKeys = new Dictionary<ulong, string>();
            m_Buffer = new Dictionary<ulong, EndpointRead>();

            // Loading in the constructor restores the keys of reads saved earlier, so duplicates
            // are still caught after a restart.
            Load();
        }

        /// <summary>
        /// Removes expired reads from the database, saves the buffer and reloads the keys
        /// </summary>
        public void RemoveExpiredReads()
        {
            lock (m_DbLock)
            {
                // Expired rows are removed before saving and reloading, so the reload only picks
                // up keys of rows that are still kept.
                m_Db.RemoveExpiredReads();
                SaveReads();
                Load();
            }
        }

        /// <summary>
        /// Clears buffer and database while holding db lock
        /// </summary>
        public void Clear()
        {
            lock (m_DbLock)
            {
                m_ActiveReaderEPKeys.Clear();
                m_EPKeys.Clear();
                m_Buffer.Clear();
                m_Db.DeleteAll<EndpointRead>();
            }
        }

        public EndpointRead GetWithControlledClear(uint id, MarketType type, bool clearFlag)
        {
            var ep_key = WalkByRead.GetEndpointKey(id, type);
            return Get(ep_key, clearFlag);
        }

        /// <summary>
        /// With clearFlag false a read still in memory stays buffered; a read already in the
        /// database is always deleted and its key dropped, whatever the flag.
        /// </summary>
        public EndpointRead Get(ulong key, bool clearFlag)
        {
            lock (m_DbLock)
            {
                EndpointRead read = null;

                // Only the normal key map is searched, so active-reader reads are never returned
                // here.
                if (m_EPKeys.ContainsKey(key))
                {
                    if (m_Buffer.ContainsKey(key) && m_Buffer[key].Id == m_EPKeys[key])
                    {
                        read = m_Buffer[key];
                        if (clearFlag)
                        {
                            m_EPKeys.Remove(key);
                            m_Buffer.Remove(key);
                        }
                        return read;
                    }

                    try
                    {
                        // The database is searched by the read Id stored in the key map, not by
                        // the endpoint key.
                        read = m_Db.Get<EndpointRead>(m_EPKeys[key]);
                    }
                    catch (System.InvalidOperationException e)
                    {
                        // The key map and storage disagree; the stale key is dropped so later
                        // calls return null without querying again.
                        Logger.Default.Error("Endpoint was claimed to be in buffer but did not exist in memory or DB." + e.Message);
                        m_EPKeys.Remove(key);
                        return null;
                    }

                    m_EPKeys.Remove(key);
                    m_Db.Delete(read);

                    return read;

                }

                //If here, endpoint read does not exist in buffer
                return null;
            }
        }
        /// <summary>
        /// Taking a read always removes it from the buffer or the database, so a second Get for the
        /// same key returns null.
        /// </summary>
        public EndpointRead Get(ulong key)
        {
            lock (m_DbLock)
            {
                EndpointRead read = null;

                if (m_EPKeys.ContainsKey(key))
                {
                    if (m_Buffer.ContainsKey(key) && m_Buffer[key].Id == m_EPKeys[key])
                    {
                        read = m_Buffer[key];
                        m_EPKeys.Remove(key);
                        m_Buffer.Remove(key);
                        return read;
                    }

                    try
                    {
                        read = m_Db.Get<EndpointRead>(m_EPKeys[key]);
                    }
                    catch (System.InvalidOperationException e)
                    {
                        Logger.Default.Error("Endpoint was claimed to be in buffer but did not exist in memory or DB." + e.Message);
                        m_EPKeys.Remove(key);
                        return null;
                    }

                    m_EPKeys.Remove(key);
                    m_Db.Delete(read);

                    return read;
                }

                //If here, endpoint read does not exist in buffer
                return null;
            }
        }
        public EndpointRead Get(uint id, MarketType type)
        {
            var ep_key = WalkByRead.GetEndpointKey(id, type);
            return this.Get(ep_key);
        }

        /// <summary>
        /// Add a choice connect endpoint object to the buffer, keyed by its endpoint ID.
        /// If the Endpoint ID already exists in the buffer, no action is taken.
        /// </summary>
        /// <param name="endpoint">Endpoint to add</param>
        public void Add(ChoiceConnectEndpoint endpoint, double? latitude, double? longitude, string deviceID, bool isActiveReader = false)
        {
            if(endpoint == null)
            {
                return;
            }
            // Holding the lock keeps the duplicate check and the three collection updates
            // together.
            lock (m_DbLock)
            {
                var ep_key = WalkByRead.GetEndpointKey(endpoint.EndpointId, endpoint.MarketType);

                //Protect duplicates in buffer and database
                if ((!m_EPKeys.ContainsKey(ep_key) && !isActiveReader) || (!m_ActiveReaderEPKeys.ContainsKey(ep_key) && isActiveReader))
                {
                    if (m_Buffer.ContainsKey(ep_key))
                    {
                        m_Db.InsertAll(m_Buffer.Values, true);
                        m_Buffer.Clear();
                    }

                    var read = new EndpointRead(endpoint, this.UserName, latitude, longitude, deviceID, isActiveReader);

                    if (isActiveReader)
                    {
                        m_ActiveReaderEPKeys.Add(ep_key, read.Id);
                    }
                    else
                    {
                        m_EPKeys.Add(ep_key, read.Id);
                    }
                    // The buffer has a single key per endpoint, so a read of the other kind already
                    // buffered for this endpoint is written to the database first.
                    m_Buffer.Add(ep_key, read);

                    // Only the first add starts the timer, so all reads added within the next 30
                    // seconds are saved together.
                    StartSaveTimer();
                }
            }
        }

        /// <summary>
        /// Add a endpoint to the database, keyed by its endpoint.
        /// </summary>
        /// <param name="endpoint">Endpoint to add</param>
        public void AddOutOfRoute(ChoiceConnectEndpoint endpoint, double? latitude, double? longitude, string deviceID, bool isActiveReader = false)
        {
            if (endpoint == null)
            {
                return;
            }

            // Reads of a market type that is turned off are dropped silently and never reach the
            // buffer.
            if (!this.CollectElectric && endpoint.MarketType == MarketType.Electric)
            {
                return;
            }
            if (!this.CollectGas && endpoint.MarketType == MarketType.Gas)
            {
                return;
            }
            if (!this.CollectWater && endpoint.MarketType == MarketType.Water)
            {
                return;
            }
            if (!this.CollectOther && endpoint.MarketType == MarketType.Unknown)
            {
                return;
            }

            Add(endpoint, latitude, longitude, deviceID, isActiveReader);
        }

        /// <summary>
        /// Load/reload existing endpoint buffer keys from db
        /// </summary>
        public void Load()
        {
            lock (m_DbLock)
            {
                //Clear existing buffer
                m_EPKeys.Clear();
                // Only the key maps are rebuilt; reads still in memory are kept, and the save
                // writes them later.
                m_ActiveReaderEPKeys.Clear();

                //Load existing records from db
                var records = m_Db.GetAll<EndpointRead>();
                foreach (var record in records)
                {
                    // The market type is stored as its description text and turned back into the
                    // enum here, so the key matches the one Add makes.
                    var ep_key = WalkByRead.GetEndpointKey(record.EndpointId, EnumHelper.GetEnumByDescription<MarketType>(record.MarketType));

                    if(!m_EPKeys.ContainsKey(ep_key) && !record.IsActiveReader)
                    {
                        //record does not exist in buffer, add to list of keys
                        m_EPKeys.Add(ep_key, record.Id);
                    }
                    else if (!m_ActiveReaderEPKeys.ContainsKey(ep_key) && record.IsActiveReader)
                    { 
                        //record does not exist in buffer, add to list of keys
                        m_ActiveReaderEPKeys.Add(ep_key, record.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Save all reads in the buffer to the database table (insert or replace)
        /// </summary>
        private void SaveReads()
        {
            // Runs from the timer, so errors are logged and not thrown.
            try
            {
                lock (m_DbLock)
                {
                    if (m_Buffer.Count > 0)
                    {

                        Logger.Default.Debug(string.Format("Inserting {0} Endpoints into out of route read table", m_Buffer.Count));

                        //Save reads to database table (insert or replace)
                        m_Db.InsertAll(m_Buffer.Values, true);

                        //Only clear buffer if save was successful, otherwise, keep reads in buffer
                        m_Buffer.Clear();
                    }
                    

                    // When the insert fails the flag is reset in the catch, and the reads wait in
                    // the buffer for the next timer.
                    TimerStarted = false;
                }
            }
            catch (Exception e)
            {
                Logger.Default.Error("Error saving endpoint buffer reads to database " + e.Message);
                TimerStarted = false;
            }
        }

        /// <summary>
        /// Start a save timer for the endpoint buffer
        /// </summary>
        private void StartSaveTimer()
        {
            // Guards against a second timer while a save is pending; the flag is reset in
            // SaveReads.
            if (!this.TimerStarted)
            {
                m_Timer.Start(SaveReads, SAVE_INTERVAL);
                TimerStarted = true;
            }
        }

        private void OnDatabaseInitialized()
        {
            Load();
        }

        private void OnDatabaseClose()
        {
            // A pending save is only finished while one is running; reads still in memory at close
            // are not saved here.
            if (this.TimerStarted)
            {
                m_Timer.Finish();
            }
        }
    }
}
