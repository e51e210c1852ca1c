using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Lifetime;

using TelraRo.Plugin;

using LoggerFactory = Evvovik.Connect.Logging.Frontend.Library.LoggerFactory;
using IClassLogger = Evvovik.Connect.Logging.Interfaces.IClassLogger;

namespace TelraRo
{
	/// <summary>
	/// Starts the infrastructure plug-ins: every public IInfrastructurePlugin class in the
	/// assemblies named TelraRo.Plugin.*.dll beside the launcher. Each plug-in runs in an
	/// application domain of its own, so that it may run a WPF application of its own.
	/// </summary>
	public class Startup
	{
		private const string PluginFilePattern = "TelraRo.Plugin.*.dll";

		private static readonly IClassLogger Log = LoggerFactory.GetClassLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private readonly List<IInfrastructurePlugin> _plugins = new List<IInfrastructurePlugin>();

		// Keeps the plug-ins in the other domains alive past the remoting lease until Stop.
		private readonly ClientSponsor _sponsor = new ClientSponsor();

		public void Start(string processName)
		{
			var directory = AppDomain.CurrentDomain.BaseDirectory;
			foreach (var file in Directory.GetFiles(directory, PluginFilePattern))
			{
				var pluginTypes = Assembly.LoadFrom(file).GetExportedTypes()
					.Where(t => t.IsClass && !t.IsAbstract && typeof(IInfrastructurePlugin).IsAssignableFrom(t));
				foreach (var type in pluginTypes)
				{
					Log.Debug("Starting infrastructure plug-in " + type.FullName);
					var domain = AppDomain.CreateDomain(type.FullName, null, AppDomain.CurrentDomain.SetupInformation);
					var plugin = (IInfrastructurePlugin)domain.CreateInstanceFromAndUnwrap(file, type.FullName);
					plugin.BaseAddress = "net.pipe://localhost/" + processName + "/" + type.Name;
					_sponsor.Register((MarshalByRefObject)plugin);
					plugin.Start();
					_plugins.Add(plugin);
				}
			}
		}

		public void Stop()
		{
			foreach (var plugin in _plugins)
			{
				plugin.Stop();
			}
			_plugins.Clear();
			_sponsor.Close();
		}
	}
}
