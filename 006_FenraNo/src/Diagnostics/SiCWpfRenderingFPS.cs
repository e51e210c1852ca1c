/*
 * Counts WPF render frames per thread. Init creates one instance for the calling thread, and its
 * constructor registers a counter in the enabled "WPF" group and hooks
 * CompositionTarget.Rendering.
 */
using System;
using System.Threading;
using System.Windows.Media;

namespace FenraNo.Diagnostics
{
	public class SiCWpfRenderingFPS
	{
		public static void Init(string name = null)
		{
			if(_wpfRenderingFPS == null)
			{
				_wpfRenderingFPS = new SiCWpfRenderingFPS(name);
			}
		}

		#region Member Variables

		[ThreadStatic]
		private static SiCWpfRenderingFPS _wpfRenderingFPS;
		private SiCEventCounter _onRenderingFpsCounter;
		private TimeSpan _lastRenderTime;

		#endregion

		private SiCWpfRenderingFPS(string name)
		{
			Thread thread = Thread.CurrentThread;

			// A thread without a name and with id 5 gives "T5", so the counter is "T5.Render".
			if(string.IsNullOrEmpty(name))
				name = (thread.Name ?? "T") + thread.ManagedThreadId;

			_onRenderingFpsCounter = SiCEventCounterGroup.GetCounter<SiCEventCounter>("WPF", name + ".Render", true);

			CompositionTarget.Rendering += OnRendering;

			SiCEventCounterGroup.GetGroup("WPF").Enabled = true;
		}

		private void OnRendering(object sender, EventArgs e)
		{
			RenderingEventArgs arg = (RenderingEventArgs)e;

			// Rendering can fire more than once for the same frame; repeats with an unchanged
			// RenderingTime are ignored.
			if(_lastRenderTime == arg.RenderingTime)
				return;

			_lastRenderTime = arg.RenderingTime;

			_onRenderingFpsCounter++;
		}
	}
}
