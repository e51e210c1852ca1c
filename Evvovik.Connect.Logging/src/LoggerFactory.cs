/*
 * Creates IClassLogger objects that wrap an NLog logger named after the class's full type name.
 * Trace output for method entry and exit is built here, and every other level goes to NLog
 * directly.
 */
using System;
using System.Text;
using Evvovik.Connect.Logging.Interfaces;
using NLog;

namespace Evvovik.Connect.Logging.Frontend.Library
{
    /// <summary>Hands out the class loggers; the writing is NLog's, one logger per class.</summary>
    public static class LoggerFactory
    {
        public static IClassLogger GetClassLogger(Type type)
        {
            // Naming the logger by the full type name lets NLog rules select by namespace.
            return new ClassLogger(LogManager.GetLogger(type.FullName));
        }

        private sealed class ClassLogger : IClassLogger
        {
            public ClassLogger(ILogger log)
            {
                Log = log;
            }

            public ILogger Log { get; }

            public void EnterCall(string method, params object[] nameValuePairs)
            {
                // When trace is off, the text is never built.
                if (!Log.IsTraceEnabled)
                    return;
                var text = new StringBuilder("Enter ").Append(method).Append('(');
                // Reads the arguments in name and value pairs. A null value prints "null", and a
                // name without a value prints "?": EnterCall("Open", "path", "a.txt", "mode") logs
                // "Enter Open(path=a.txt, mode=?)".
                for (int i = 0; i < nameValuePairs.Length; i += 2)
                {
                    if (i > 0)
                        text.Append(", ");
                    text.Append(nameValuePairs[i]).Append('=');
                    text.Append(i + 1 < nameValuePairs.Length ? nameValuePairs[i + 1] ?? "null" : "?");
                }
                Log.Trace(text.Append(')').ToString());
            }

            public void LeaveCall(string method)
            {
                Log.Trace("Leave " + method);
            }

            public void Debug(string message)
            {
                Log.Debug(message);
            }
        }
    }
}
