/*
 * Defines a plug-in that reports through a process environment variable, then checks that Startup
 * runs it. Startup.Start loads the plug-in found beside the launcher and starts it in a domain of
 * its own. The base address is built from the name given to Start and the plug-in's type name, and
 * Startup.Stop calls its Stop. The plug-in runs in another domain, so it derives from
 * MarshalByRefObject and writes to the environment variable instead of a field the test could
 * read.
 */
using System;
using TelraRo;
using TelraRo.Plugin;
using Xunit;

namespace TelraRo.Plugin.Tests
{
	// This assembly is named TelraRo.Plugin.Tests.dll, so Startup finds the plug-in below beside it.
	public class RecordingPlugin : MarshalByRefObject, IInfrastructurePlugin
	{
		public void Start()
		{
			Environment.SetEnvironmentVariable("RECORDING_PLUGIN", "started in " + AppDomain.CurrentDomain.FriendlyName + " at " + BaseAddress);
		}

		public void Stop()
		{
			Environment.SetEnvironmentVariable("RECORDING_PLUGIN", "stopped");
		}

		/// <summary>
		/// Nothing in this class sets IsStarted.
		/// </summary>
		public bool IsStarted { get; private set; }

		public string BaseAddress { set; get; }
	}

	public class StartupTests
	{
		[Fact]
		public void StartStartsThePluginsBesideTheLauncherInTheirOwnDomainAndStopStopsThem()
		{
			var framework = new Startup();

			// "BraviLio" becomes the middle path segment of each plug-in's base address.
			framework.Start("BraviLio");
			Assert.Equal("started in TelraRo.Plugin.Tests.RecordingPlugin at net.pipe://localhost/BraviLio/RecordingPlugin",
				Environment.GetEnvironmentVariable("RECORDING_PLUGIN"));

			framework.Stop();
			Assert.Equal("stopped", Environment.GetEnvironmentVariable("RECORDING_PLUGIN"));
		}
	}
}
