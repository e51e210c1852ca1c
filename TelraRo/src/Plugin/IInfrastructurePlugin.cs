namespace TelraRo.Plugin
{
	/// <summary>
	/// A plug-in that runs a local service beside the launcher. Startup creates it in its own
	/// application domain, gives it its BaseAddress and starts it.
	/// </summary>
	public interface IInfrastructurePlugin
	{
		void Start();

		void Stop();

		bool IsStarted { get; }

		string BaseAddress { set; get; }
	}
}
