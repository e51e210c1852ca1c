/*
 * Tests SiCEventCounterGroup, a static registry of counters keyed by group and counter name, and
 * the snapshots a group's timer makes from them. The first test checks lookup, type checks and
 * removal; the second enables a group with short intervals, adds samples and waits for snapshots.
 * Groups are removed at the end because the registry is static.
 */
using System;
using System.Diagnostics;
using System.Threading;
using FenraNo.Diagnostics;
using Xunit;

namespace FenraNo.Tests
{
    public class EventCounterTests
    {
        [Fact]
        public void Registry_OneCounterPerNameAndGroupsDropWhenEmpty()
        {
            var counter = SiCEventCounterGroup.GetCounter<SiCEventCounter>("RegistryTest", "clicks");
            Assert.Same(counter, SiCEventCounterGroup.GetCounter<SiCEventCounter>("RegistryTest", "clicks"));
            Assert.Contains(counter, SiCEventCounterGroup.AllCounters);
            // A second lookup of the same name with another counter type throws
            // InvalidCastException instead of creating a counter.
            Assert.Throws<InvalidCastException>(() => SiCEventCounterGroup.GetCounter<SiCTimeDiffCollection>("RegistryTest", "clicks"));

            Assert.True(SiCEventCounterGroup.RemoveCounter("RegistryTest", "clicks"));
            // Removing a group's last counter drops the group.
            Assert.Null(SiCEventCounterGroup.GetGroup("RegistryTest"));
            Assert.DoesNotContain(counter, SiCEventCounterGroup.AllCounters);
        }

        [Fact]
        public void Timer_TurnsSamplesIntoSnapshots()
        {
            var counter = SiCEventCounterGroup.GetCounter<SiCEventCounter>("TimerTest", "events");
            var times = SiCEventCounterGroup.GetCounter<SiCTimeDiffCollection>("TimerTest", "times");
            var group = SiCEventCounterGroup.GetGroup("TimerTest");
            group.MeasureInterval = TimeSpan.FromMilliseconds(50);
            group.CalcInterval = TimeSpan.FromMilliseconds(500);
            double events = 0;
            SiCTimeDiffEventArgs timeResult = null;
            var done = new ManualResetEventSlim();
            // Each snapshot's Data is divided by 10 and summed; the expected total of 3 for three
            // increments means Data over all snapshots adds up to 30.
            counter.NewSnapShot += (s, e) => events += e.Data / 10;
            times.NewSnapShot += (s, e) =>
            {
                // Only a snapshot with a maximum above zero is kept, so one with no samples is
                // skipped.
                if (e.MaxTicks > 0) timeResult = e;
                if (events >= 3 && timeResult != null) done.Set();
            };
            try
            {
                group.Enabled = true;
                // The samples are added while holding the group's lock.
                lock (group.LockObject)
                {
                    counter.Increment();
                    // The ++ operator increments the counter like Increment.
                    counter++;
                    counter.Increment();
                    times.AddElapsedTicksSample(10);
                    times.AddElapsedTicksSample(30);
                }
                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(3, events, 6);
                Assert.Equal(10, timeResult.MinTicks);
                Assert.Equal(30, timeResult.MaxTicks);
                // The average of 10 and 30 is 20, given as a decimal.
                Assert.Equal(20m, timeResult.AvgTicks);
            }
            finally
            {
                // Removed even when an assert fails, so the group does not stay in the static
                // registry.
                SiCEventCounterGroup.RemoveGroup("TimerTest");
            }
        }
    }
}
