/*
 * Runs many one-shot callbacks off one System.Threading.Timer. Add records an Entry with an
 * absolute due time in Environment.TickCount terms, and Reschedule arms the timer for the earliest
 * entry or disarms it when none remain. When the timer fires, OnTimer hands each entry due within
 * ToleranceMs to ThreadPoolQueue.QueueWorkItem, removes it and reschedules; disposing an Entry
 * removes it early. The entry list and scheduledDueTime are guarded by syncRoot, which nested
 * calls re-enter because C# locks are re-entrant.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace pelletro {
    internal class TimerScheduler : IDisposable {
        /// <summary>
        /// Entries due within 3 ms count as due now, and FindNext turns any smaller delay into 0.
        /// </summary>
        private const int ToleranceMs = 3;
        private static readonly int Infinite;
        private static readonly LazyValue<TimerScheduler> LazyInstance;
        /// <summary>
        /// Null while the timer is disarmed. Otherwise it holds the tick-based time the timer was
        /// last armed for, so StartTimer can skip a Change that would alter nothing.
        /// </summary>
        private int? scheduledDueTime;
        private readonly object syncRoot;
        private readonly List<Entry> entries;
        private Timer timer;

        static TimerScheduler() {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            Infinite = -1;
            LazyInstance = new LazyValue<TimerScheduler>(() => new TimerScheduler());
        }

        private TimerScheduler() {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            syncRoot = new object();
            entries = new List<Entry>();
            // Created disarmed: -1 is Timeout.Infinite for both due time and period.
            timer = new Timer(OnTimer,
                              null,
                              Infinite,
                              Infinite);
        }

        public static TimerScheduler Instance {
            get { return LazyInstance.rvqzd; }
        }

        public static IDisposable Schedule(TimerCallback callback, object state, double dueTimeMs) {
            // 2.147483647E+09 is int.MaxValue; rejecting it and above keeps the later int cast
            // from overflowing, and the cast truncates fractions.
            if (dueTimeMs >= 2.147483647E+09) {
                throw new ArgumentOutOfRangeException("dueTime",
                                                      string.Concat("At most -1 or ", 2147483646, " ms"));
            }

            if (dueTimeMs < 0.0) {
                throw new ArgumentOutOfRangeException("dueTime",
                                                      "At least 0 ms");
            }

            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            return LazyInstance.rvqzd.Add(callback,
                                          state,
                                          (int) dueTimeMs);
        }

        public static IDisposable Schedule(TimerCallback callback, object state, TimeSpan dueTime) {
            return Schedule(callback, state, dueTime.TotalMilliseconds);
        }

        public void Dispose() {
            Timer oldTimer = Interlocked.Exchange<Timer>(ref timer, null);
            if (oldTimer != null) {
                oldTimer.Dispose();
            }
        }

        private IDisposable Add(TimerCallback callback, object state, int dueTimeMs) {
            // Offset and Subtract use plain int arithmetic, which in an unchecked context wraps
            // like TickCount. With now at int.MaxValue - 10 and a delay of 20, due wraps to
            // int.MinValue + 9, yet Subtract(due, now) still gives 20.
            int dueTime = Offset(Environment.TickCount,
                                 dueTimeMs);
            Entry entry = new Entry(this, callback, state, dueTime);
            lock (syncRoot) {
                entries.Add(entry);
            }

            // Re-arms the timer in case the new entry is now the earliest.
            Reschedule();
            // The entry is the caller's handle: disposing it cancels the callback if it has not
            // fired.
            return entry;
        }

        private void StopTimer() {
            lock (syncRoot) {
                if (scheduledDueTime.HasValue) {
                    scheduledDueTime = null;
                    timer.Change(Infinite,
                                 Infinite);
                }
            }
        }

        private Entry FindNext(out int delay) {
            // An empty list returns null with delay left at int.MaxValue.
            delay = int.MaxValue;
            lock (syncRoot) {
                if (entries.Count == 0) {
                    return null;
                }

                int now = Environment.TickCount;
                Entry next = null;
                // Linear scan for the smallest remaining time; overdue entries are negative and
                // win.
                foreach (Entry entry in entries) {
                    int remaining = Subtract(entry.DueTime,
                                             now);
                    if (remaining < delay) {
                        next = entry;
                        delay = remaining;
                    }
                }

                delay = delay < ToleranceMs ? 0 : delay;
                return next;
            }
        }

        private void OnTimer(object state) {
            lock (syncRoot) {
                // The one-shot timer has fired and is no longer armed, so StartTimer must not skip
                // re-arming it.
                scheduledDueTime = null;
                int delay;
                Entry expired;
                while ((expired = FindNext(out delay)) != null &&
                       Subtract(expired.DueTime, Environment.TickCount) < ToleranceMs) {
                    // A fresh local gives each queued lambda its own entry, since expired is
                    // reassigned on the next loop test.
                    Entry entry = expired;
                    ThreadPoolQueue.QueueWorkItem(new WaitCallback(s => entry.Callback(entry.State)));
                    // Removing the entry lets the next FindNext move on to the following one.
                    entries.Remove(expired);
                }
            }

            Reschedule();
        }

        private void Reschedule() {
            lock (syncRoot) {
                int delay;
                Entry next = FindNext(out delay);
                if (next == null) {
                    StopTimer();
                } else {
                    StartTimer(delay);
                }
            }
        }

        private void Remove(Entry entry) {
            lock (syncRoot) {
                // Reschedules only when something was removed, so disposing an entry twice or
                // after it fired does nothing more.
                if (entries.Remove(entry)) {
                    Reschedule();
                }
            }
        }

        private void StartTimer(int delay) {
            lock (syncRoot) {
                int dueTime = Offset(Environment.TickCount,
                                     delay);
                // For example, arming at tick 1000 with delay 50 gives due 1050. A later call at
                // tick 1020 with delay 30 gets the same due time, so the timer is left alone.
                if (scheduledDueTime != dueTime) {
                    scheduledDueTime = dueTime;
                    // Period Infinite keeps the timer one-shot; OnTimer arms the next run.
                    timer.Change(delay,
                                 Infinite);
                }
            }
        }

        private int Subtract(int a, int b) {
            return a - b;
        }

        private int Offset(int a, int b) {
            return a + b;
        }

        private class Entry : IComparable<Entry>, IDisposable {
            private readonly TimerScheduler owner;

            public TimerCallback Callback { get; private set; }

            public object State { get; private set; }

            public int DueTime { get; private set; }

            public Entry(TimerScheduler owner, TimerCallback callback, object state, int dueTime) {
                eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
                this.owner = owner;
                Callback = callback;
                State = state;
                DueTime = dueTime;
            }

            public int CompareTo(Entry other) {
                return DueTime
                    .CompareTo(other.DueTime);
            }

            public void Dispose() {
                owner.Remove(this);
            }
        }
    }
}
