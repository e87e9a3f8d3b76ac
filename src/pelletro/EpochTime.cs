/*
 * Gives a millisecond clock built from Environment.TickCount and anchored to DateTime.Now at
 * construction. Each reading is epochStartMs plus the tick count modulo epochLengthMs. When the
 * tick count wraps, the start moves forward by whole epochs. When the reading strays from the wall
 * clock by epochDeltaMs or more in a way that epochs cannot bridge, the start is re-anchored. A
 * shared Default instance with a one-minute tolerance backs the static Now and NowMilliseconds,
 * and epochStartMs changes only under syncRoot.
 */
using System;

namespace pelletro {
    internal class EpochTime {
        private const long DefaultEpochDeltaMs = 60000L;
        /// <summary>
        /// Equal to uint.MaxValue, the top of the uint-cast tick count.
        /// </summary>
        private const long DefaultEpochLengthMs = 4294967295L;
        private static readonly EpochTime Default;
        private readonly long epochDeltaMs;
        private readonly long epochLengthMs;
        private long epochStartMs;
        private readonly object syncRoot;

        private EpochTime()
            : this(60000L, 4294967295L) {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
        }

        public EpochTime(long epochDeltaMs, long epochLengthMs) {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            syncRoot = new object();
            this.epochDeltaMs = epochDeltaMs;
            this.epochLengthMs = epochLengthMs;
            // Sets the start so that the first reading equals the wall clock.
            epochStartMs = WallClockMs - TickMs;
        }

        public static DateTime Now {
            get { return FromMilliseconds(NowMilliseconds); }
        }

        public static long NowMilliseconds {
            get { return Default.CurrentMilliseconds; }
        }

        public static DateTime FromMilliseconds(long milliseconds) {
            // long.MaxValue maps to DateTime.MaxValue because multiplying it into ticks would
            // overflow.
            if (milliseconds == long.MaxValue) {
                return DateTime.MaxValue;
            }

            return new DateTime(milliseconds * 10000L);
        }

        private static long WallClockMs {
            get { return DateTime.Now.Ticks / 10000L; }
        }

        public long CurrentMilliseconds {
            get {
                lock (syncRoot) {
                    long wallClock = WallClockMs;
                    while (true) {
                        long current = epochStartMs + TickMs;
                        long drift = wallClock - current;
                        // A reading more than epochDeltaMs ahead of the wall clock, or one that
                        // adding an epoch would overshoot, cannot be reached by adding epochs, so
                        // the epoch is re-anchored to the wall clock.
                        if (drift < -epochDeltaMs || (drift >= epochDeltaMs && drift - epochLengthMs < -epochDeltaMs)) {
                            epochStartMs += drift;
                            return wallClock;
                        }

                        if (drift < epochDeltaMs) {
                            return current;
                        }

                        // After a tick wrap, drift is about epochLengthMs. Adding one epoch brings
                        // it near 0, so the next pass returns current.
                        epochStartMs += epochLengthMs;
                    }
                }
            }
        }

        private long TickMs {
            get { return (long) (uint) Environment.TickCount % epochLengthMs; }
        }

        static EpochTime() {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            Default = new EpochTime();
        }
    }
}
