/*
 * Runs a WPF App on its own STA thread from Start and shuts it down through that thread's
 * dispatcher in Stop, which relies on the thread Start created.
 */
using System;
using System.Diagnostics;
using System.Windows.Threading;
using System.Threading;

using TelraRo.Plugin;

using LoggerFactory = Evvovik.Connect.Logging.Frontend.Library.LoggerFactory;
using IClassLogger = Evvovik.Connect.Logging.Interfaces.IClassLogger;

using Application = System.Windows.Application;
using System.Windows;
using System.Security.Cryptography.X509Certificates;
using Evvovik.DentalPortal.ConnectCenter.GuiPrototype;

namespace TelraRo.Plugin.ConnectCenterAutoUpdate
{
	public class AutoUpdatePlugin : MarshalByRefObject, IInfrastructurePlugin
	{
		private static readonly IClassLogger Log = LoggerFactory.GetClassLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		#region IInfrastructurePlugin implementation
		public void Start()
		{
			Log.Debug("AutoUpdatePlugin starting");
			_thread = new Thread(
				new ThreadStart(() =>
				{
					_guiApp = new App();
					// Run blocks until Shutdown, keeping this thread alive as the GUI thread.
					_guiApp.Run();
				}));
			// WPF needs an STA thread, and the apartment state must be set before Start.
			_thread.SetApartmentState(ApartmentState.STA);
			_thread.Start();
		}

		App _guiApp = null;
		Thread _thread = null;

		public void Stop()
		{
			Log.Debug("AutoUpdatePlugin stopping");

			// Null if the thread has no dispatcher yet, in which case Stop does nothing.
			var dispatcher = Dispatcher.FromThread(_thread);
			if (dispatcher != null)
			{
				// Shutdown must run on the App's own thread, and Invoke waits until it has.
				dispatcher.Invoke(new Action(() =>
				{
					_guiApp.Shutdown();
				}));
			}
		}

		public bool IsStarted { get; private set; }
		#endregion

		#region public properties
		public string BaseAddress { set; get; }
		#endregion
	}
}
