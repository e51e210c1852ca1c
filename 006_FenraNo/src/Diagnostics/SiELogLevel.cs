namespace FenraNo.Diagnostics
{
	/// <summary>
	/// Log levels of SiCLogger; each maps to the NLog level of the same name (Warning to Warn).
	/// </summary>
	public enum SiELogLevel
	{
		Off,
		Trace,
		Debug,
		Info,
		Warning,
		Error,
		Fatal,
	}
}
