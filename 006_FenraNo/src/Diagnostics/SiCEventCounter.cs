/*
 * Counts events and turns the count into a rate once per snapshot. Callers bump it with Increment
 * or ++ under the base class lock. CalcSnapShot then scales and clears the count, and OnSnapShot
 * publishes the result through NewSnapShot and a change notice.
 */
using System;

namespace FenraNo.Diagnostics
{
	public class SiCEventCounter : SiCSampleCollection
	{
		#region Member Variables

		private int _count;
		private double _snapShot;
		private double _oldSnapShot;

		#endregion

		#region Conctructor

		public SiCEventCounter() { }

		#endregion

		#region Public Functions

		public void Increment()
		{
			lock (LockObject)
				_count++;
		}

		public static SiCEventCounter operator ++(SiCEventCounter counter)
		{
			counter.Increment();
			return counter;
		}

		#endregion

		internal override void CalcSnapShot(double timeFactor)
		{
			// With 30 events and a timeFactor of 0.5 the snapshot becomes 15; clearing the count
			// starts the next interval from zero.
			_snapShot = _count * timeFactor;
			_count = 0;
		}

		public double SnapShot { get { return _snapShot; } }

		internal override void OnSnapShot(bool fireNewSnapshot)
		{
			if(fireNewSnapshot)
			{
				if(NewSnapShot != null)
				{
					NewSnapShot(this, new SiCEventArgs<double>(_snapShot));
				}
			}
			if(_oldSnapShot != _snapShot)
			{
				_oldSnapShot = _snapShot;
				OnAllPropertyChanged();
			}
		}

		#region Events

		public event EventHandler<SiCEventArgs<double>> NewSnapShot;

		#endregion

		internal override void Close()
		{
			base.Close();
			NewSnapShot = null;
		}

		internal override void Reset()
		{
			_count = 0;
			_snapShot = 0;
		}

		public override string ToString()
		{
			return Name + "=" + _snapShot;
		}
	}
}
