/*
 * Accumulates elapsed-tick samples (sum, count, max, min) under the collection's lock. When the
 * owning group's timer calls CalcSnapShot, it turns them into a max, min and mean result and
 * clears the accumulators for the next interval. OnSnapShot then raises NewSnapShot and, when the
 * result changed, property notifications.
 */
using System;

namespace FenraNo.Diagnostics
{
    public class SiCTimeDiffCollection  : SiCSampleCollection
    {
        private long _sumTicks;
        private int _sampleCount;
        private long _maxTicks;
        /// <summary>
        /// Starting at long.MaxValue makes the first sample replace it; an unchanged value marks an
        /// interval with no samples.
        /// </summary>
        private long _minTicks = long.MaxValue;

        public SiCTimeDiffEventArgs Result { get; private set; }

        public void AddStopwatch(System.Diagnostics.Stopwatch stopwatch)
        {
            // Stopwatch ticks are counted at Stopwatch.Frequency, which need not match TimeSpan
            // ticks.
            AddElapsedTicksSample( stopwatch.ElapsedTicks);
        }

        
        public void AddElapsedTicksSample(long ticks)
        {
            lock (LockObject)
            {
                _sumTicks += ticks;
                _sampleCount++;
                if (ticks > _maxTicks) _maxTicks = ticks;
                if (ticks < _minTicks) _minTicks = ticks;
            }
        }
        bool _isChanged;
        internal override void CalcSnapShot(double timeFactor)
        {
            lock (LockObject)
            {
                // An empty interval yields 0, 0, 0; samples 10 and 25 yield max 25, min 10, mean
                // 17.5, and the decimal division keeps the fraction.
                var result = new SiCTimeDiffEventArgs(_maxTicks, _minTicks == long.MaxValue ? 0 : _minTicks, _sampleCount > 0 ? (decimal)_sumTicks / _sampleCount : 0);
                // The flag carries the comparison to OnSnapShot, which runs later outside the
                // lock.
                _isChanged = !result.Equals(Result);
                if (_isChanged)
                    Result = result;
                Reset();
            }
        }
        public event EventHandler<SiCTimeDiffEventArgs> NewSnapShot;
        internal override void OnSnapShot(bool fireNewSnapshot)
        {
            if (fireNewSnapshot && NewSnapShot != null) NewSnapShot(this, Result);
            if (_isChanged)
            {
                OnAllPropertyChanged();
            }
        }
        internal override void Reset()
        {
            // Called from CalcSnapShot under LockObject, and from the group when it is enabled or
            // disabled.
            _sampleCount = 0;
            _sumTicks = 0;
            _maxTicks = 0;
            _minTicks = long.MaxValue;
        }

        public override string ToString()
        {
            return Name + "=" + (Result != null ? Result.ToString() : "-");
        }
    }
}
