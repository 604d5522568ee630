/*
 * Checks TimeoutManager against a test ITimeout that counts its Timeout calls. An item last active
 * five minutes ago, with a one-second limit, must be timed out exactly once, even though it was
 * added twice. An item with a one-hour limit must not be timed out. Removing the dropped item, or
 * one never added, must not throw.
 */
using System;
using System.Diagnostics;
using System.Threading;
using OsaSimulator.Core;
using Xunit;

namespace Tests.OsaSimulator
{
    public class DeviceTimeoutManagerTests
    {
        private sealed class Item : ITimeout
        {
            public int TimedOut;
            public DateTime LastActive { get; set; }
            public TimeSpan TimeoutLimit { get; set; }

            public void Timeout()
            {
                // Interlocked, because the manager calls Timeout on its own timer while the test
                // thread reads the count.
                Interlocked.Increment(ref TimedOut);
            }
        }

        [Fact]
        public void ExpiredItemIsTimedOutOnceAndDroppedWhileActiveOneStays()
        {
            Item expired = new Item { LastActive = DateTime.Now.AddMinutes(-5), TimeoutLimit = TimeSpan.FromSeconds(1) };
            Item active = new Item { LastActive = DateTime.Now, TimeoutLimit = TimeSpan.FromHours(1) };
            using (TimeoutManager manager = new TimeoutManager())
            {
                manager.Add(expired);
                // The duplicate Add checks that a second registration does not bring a second
                // Timeout call.
                manager.Add(expired);
                manager.Add(active);

                Stopwatch watch = Stopwatch.StartNew();
                // Polls every 50 ms for at most 10 s for the first timeout.
                while (expired.TimedOut == 0 && watch.ElapsedMilliseconds < 10000)
                {
                    Thread.Sleep(50);
                }
                // Two more ticks of the timer: an item still watched would be timed out again.
                Thread.Sleep(2500);

                Assert.Equal(1, expired.TimedOut);
                Assert.Equal(0, active.TimedOut);
                manager.Remove(expired);
                // An Item that was never added is removed to show that Remove accepts unknown
                // items.
                manager.Remove(new Item());
            }
        }
    }
}
