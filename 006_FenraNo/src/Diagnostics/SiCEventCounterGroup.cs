/*
 * Keeps named groups of sample collections in a static list, and gives each group a timer that
 * periodically asks every collection in it to compute a snapshot and then publish it. Counters are
 * found or created by name under the group's lock. Static helpers do the same across groups under
 * a lock on the static list: they create a group on demand and close it when it is removed or
 * emptied. On each tick, snapshots are computed under the lock using the time factor of the
 * interval that just ended, and notifications are raised after the lock is released. Read-only
 * views expose the lists for binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Timers;
using FenraNo.Collections;

namespace FenraNo.Diagnostics
{
    public class SiCEventCounterGroup : INotifyPropertyChanged, IListSource
    {
        /// <summary>
        /// Shared through LockObject so callers can synchronize with counter list changes, interval
        /// changes and snapshot computation.
        /// </summary>
        readonly object _lockObject = new object();
        ReadOnlyObservableCollection<SiCSampleCollection> _roCounters;
        readonly ObservableCollection<SiCSampleCollection> _counters = new ObservableCollection<SiCSampleCollection>();
        TimeSpan _calcInterval = TimeSpan.FromSeconds(1);
        TimeSpan _measureInterval = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Ratio of calculation interval to measurement interval, e.g. 1000 ms / 250 ms = 4;
        /// recomputed in InitTimer and on every tick.
        /// </summary>
        double _timeFactor;
        Timer _timer;
        /// <summary>
        /// Private, so groups are only created by the static GetCounter, which adds each one to
        /// s_groups.
        /// </summary>
        private SiCEventCounterGroup(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public object LockObject { get { return _lockObject; } }

        #region IListSource Members
        /// <summary>
        /// Returning true tells data binding to treat the items of the returned list as lists
        /// themselves.
        /// </summary>
        bool IListSource.ContainsListCollection
        {
            get { return true; }
        }

        System.Collections.IList IListSource.GetList()
        {
            return (System.Collections.IList)Counters;
        }
        #endregion



        public IList<SiCSampleCollection> Counters
        {
            // The view is created once, lazily, and reflects later adds and removes on _counters.
            get { return _roCounters ?? (_roCounters = new ReadOnlyObservableCollection<SiCSampleCollection>(_counters)); }
        }
        /// <summary>
        /// Searches by name under the lock; a name held by another type throws InvalidCastException
        /// rather than creating a duplicate. When the name is absent and create is false, it
        /// returns null. A new counter is initialized with this group before it is added, so
        /// collection observers only see initialized counters.
        /// </summary>
        public T GetCounter<T>(string name, bool create = true) where T : SiCSampleCollection, new()
        {
            lock (_lockObject)
            {
                for (int i = 0; i < _counters.Count; i++)
                {
                    if (_counters[i].Name == name)
                    {
                        SiCSampleCollection counter = _counters[i];
                        if (counter is T) return (T)counter;
                        throw new InvalidCastException(string.Format("Object is not {0}, but a {1}", typeof(T).FullName, counter.GetType().FullName));

                    }
                }
                if (create)
                {
                    T result = new T();
                    result.Init(this, name);
                    _counters.Add(result);
                    return result;
                }
            }
            return default(T);
        }
        /// <summary>
        /// Removes the first counter with that name and returns false if none matches.
        /// </summary>
        public bool RemoveCounter(string name)
        {
            lock (_lockObject)
            {
                for (int i = 0; i < _counters.Count; i++)
                {
                    if (_counters[i].Name == name)
                    {
                        _counters.RemoveAt(i);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Matches via IndexOf and closes the counter before removing it.
        /// </summary>
        public bool RemoveCounter(SiCSampleCollection counter)
        {
            lock (_lockObject)
            {
                int index = _counters.IndexOf(counter);
                if (index >= 0)
                {
                    _counters[index].Close();
                    _counters.RemoveAt(index);
                    return true;

                }
            }
            return false;
        }
        /// <summary>
        /// Berechnungsinterwall. Wie weit liegen die Resultate auseinander
        /// </summary>
        public TimeSpan CalcInterval
        {
            get
            {
                return _calcInterval;
            }
            set
            {
                CheckDisposed();
                if (_calcInterval != value)
                {
                    // Rejects zero and negative intervals before storing anything, so the old
                    // value stays in effect.
                    if (value <= TimeSpan.Zero) throw new ArgumentException("Argument must be greater than 0");
                    _calcInterval = value;
                    OnPropertyChanged("CalcInterval");
                }
            }
        }
        /// <summary>
        /// Messintervall: Wie Häuftig werden die Messungen geholt
        /// </summary>
        public TimeSpan MeasureInterval
        {
            get
            {
                return _measureInterval;
            }
            set
            {
                CheckDisposed();
                if (_measureInterval != value)
                {
                    if (value <= TimeSpan.Zero) throw new ArgumentException("Argument must be greater than 0");
                    _measureInterval = value;
                    OnPropertyChanged("MeasureInterval");
                }
            }
        }
        public bool Enabled
        {
            get
            {
                // Reads false until a timer has been created.
                return _timer != null && _timer.Enabled;
            }
            set
            {
                CheckDisposed();
                // Assigning the current state returns without resetting counters or raising
                // PropertyChanged.
                if (Enabled == value) return;
                if (value)
                {
                    lock (_lockObject)
                    {
                        // InitTimer reapplies the current intervals on each enable, and resetting
                        // the counters makes the first snapshot cover only samples taken after
                        // start.
                        InitTimer();
                        for (int index = 0; index < _counters.Count; index++) _counters[index].Reset();
                        _timer.Enabled = true;
                    }
                }
                else
                    if (_timer != null)
                    {
                        lock (_lockObject)
                        {
                            _timer.Enabled = false;
                            // Discards samples gathered since the last tick so that they do not
                            // leak into a later run.
                            for (int index = 0; index < _counters.Count; index++) _counters[index].Reset();
                        }
                    }
                OnPropertyChanged("Enabled");
                // Passing false lets counters publish property changes without raising their
                // new-snapshot event.
                for (int i = 0; i < _counters.Count; i++)
                    _counters[i].OnSnapShot(false);

            }
        }

        private void InitTimer()
        {
            if (_timer == null)
            {
                _timer = new Timer();
                _timer.Elapsed += (sender, e) => MeasureTimes();
            }
            // The assignment sets the timer period and supplies the divisor, e.g. CalcInterval 1 s
            // and MeasureInterval 250 ms give 4.
            _timeFactor = _calcInterval.TotalMilliseconds / (_timer.Interval = _measureInterval.TotalMilliseconds);

        }

        /// <summary>
        /// Raised on a thread-pool thread by System.Timers.Timer; snapshot handlers run after the
        /// lock is released.
        /// </summary>
        private void MeasureTimes()
        {
            double measureInterval;
            double lastTimeFactor;
            lock (_lockObject)
            {
                measureInterval = _measureInterval.TotalMilliseconds;
                // The factor is captured before it is recomputed because the tick that just fired
                // ran at the old period; changing MeasureInterval from 250 to 500 ms applies 2
                // only from the next tick.
                lastTimeFactor = _timeFactor;
                _timeFactor = _calcInterval.TotalMilliseconds / measureInterval;
                if (_timer.Interval != measureInterval) _timer.Interval = measureInterval;
                for (int index = 0; index < _counters.Count; index++) _counters[index].CalcSnapShot(lastTimeFactor);
            }
            for (int i = 0; i < _counters.Count; i++)
                _counters[i].OnSnapShot(true);
          OnMeasure();
        }

        private void OnMeasure()
        {
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private void Close()
        {
            // Runs before _disposed is set because the Enabled setter calls CheckDisposed;
            // clearing _timer afterwards makes Enabled read false.
            Enabled = false;
            _disposed = true;
            _timer = null;
            PropertyChanged = null;
        }
        bool _disposed;
        private void CheckDisposed()
        {
            if (_disposed) throw new ObjectDisposedException(Name);
        }

        #region static Groups etc.
        /// <summary>
        /// Also serves as the lock for the static lookup, create and remove helpers.
        /// </summary>
        private static ObservableCollection<SiCEventCounterGroup> s_groups = new ObservableCollection<SiCEventCounterGroup>();

        public static IList<SiCEventCounterGroup> Groups
        {
            get
            {
                if (s_roGroups == null)
                    s_roGroups =
                        new ReadOnlyObservableCollection<SiCEventCounterGroup>(s_groups);
                return s_roGroups;
            }
        }
        public static IList<SiCSampleCollection> AllCounters
        {
            get
            {
                if (s_roAllCounters == null)
                    s_roAllCounters =
                        new SiCObservableListSourcesReadOnlyWrapper<SiCSampleCollection, SiCEventCounterGroup>(s_groups);
                return s_roAllCounters;
            }
        }
        static ReadOnlyObservableCollection<SiCEventCounterGroup> s_roGroups;
        static SiCObservableListSourcesReadOnlyWrapper<SiCSampleCollection, SiCEventCounterGroup> s_roAllCounters;

        /// <summary>
        /// Linear search that returns null when no group matches; it takes no lock itself, and the
        /// static helpers call it while holding s_groups.
        /// </summary>
        public static SiCEventCounterGroup GetGroup(string name)
        {
            for (int i = 0; i < s_groups.Count; i++)
            {
                if (s_groups[i].Name == name) return s_groups[i];
            }
            return null;
        }

        /// <summary>
        /// Creates the group on demand only when create is true; otherwise a missing group yields
        /// null.
        /// </summary>
        public static T GetCounter<T>(string groupName, string counterName, bool create = true) where T : SiCSampleCollection, new()
        {
            lock (s_groups)
            {
                var group = GetGroup(groupName);
                if (group == null)
                {
                    if (!create) return default(T);
                    s_groups.Add(group = new SiCEventCounterGroup(groupName));
                }
                return group.GetCounter<T>(counterName, create);
            }
        }

        public static bool RemoveCounter(string groupName, string counterName)
        {
            lock (s_groups)
            {
                var group = GetGroup(groupName);
                if (group == null) return false;
                var result = group.RemoveCounter(counterName);
                // An emptied group is closed and dropped even when no counter matched and result
                // is false.
                if (group.Counters.Count == 0)
                {
                    group.Close();
                    s_groups.Remove(group);

                }
                return result;
            }
        }

        public static bool RemoveGroup(string groupName)
        {
            lock (s_groups)
            {
                var group = GetGroup(groupName);
                if (group == null) return false;
                // Closing stops the group's timer and detaches PropertyChanged handlers; its
                // counters stay in its list.
                group.Close();
                return s_groups.Remove(group);
            }

        }
        #endregion
    }
}
