namespace Galrivan.Mobile.Radio.SRead
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Helpers;

    /// <summary>
    /// Duplicate elimination to be used by applications. Has two modes: "latency-based" and "re-send allowed based on examining timestamps of MC3s"
    /// The latency-based duplicate elimination works like this: each endpoint (identified by tuple [endpoint id, endpoint type]) has an expiration 
    /// timestamp representing the amount of time to remain in the queue. Dequeue operations (upon a new MC3 arrival) are performed
    /// while the duplicate elimination queue is non-empty and the queue head expiration time is less than the current time.   
    /// </summary>
    internal static class BupDuplicateElim
    {
        /// <summary>
        /// Identifies one endpoint in the recent list, ordered by endpoint ID first and then by
        /// endpoint type, so List.BinarySearch can find or place it.
        /// </summary>
        internal class BupDescriptor :
            IComparable
        {
            internal uint EndpointID { get; private set; }
            internal byte EndpointType { get; private set; }

            internal BupDescriptor(uint endpointID, byte endpointType)
            {
                this.EndpointID = endpointID;
                this.EndpointType = endpointType;
            }

            /// <summary>
            /// A null or non-descriptor argument throws rather than sorting first, so the recent
            /// list must hold only BupDescriptor values.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj == null)
                {
                    throw new NullReferenceException("null object in BupDescriptor comparison");
                }

                BupDuplicateElim.BupDescriptor other = obj as BupDuplicateElim.BupDescriptor;
                if (other == null)
                {
                    throw new NullReferenceException("null record in BupDescriptor comparison");
                }

                if (this.EndpointID < other.EndpointID)
                {
                    return -1;
                }
                else if (this.EndpointID == other.EndpointID)
                {
                    return this.EndpointType.CompareTo(other.EndpointType);
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// DateTime ticks are 100 ns, so this is 65 seconds: how long an endpoint stays in the
        /// queue before it can be accepted again.
        /// </summary>
        private const long LATENCY_TICKS = 650000000L;
        /// <summary>
        /// 3 seconds in ticks: the shortest gap between accepted receipts for an endpoint on the
        /// exclusion list.
        /// </summary>
        private const long MINIMUM_TICKS = 30000000L;

        /// <summary>
        /// Returns true when this endpoint's receipt should be dropped as a duplicate; otherwise
        /// records it and returns false. All state is read and changed under one lock.
        /// </summary>
        internal static bool EndpointWasRecentlyReceived(uint endpointID, byte endpointType)
        {
            lock (DupElimQueueLockObj)
            {
                long now = DateTime.UtcNow.Ticks;

                // first see if we are configured w/ a duplicate elimination exclusion for this endpoint
                long previousSentTimeTicks = 0;
                // Excluded endpoints bypass the queue entirely and are rate-limited only by
                // MINIMUM_TICKS; a loaded key starts at 0, so its first receipt is always
                // accepted.
                if (BupDuplicateExclusions.TryGetValue(HashUtilities.GetKeyHelper(endpointID, endpointType), out previousSentTimeTicks))
                {
                    if ((now - previousSentTimeTicks) > SRead.BupDuplicateElim.MINIMUM_TICKS)
                    {
                        // The stored time moves only on an accepted receipt, so a steady stream
                        // faster than 3 seconds keeps being dropped until a 3-second gap follows
                        // the last accepted one.
                        SRead.BupDuplicateElim.BupDuplicateExclusions[HashUtilities.GetKeyHelper(endpointID, endpointType)] = now;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                // purge elements from queue: peek at queue and dequeue element if the latency has elapsed
                bool dequeue = true;
                // The queue is in arrival order, so expiry times rise from head to tail and the
                // purge can stop at the first element that has not expired.
                while (SRead.BupDuplicateElim.RecentBupQueue.Count > 0 && dequeue)
                {
                    SRead.BupDuplicateElim.RecentBupQueueElement elem = SRead.BupDuplicateElim.RecentBupQueue.Peek();
                    if ((now - elem.EnqueueTime.Ticks) > LATENCY_TICKS)
                    {
                        // The queue and the sorted list must hold the same descriptors; each
                        // expired queue entry removes its twin from the list.
                        int index = SRead.BupDuplicateElim.RecentBupList.BinarySearch(elem.bupDescriptor);
                        if (index >= 0)
                        {
                            SRead.BupDuplicateElim.RecentBupList.RemoveAt(index);
                        }
                        else
                        {
                            Diagnostics.Log.Error("BupDuplicateElim", "List element not found during queue purge", false);
                        }

                        SRead.BupDuplicateElim.RecentBupQueue.Dequeue();
                    }
                    else
                    {
                        dequeue = false;
                    }
                    
                }

                
                SRead.BupDuplicateElim.BupDescriptor dataKey = new SRead.BupDuplicateElim.BupDescriptor(endpointID, endpointType);
                // With an empty queue the purge has also emptied the list, so the descriptor can
                // go straight to index 0.
                if (SRead.BupDuplicateElim.RecentBupQueue.Count > 0)
                {
                    int search = SRead.BupDuplicateElim.RecentBupList.BinarySearch(dataKey);
                    if (search >= 0)    // it's a duplicate
                    {
                        return true;
                    }

                    // A negative BinarySearch result is the bitwise complement of the insertion
                    // point, so inserting at ~search keeps the list sorted.
                    SRead.BupDuplicateElim.RecentBupList.Insert(~search, dataKey);
                }
                else
                {
                    SRead.BupDuplicateElim.RecentBupList.Insert(0, dataKey);
                }

                // The element stamps its own enqueue time, so a time taken later than 'now' above;
                // the 65-second window runs from this stamp.
                SRead.BupDuplicateElim.RecentBupQueue.Enqueue(new SRead.BupDuplicateElim.RecentBupQueueElement(dataKey));
                return false;
            } // end lock
        } // end EndpointWasRecentlyReceived()

        /// <summary>
        /// Pairs a descriptor with its UTC arrival time for the expiry queue.
        /// </summary>
        internal class RecentBupQueueElement
        {
            internal BupDescriptor bupDescriptor { get; private set; }
            internal DateTime EnqueueTime { get; private set; }

            internal RecentBupQueueElement(BupDuplicateElim.BupDescriptor bup_descriptor)
            {
                this.bupDescriptor = bup_descriptor;
                this.EnqueueTime = DateTime.UtcNow;
            }
        }

        private static Queue<RecentBupQueueElement> RecentBupQueue = new Queue<RecentBupQueueElement>();
        private static List<BupDescriptor> RecentBupList = new List<BupDescriptor>();
        /// <summary>
        /// Keys come from HashUtilities.GetKeyHelper(endpoint ID, type), and the same helper must
        /// build the keys given to LoadDupElimExclusions.
        /// </summary>
        private static Dictionary<UInt64, long> BupDuplicateExclusions = new Dictionary<UInt64, long>();   // Key is endpoint ID-type hash key. Value is 'last re-transmit (UTC) time.
        private static Object DupElimQueueLockObj = new Object();

        /// <summary>
        /// Clears the duplicate elimination queue 
        /// </summary>
        internal static void ClearQueue() 
        {
            // The exclusion list and its timestamps are left as they are; only the 65-second queue
            // and its sorted list are emptied.
            lock (DupElimQueueLockObj)
            {
                Diagnostics.Log.Information("BupDupElim_ClearQueue", $"Clearing MC3 dup elim; queue: {RecentBupQueue.Count}; list: {RecentBupList.Count}", false);
                SRead.BupDuplicateElim.RecentBupQueue.Clear();
                SRead.BupDuplicateElim.RecentBupList.Clear();
            }
        }

        /// <summary>
        /// Loads the duplicate elimination exclusions, if null or empty sets internal exclusions to none
        /// </summary>
        internal static void LoadDupElimExclusions(HashSet<ulong> endpointKeys)
        {
            lock (DupElimQueueLockObj)
            {
                Diagnostics.Log.Information("BupDupElim_DupElimExclusions", $"Setting MC3 dup elim; endpointKeys count: " + (endpointKeys == null ? "null" : endpointKeys.Count.ToString()), false);
                BupDuplicateExclusions.Clear();

                if (endpointKeys != null)
                {
                    // Replaces the dictionary with a new one in which every timestamp is 0, so
                    // each excluded endpoint's next receipt is accepted; a null set leaves no
                    // exclusions.
                    BupDuplicateExclusions = endpointKeys.ToDictionary((i) => i, (i) => (long)0);
                }
            }
        }
    }
}
