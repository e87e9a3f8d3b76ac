/*
 * Holds key/value pairs in two generations of dictionaries, aged by a millisecond counter built on
 * Environment.TickCount and split into slots of Timeout length. Add, Get and TryGetValue each lock
 * syncRoot and call RotateSlots first, which discards the older generation and then demotes or
 * empties the newer one as slots pass. A key found only in the older dictionary is moved back into
 * current, but Get and TryGetValue first drop it if its last access is older than Timeout.
 * Enumeration copies the current generation alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace pelletro
{
    /// <summary>
    /// A pseudo-TTL cache kinda sorta.
    /// Items are not actually removed at expiration time,
    /// but will not be returned by the indexers if the timeout has expired.
    /// They can still be enumerated.
    /// Useful for cases where you want to access the items even after expiration,
    /// but prefer to have new values.
    /// </summary>
    internal class SlotTimeCache<T0, T1> : IEnumerable<KeyValuePair<T0, T1>>
    {
        #region Fields (6)
        
        /// <summary>
        /// Guards both dictionaries, currentSlot and the clock, whose Elapsed getter itself changes
        /// state.
        /// </summary>
        readonly object syncRoot;
        /// <summary>
        /// Milliseconds, used both as the slot length and as the expiry limit for entries found in
        /// previous.
        /// </summary>
        readonly int timeout;
        readonly SlotTimeCache<T0, T1>.TickClock clock;
        
        /// <summary>
        /// Newer generation, which receives new keys and entries promoted from previous.
        /// </summary>
        Dictionary<T0, SlotTimeCache<T0, T1>.Entry> current;
        
        /// <summary>
        /// Older generation, holding what current held one slot earlier; only entries here are
        /// checked for expiry.
        /// </summary>
        Dictionary<T0, SlotTimeCache<T0, T1>.Entry> previous;
        
        /// <summary>
        /// Slot number at the last rotation, which RotateSlots compares against the present one.
        /// </summary>
        long currentSlot;
        
        #endregion Fields (6)

        #region Properties (1)
        
        public int Timeout
        { 
		    [System.Diagnostics.DebuggerNonUserCode]
		    get
		    {
                return this.timeout;
            }
        }
        
        #endregion Properties (1)

        #region Constructors (1)
        
        public SlotTimeCache(int timeout)
        {
            syncRoot = new object();
            this.timeout = timeout;
            this.clock = new SlotTimeCache<T0, T1>.TickClock();
            this.current = new Dictionary<T0, SlotTimeCache<T0, T1>.Entry>();
            this.previous = new Dictionary<T0, SlotTimeCache<T0, T1>.Entry>();
            this.currentSlot = this.GetSlot();
        }
       
        #endregion Constructors (1)

        #region Methods (10) 

        /// <summary>
        /// Integer division turns elapsed milliseconds into a slot number: 2500 ms with a 1000 ms
        /// timeout gives slot 2. A timeout of zero throws DivideByZeroException, first in the
        /// constructor.
        /// </summary>
        long GetSlot()
        {
            return this.clock.Elapsed / this.Timeout;
        }
        
        /// <summary>
        /// Adds the item to the cache.
        /// </summary>
        public T1 Add(T0 key, T1 item)
        {
            SlotTimeCache<T0, T1>.Entry entry;
            T1 result;
            lock (this.syncRoot)
            {
                // Rotating before the lookup brings the generations up to the present slot before
                // an entry is searched or placed.
                this.RotateSlots();
                // With false, an entry in previous is promoted and overwritten even when past its
                // timeout, rather than discarded.
                entry = this.FindEntry(key, false);
                if (entry != null)
                {
                    entry.Value = item;
                }
                else
                {
                    this.current[key] = new SlotTimeCache<T0, T1>.Entry(item, this.clock);
                }
                result = item;
            }
            return result;
        }
        
        /// <summary>
        /// Gets the item with the given key.
        /// Returns the default T1 if not found.
        /// </summary>
        public T1 Get(T0 key)
        {
            SlotTimeCache<T0, T1>.Entry entry;
            T1 result;
            lock (this.syncRoot)
            {
                this.RotateSlots();
                // Passing true lets an expired entry in previous be removed and reported as
                // absent, which yields default(T1).
                entry = this.FindEntry(key, true);
                if (entry != null)
                {
                    result = entry.Value;
                }
                else
                {
                    result = default(T1);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Attempts to get the given item.
        /// </summary>
        public bool TryGetValue(T0 key, out T1 val)
        {
            SlotTimeCache<T0, T1>.Entry entry;
            bool found;
            lock (this.syncRoot)
            {
                this.RotateSlots();
                entry = this.FindEntry(key, true);
                if (entry != null)
                {
                    val = entry.Value;
                    found = true;
                }
                else
                {
                    val = default(T1);
                    found = false;
                }
            }
            return found;
        }
        
        /// <summary>
        /// Removes all items from the cache.
        /// </summary>
        public void Clear()
        {
            lock (this.syncRoot)
            {
                this.previous.Clear();
                this.current.Clear();
            }
        }
        
        void RotateSlots()
        {
            long slot = this.GetSlot();
            if (slot == this.currentSlot)
            {
                return;
            }
            // Any slot change means the older generation is at least a full slot old, so it is
            // discarded in every case.
            this.previous.Clear();
            if (slot == (this.currentSlot + 1))
            {
                // Exactly one slot passed, so both fields go by reference to jagkb.Swap, letting
                // current become the older generation.
                jagkb.Swap<System.Collections.Generic.Dictionary<T0, SlotTimeCache<T0, T1>.Entry>>(ref this.previous, ref this.current);
            }
            else
            {
                // Two or more slots passed, for example from slot 3 to slot 5, so nothing in
                // current belongs to the last slot and it is emptied too.
                this.current.Clear();
            }
            this.currentSlot = slot;
        }
        
        SlotTimeCache<T0, T1>.Entry FindEntry(T0 key, bool remove)
        {
            // A hit in current is only touched, never checked for expiry.
            SlotTimeCache<T0, T1>.Entry entry = this.FindEntryIn(this.current, key, false);
            if (entry != null)
            {
                return entry;
            }
            entry = this.FindEntryIn(this.previous, key, remove);
            if (entry != null)
            {
                // Moving the hit into current means the next rotation demotes it instead of
                // discarding it.
                this.previous.Remove(key);
                this.current[key] = entry;
            }
            return entry;
        }
        
        SlotTimeCache<T0, T1>.Entry FindEntryIn(Dictionary<T0, SlotTimeCache<T0, T1>.Entry> cache, T0 key, bool remove)
        {
            SlotTimeCache<T0, T1>.Entry entry;
            // A missing key leaves entry null, because Entry is a class, and that null is
            // returned.
            if (!cache.TryGetValue(key, out entry))
            {
                return entry;
            }
            // Example: lastAccess 1000 and timeout 500 count as expired only once Elapsed exceeds
            // 1500; at exactly 1500 the entry is still fresh.
            if (remove && entry.IsExpired(this.Timeout, this.clock))
            {
                cache.Remove(key);
                return null;
            }
            // Each hit that passes the check records its access time, which later expiry checks
            // measure against.
            entry.Touch(this.clock);
            return entry;
        }
        
        public IEnumerator<KeyValuePair<T0, T1>> GetEnumerator()
        {
            // The copy is made under the lock and yielded outside it, so callers iterate without
            // holding syncRoot. It is deferred until the first MoveNext, and no rotation runs
            // here.
            List<KeyValuePair<T0, T1>> snapshot = new List<KeyValuePair<T0, T1>>();
            lock (this.syncRoot)
            {
                foreach (KeyValuePair<T0, SlotTimeCache<T0, T1>.Entry> pair in this.current)
                {
                    snapshot.Add(new KeyValuePair<T0, T1>(pair.Key, pair.Value.Value));
                }
            }
            foreach (KeyValuePair<T0, T1> item in snapshot)
            {
                yield return item;
            }
        }
        
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        
        #endregion Methods (10)

        #region Nested Classes (2)
        
        class Entry
        {
            #region Fields (2) 

            /*private*/ long lastAccess;
            /*private*/ T1 value;
            
            #endregion Fields (2) 

            #region Properties (1) 

            public T1 Value
            {
                get
                {
                    return this.value;
                }
                set
                {
                    this.value = value;
                }
            }

            #endregion Properties (1) 

            #region Constructors (1) 

            public Entry(T1 value, SlotTimeCache<T0, T1>.TickClock timeSpan)
            {
                this.Value = value;
                this.Touch(timeSpan);
            }
            
            #endregion Constructors (1) 

            #region Methods (2) 
            
            public bool IsExpired(int timeout, SlotTimeCache<T0, T1>.TickClock timer)
            {
                return ((this.lastAccess + timeout) < timer.Elapsed);
            }
            
            public void Touch(SlotTimeCache<T0, T1>.TickClock timeSpan)
            {
                this.lastAccess = timeSpan.Elapsed;
            }
            
            #endregion Methods (2) 

        }

        class TickClock
        {
            #region Fields (2) 
            /*private*/ long elapsed;
            /*private*/ int lastTick;
            
            #endregion Fields (2) 

            #region Constructors (1) 

            public TickClock()
            {
                this.Reset();
            }
            
            #endregion Constructors (1) 

            #region Properties (1) 

            public long Elapsed
            {
                get
                {
                    int previousTick = this.lastTick;
                    this.lastTick = System.Environment.TickCount;
                    // Subtracting the raw int tick counts and casting to uint keeps each step
                    // non-negative across TickCount's wraparound: from int.MaxValue to
                    // int.MinValue + 9, the difference wraps to 10. Each read advances the stored
                    // total.
                    this.elapsed += (uint)(this.lastTick - previousTick);
                    return this.elapsed;
                }
            }

            #endregion Properties (1) 

            #region Methods (1) 
            
            public void Reset()
            {
                this.elapsed = 0;
                // Elapsed starts at zero at construction, so slot numbers and lastAccess values
                // count from the cache's creation.
                this.lastTick = System.Environment.TickCount;
            }
            
            #endregion Methods (1) 

        }

        #endregion Nested Classes (2)
    }
}
