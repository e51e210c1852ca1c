/*
 * Reports the smallest, largest and average of a set of durations measured in Stopwatch ticks and
 * converts them to TimeSpan on request; two instances are equal when all three tick values match.
 */
using System;
using System.Diagnostics;

namespace FenraNo.Diagnostics
{
	public class SiCTimeDiffEventArgs : EventArgs
	{
		public SiCTimeDiffEventArgs(long maxTicks, long minTicks, decimal avgTicks)
		{
			MaxTicks = maxTicks;
			MinTicks = minTicks;
			AvgTicks = avgTicks;
		}

		#region Properties

		public long MaxTicks { get; private set; }
		public long MinTicks { get; private set; }
		public decimal AvgTicks { get; private set; }

		public TimeSpan MaxTime { get { return ToTimeSpan(MaxTicks); } }
		public TimeSpan MinTime { get { return ToTimeSpan(MinTicks); } }
		public TimeSpan AvgTime { get { return ToTimeSpan(AvgTicks); } }

		#endregion

		/// <summary>
		/// Scales Stopwatch ticks to 100 ns TimeSpan ticks. At a frequency of 3,000,000, 3,000
		/// ticks give 0.001 s, which is 10,000 ticks or 1 ms; decimal keeps the fraction until the
		/// cast truncates.
		/// </summary>
		private static TimeSpan ToTimeSpan(decimal ticks)
		{
			decimal d = ticks / Stopwatch.Frequency * 10000000;
			return new TimeSpan((long)d);
		}

		#region System.Object Overrides

		public override bool Equals(object obj)
		{
			SiCTimeDiffEventArgs args = obj as SiCTimeDiffEventArgs;
			if(args == null)
				return false;

			if(MaxTicks != args.MaxTicks)
				return false;

			if(MinTicks != args.MinTicks)
				return false;

			if(AvgTicks != args.AvgTicks)
				return false;

			return true;
		}

		public override int GetHashCode()
		{
			return AvgTicks.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("{0}/{1}/{2}", MinTime.TotalMilliseconds, AvgTime.TotalMilliseconds, MaxTime.TotalMilliseconds);
		}

		#endregion
	}
}
