namespace FenraNo.Diagnostics
{
	/// <summary>
	/// Ordered from the most to the least verbose: a trace level lets through every reason at or
	/// above it. None comes last, so a level of None lets nothing through.
	/// </summary>
	public enum SiEDebugReason
	{
		Trace,
		Debug,
		Info,
		Warning,
		Error,
		Fatal,
		None,
	}
}
