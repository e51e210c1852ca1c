using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

namespace FenraNo.Diagnostics
{
    /// <summary>
    /// Logger based on NLog.
    /// </summary>
    public static class SiCLogger
    {
        /// <summary>
        /// Messages of this length or more are split into several log entries by LogInternal; each
        /// part is cut at or before this many characters.
        /// </summary>
        private const int _maxMsgLength = 60_000;
        /// <summary>
        /// Used both to join a message to its member dump and as a fallback split point when a long
        /// entry has no newline in range.
        /// </summary>
        private const string _separator = ";";

        private static bool _isDevelopmentLoggingEnabled;
        private static string _productLoggerName;

        public static string Separator { get { return _separator; } }

        public static bool IsDevelopmentLoggingEnabled { get => _isDevelopmentLoggingEnabled; private set => _isDevelopmentLoggingEnabled = value; }

        public static string ProductLoggerName { get => _productLoggerName; private set => _productLoggerName = value; }

        /// <summary>
        /// Constructor
        /// </summary>
        static SiCLogger()
        {
            // Touching the class logger here makes NLog load its configuration once; a broken
            // config throws, and the exception is swallowed so that the logging helpers never
            // break type initialization.
            try
            {
                // This will fail if the settings in the nlog.config is incorrect or can't be read... but no need to log.
                NLog.LogManager.GetCurrentClassLogger();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Maps to the matching NLog level; any value not listed, including Off, falls back to
        /// Debug, so it is still logged when Debug is enabled.
        /// </summary>
        private static NLog.LogLevel SiELogLevelToNLogLogLevel(SiELogLevel level)
        {
            NLog.LogLevel nLogLevel;

            switch (level)
            {
                case SiELogLevel.Trace:
                    nLogLevel = NLog.LogLevel.Trace;
                    break;
                case SiELogLevel.Debug:
                    nLogLevel = NLog.LogLevel.Debug;
                    break;
                case SiELogLevel.Info:
                    nLogLevel = NLog.LogLevel.Info;
                    break;
                case SiELogLevel.Warning:
                    nLogLevel = NLog.LogLevel.Warn;
                    break;
                case SiELogLevel.Error:
                    nLogLevel = NLog.LogLevel.Error;
                    break;
                case SiELogLevel.Fatal:
                    nLogLevel = NLog.LogLevel.Fatal;
                    break;
                default:
                    nLogLevel = NLog.LogLevel.Debug;
                    break;
            }

            return nLogLevel;
        }

        /// <summary>
        /// NLog levels without a counterpart here, such as Off, map to SiELogLevel.Off.
        /// </summary>
        private static SiELogLevel NLogLogLevelToSiELogLevel(NLog.LogLevel LogLevelIn)
        {
            SiELogLevel outLevel = SiELogLevel.Off;

            if (LogLevelIn == NLog.LogLevel.Trace)
            {
                outLevel = SiELogLevel.Trace;
            }
            else if (LogLevelIn == NLog.LogLevel.Debug)
            {
                outLevel = SiELogLevel.Debug;
            }
            else if (LogLevelIn == NLog.LogLevel.Info)
            {
                outLevel = SiELogLevel.Info;
            }
            else if (LogLevelIn == NLog.LogLevel.Warn)
            {
                outLevel = SiELogLevel.Warning;
            }
            else if (LogLevelIn == NLog.LogLevel.Error)
            {
                outLevel = SiELogLevel.Error;
            }
            else if (LogLevelIn == NLog.LogLevel.Fatal)
            {
                outLevel = SiELogLevel.Fatal;
            }
            return outLevel;
        }

        /// <summary>
        /// Same mapping as NLogLogLevelToSiELogLevel, but to SiEDebugReason; unmatched levels give
        /// None.
        /// </summary>
        private static SiEDebugReason NLogLogLevelToSiEDebugReason(NLog.LogLevel LogLevelIn)
        {
            SiEDebugReason outReason = SiEDebugReason.None;

            if (LogLevelIn == NLog.LogLevel.Trace)
            {
                outReason = SiEDebugReason.Trace;
            }
            else if (LogLevelIn == NLog.LogLevel.Debug)
            {
                outReason = SiEDebugReason.Debug;
            }
            else if (LogLevelIn == NLog.LogLevel.Info)
            {
                outReason = SiEDebugReason.Info;
            }
            else if (LogLevelIn == NLog.LogLevel.Warn)
            {
                outReason = SiEDebugReason.Warning;
            }
            else if (LogLevelIn == NLog.LogLevel.Error)
            {
                outReason = SiEDebugReason.Error;
            }
            else if (LogLevelIn == NLog.LogLevel.Fatal)
            {
                outReason = SiEDebugReason.Fatal;
            }

            return outReason;
        }

        /// <summary>
        /// This method handles the actual log information...
        /// </summary>
        /// <param name="LogLevel">The log level to be used</param>
        /// <param name="LoggerName">The Name of the Logger that is used</param>
        /// <param name="LogMessage">The message itself</param>
        /// <param name="CallerMember">The method that called the log message (DON'T PROVIDE!)</param>
        /// <param name="CallerFile">The file where the method was invoked (DON'T PROVIDE!)</param>
        /// <param name="CallerLine">The line where the method was invoked (DON'T PROVIDE!)</param>
        private static void LogInternal(SiELogLevel LogLevel, string LoggerName, string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            string logMessage = string.Empty;
            StringBuilder logBuilder = new StringBuilder();

            // The call site carries the caller's file, line and member so layouts show the
            // original caller instead of this helper.
            NLog.LogEventInfo NewLogEventInfo(string message)
            {
                NLog.LogEventInfo logEventInfo = new NLog.LogEventInfo(SiELogLevelToNLogLogLevel(LogLevel), LoggerName, message);
                logEventInfo.SetCallerInfo(null, CallerMember, CallerFile, CallerLine);
                return logEventInfo;
            }

            // logBuilder is always empty here, so logMessage equals LogMessage; a null LogMessage
            // becomes an empty string.
            logMessage = string.Format("{0}{1}", LogMessage, logBuilder.ToString());

            if (logMessage.Length < _maxMsgLength)
            {
                NLog.LogManager.GetLogger(LoggerName).Log(NewLogEventInfo(logMessage));
            }
            else
            {
                // Split loop: each pass logs the head of the message up to a cut index and carries
                // on with the remainder until it fits within _maxMsgLength.
                int lastNewLineCharacterIndex = 0;

                // If the log message contains no newlines, we can split it at the maximum allowed length
                var cutLogMessage = logMessage;

                while (cutLogMessage.Length > _maxMsgLength)
                {
                    // Prefers the last newline within the first _maxMsgLength characters so parts
                    // break between lines.
                    lastNewLineCharacterIndex = cutLogMessage.Substring(0, _maxMsgLength).LastIndexOf(Environment.NewLine);
                    if (lastNewLineCharacterIndex == -1)
                    {
                        // With no newline in range, the last separator is tried next.
                        lastNewLineCharacterIndex = cutLogMessage.Substring(0, _maxMsgLength).LastIndexOf(_separator);


                        // No separators in range -> just take the maximum length place to split
                        if (lastNewLineCharacterIndex == -1)
                            lastNewLineCharacterIndex = _maxMsgLength;
                    }

                    //There is a chance that we don't find any new character before the maximum length is reached -> let's not too large
                    if (lastNewLineCharacterIndex < 50)
                    {
                        lastNewLineCharacterIndex = _maxMsgLength;
                    }

                    // The head ends without the cut character; that character starts the
                    // remainder.
                    NLog.LogManager.GetLogger(LoggerName).Log(NewLogEventInfo(string.Format("{0}" + "\n" + "Log entry was split because of its length. See next entry for remainder.", cutLogMessage.Substring(0, lastNewLineCharacterIndex))));
                    // The prefix adds about 30 characters to the remainder, so a remainder just
                    // under the limit can still need one more pass.
                    cutLogMessage = string.Format("Continuation of last entry: \n" + "{0}", cutLogMessage.Substring(lastNewLineCharacterIndex));
                }

                // Logs the final remainder; it is at most _maxMsgLength characters.
                NLog.LogManager.GetLogger(LoggerName).Log(NewLogEventInfo(cutLogMessage));
            }
        }


        /// <summary>
        /// Call once at startup; the Dev* methods log only after isDevelopmentVersion has been set
        /// to true here, and ProductLoggerName stays null until then.
        /// </summary>
        public static void SetGlobalInformation(bool isDevelopmentVersion, string ProductName)
        {
            IsDevelopmentLoggingEnabled = isDevelopmentVersion;
            ProductLoggerName = ProductName;
        }

        /// <summary>
        /// Adds a LogMessage to any defined Logger name.
        /// </summary>
        /// <param name="logLevel">The log level to be used</param>
        /// <param name="LoggerName">The Name of the Logger that is used</param>
        /// <param name="LogMessage">The message itself</param>
        /// <param name="CallerMember">The method that called the log message (DON'T PROVIDE!)</param>
        /// <param name="CallerFile">The file where the method was invoked (DON'T PROVIDE!)</param>
        /// <param name="CallerLine">The line where the method was invoked (DON'T PROVIDE!)</param>
        public static void LogWithLoggerName(SiELogLevel logLevel, string LoggerName, string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            // The logger-level check runs first so that disabled levels cost no message building.
            if (IsLoggingEnabled() && IsLoggingEnabledSpecific(LoggerName, logLevel))
                LogInternal(logLevel, LoggerName, LogMessage, CallerMember, CallerFile, CallerLine);

        }


        /// <summary>
        /// Wraps the LogMember function in the LogException methods and uses the Member MemberMessage as a prefix
        /// </summary>
        /// <param name="logLevel">The log level to be used</param>
        /// <param name="LoggerName">The Name of the Logger that is used</param>
        /// <param name="LogMessage">MemberMessage as a prefix</param>
        /// <param name="ObjectToAnalyze">The object you want to log the values</param>
        /// <param name="CallerMember">The method that called the log message (DON'T PROVIDE!)</param>
        /// <param name="CallerFile">The file where the method was invoked (DON'T PROVIDE!)</param>
        /// <param name="CallerLine">The line where the method was invoked (DON'T PROVIDE!)</param>
        public static void LogWithObjectMembers(SiELogLevel logLevel, string LoggerName, string LogMessage, object ObjectToAnalyze, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {

            if (IsLoggingEnabled() && IsLoggingEnabledSpecific(LoggerName, logLevel))
            {
                string appenedMessage = string.Empty;

                if (ObjectToAnalyze != null)
                {
                    // Format gives "LogMessage ; " then a newline, "Members and Values:", a
                    // newline and the member dump; the dump is built when string.Format calls
                    // ToString.
                    appenedMessage = string.Format("{1} {0} {3}{2}{3}{4}", Separator, LogMessage, "Members and Values:", Environment.NewLine, new SiCMessageMemberFormat(ObjectToAnalyze));
                }
                else
                {
                    appenedMessage = LogMessage;
                }
                LogInternal(logLevel, LoggerName, appenedMessage, CallerMember, CallerFile, CallerLine);
            }

        }

        /// <summary>
        /// Wraps the LogMember function in the LogException methods and uses the Member MemberMessage as a prefix. Uses the default logger determined by the CallerFile.
        /// </summary>
        /// <param name="logLevel">The log level to be used</param>
        /// <param name="LogMessage">MemberMessage as a prefix</param>
        /// <param name="ObjectToAnalyze">The object you want to log the values</param>
        /// <param name="CallerMember">The method that called the log message (DON'T PROVIDE!)</param>
        /// <param name="CallerFile">The file where the method was invoked (DON'T PROVIDE!)</param>
        /// <param name="CallerLine">The line where the method was invoked (DON'T PROVIDE!)</param>
        public static void LogWithObjectMembers(SiELogLevel logLevel, string LogMessage, object ObjectToAnalyze, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            // Only the global switch is checked here; Log then resolves the logger from the caller
            // file and checks its level.
            if (IsLoggingEnabled())
            {
                string appenedMessage = string.Empty;

                if (ObjectToAnalyze != null)
                {
                    appenedMessage = string.Format("{1} {0} {3}{2}{3}{4}", Separator, LogMessage, "Members and Values:", Environment.NewLine, new SiCMessageMemberFormat(ObjectToAnalyze));
                }
                else
                {
                    appenedMessage = LogMessage;
                }

                Log(logLevel, appenedMessage, CallerMember, CallerFile, CallerLine);
            }
        }



        /// <summary>
        /// Adds Log Message to any defined Logger that is determined by the caller. Please use the acutal Log Functions instead
        /// </summary>
        /// <param name="logLevel">The log level to be used</param>
        /// <param name="LogMessage">The message itself</param>
        /// <param name="CallerMember">The method that called the log message (DON'T PROVIDE!)</param>
        /// <param name="CallerFile">The file where the method was invoked (DON'T PROVIDE!)</param>
        /// <param name="CallerLine">The line where the method was invoked (DON'T PROVIDE!)</param>
        public static void Log(SiELogLevel logLevel, string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            // Fallback logger name used when no caller file path is available.
            string LoggerName = "SiCLogger";

            if (IsLoggingEnabled())
            {
                if (!string.IsNullOrEmpty(CallerFile))
                {
                    // Only backslash is treated as a path separator, so the caller path is
                    // expected in Windows form.
                    string[] SplitCallerFile = CallerFile.Split('\\');

                    if (SplitCallerFile.Length > 0)
                    {
                        // Logger name is "ManagedLogs." plus the file name up to its first dot.
                        // Example: C:\src\Foo.Bar.cs gives "ManagedLogs.Foo".
                        LoggerName = string.Format("{0}.{1}", "ManagedLogs", SplitCallerFile[SplitCallerFile.Length - 1].Split('.')[0]);
                    }

                }

                if (IsLoggingEnabledSpecific(LoggerName, logLevel))
                    LogInternal(logLevel, LoggerName, LogMessage, CallerMember, CallerFile, CallerLine);
            }

        }

        #region Development

        /// <summary>
        /// Adds a Development Log Message to a specific logger, according to the logLevel.
        /// </summary>
        /// <param name="logLevel">The level of the LogMessage</param>
        /// <param name="LoggerName">The name of the logger</param>
        /// <param name="LogMessage">The message that should be logged</param>
        /// <param name="CallerMember">The method that called the log message (DON'T PROVIDE!)</param>
        /// <param name="CallerFile">The file where the method was invoked (DON'T PROVIDE!)</param>
        /// <param name="CallerLine">The line where the method was invoked (DON'T PROVIDE!)</param>
        public static void DevLogWithLoggerName(SiELogLevel logLevel, string LoggerName, string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            // Development output passes through the normal logger-level checks as well as this
            // flag.
            if (IsDevelopmentLoggingEnabled)
                LogWithLoggerName(logLevel, LoggerName, LogMessage, CallerMember, CallerFile, CallerLine);

        }

        /// <summary>
        /// Wraps the LogObjectMember function in the LogException methods and uses the Member MemberMessage as a prefix
        /// </summary>
        /// <param name="logLevel">The log level to be used</param>        
        /// <param name="LoggerName">The Name of the Logger that is used</param>
        /// <param name="LogMessage">MemberMessage as a prefix</param>
        /// <param name="ObjectToAnalyze">The object you want to log the values</param>
        /// <param name="CallerMember">The method that called the log message (DON'T PROVIDE!)</param>
        /// <param name="CallerFile">The file where the method was invoked (DON'T PROVIDE!)</param>
        /// <param name="CallerLine">The line where the method was invoked (DON'T PROVIDE!)</param>
        public static void DevLogWithObjectMembers(SiELogLevel logLevel, string LoggerName, string LogMessage, object ObjectToAnalyze, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            if (IsDevelopmentLoggingEnabled)
                LogWithObjectMembers(logLevel, LoggerName, LogMessage, ObjectToAnalyze, CallerMember, CallerFile, CallerLine);
        }

        /// <summary>
        /// Adds Log Message to any defined Logger that is determined by the caller. Please use the acutal Log Functions instead
        /// </summary>
        /// <param name="logLevel">The log level to be used</param>
        /// <param name="LogMessage">The message itself</param>
        /// <param name="CallerMember">The method that called the log message (DON'T PROVIDE!)</param>
        /// <param name="CallerFile">The file where the method was invoked (DON'T PROVIDE!)</param>
        /// <param name="CallerLine">The line where the method was invoked (DON'T PROVIDE!)</param>
        public static void DevLog(SiELogLevel logLevel, string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            if (IsDevelopmentLoggingEnabled)
                Log(logLevel, LogMessage, CallerMember, CallerFile, CallerLine);
        }

        #endregion

        public static void Trace(string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            if (IsLoggingEnabled())
                Log(SiELogLevel.Trace, LogMessage, CallerMember, CallerFile, CallerLine);
        }

        public static void Debug(string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            if (IsLoggingEnabled())
                Log(SiELogLevel.Debug, LogMessage, CallerMember, CallerFile, CallerLine);
        }

        public static void Info(string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            if (IsLoggingEnabled())
                Log(SiELogLevel.Info, LogMessage, CallerMember, CallerFile, CallerLine);
        }


        public static void Warning(string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            if (IsLoggingEnabled())
                Log(SiELogLevel.Warning, LogMessage, CallerMember, CallerFile, CallerLine);
        }


        public static void Error(string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            if (IsLoggingEnabled())
                Log(SiELogLevel.Error, LogMessage, CallerMember, CallerFile, CallerLine);
        }


        public static void Fatal(string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            if (IsLoggingEnabled())
                Log(SiELogLevel.Fatal, LogMessage, CallerMember, CallerFile, CallerLine);
        }

        #region Development Log

        public static void DevTrace(string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            if (IsDevelopmentLoggingEnabled && IsLoggingEnabled())
                Log(SiELogLevel.Trace, LogMessage, CallerMember, CallerFile, CallerLine);
        }
        public static void DevDebug(string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            if (IsDevelopmentLoggingEnabled && IsLoggingEnabled())
                Log(SiELogLevel.Debug, LogMessage, CallerMember, CallerFile, CallerLine);

        }

        public static void DevInfo(string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            if (IsDevelopmentLoggingEnabled && IsLoggingEnabled())
                Log(SiELogLevel.Info, LogMessage, CallerMember, CallerFile, CallerLine);
        }


        public static void DevWarning(string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            if (IsDevelopmentLoggingEnabled && IsLoggingEnabled())
                Log(SiELogLevel.Warning, LogMessage, CallerMember, CallerFile, CallerLine);

        }

        public static void DevError(string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            if (IsDevelopmentLoggingEnabled && IsLoggingEnabled())
                Log(SiELogLevel.Error, LogMessage, CallerMember, CallerFile, CallerLine);
        }


        public static void DevFatal(string LogMessage, [CallerMemberName] string CallerMember = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLine = -1)
        {
            if (IsDevelopmentLoggingEnabled && IsLoggingEnabled())
                Log(SiELogLevel.Fatal, LogMessage, CallerMember, CallerFile, CallerLine);
        }

        #endregion

        /// <summary>
        /// Reflects NLog's global enable/suspend state, not any single logger's level.
        /// </summary>
        public static bool IsLoggingEnabled()
        {
            return NLog.LogManager.IsLoggingEnabled();
        }

        /// <summary>
        /// Reports NLog's global threshold; levels below it are dropped by every logger.
        /// </summary>
        public static SiELogLevel GetGlobalThresholdSiELogLevel() => NLogLogLevelToSiELogLevel(NLog.LogManager.GlobalThreshold);

        public static SiEDebugReason GetGlobalThresholdSiEDebugReason() => NLogLogLevelToSiEDebugReason(NLog.LogManager.GlobalThreshold);

        /// <summary>
        /// Creates or fetches the named logger; the answer depends on the rules in the NLog
        /// configuration.
        /// </summary>
        public static bool IsLoggingEnabledSpecific(string LoggerName, SiELogLevel logLevel)
        {
            return NLog.LogManager.GetLogger(LoggerName).IsEnabled(SiELogLevelToNLogLogLevel(logLevel));
        }

    }
}
