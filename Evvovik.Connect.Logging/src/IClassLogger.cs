using NLog;

namespace Evvovik.Connect.Logging.Interfaces
{
    /// <summary>The logger of one class: call tracing and debug output, and the underlying logger.</summary>
    public interface IClassLogger
    {
        /// <summary>The underlying logger, for Warn, Error and the other levels.</summary>
        ILogger Log { get; }

        /// <summary>Traces the entry into a method with its arguments, given as name, value pairs.</summary>
        void EnterCall(string method, params object[] nameValuePairs);

        /// <summary>Traces the return from a method.</summary>
        void LeaveCall(string method);

        void Debug(string message);
    }
}
