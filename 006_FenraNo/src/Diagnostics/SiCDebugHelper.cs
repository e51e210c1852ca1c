using System;
using System.Windows;

namespace FenraNo.Diagnostics
{
    /// <summary>
    /// Debug output of the controls through SiCLogger, with the source object named in front of
    /// the message, and a per-object trace level.
    /// </summary>
    public static class SiCDebugHelper
    {
        /// <summary>
        /// Trace level of one object. Where it is not set, GetTraceLevel follows the global NLog
        /// threshold.
        /// </summary>
        public static readonly DependencyProperty TraceLevelProperty = DependencyProperty.RegisterAttached(
            "TraceLevel", typeof(SiEDebugReason), typeof(SiCDebugHelper), new PropertyMetadata(SiEDebugReason.None));

        public static SiEDebugReason GetTraceLevel(DependencyObject obj)
        {
            if (obj == null || obj.ReadLocalValue(TraceLevelProperty) == DependencyProperty.UnsetValue)
                return SiCLogger.GetGlobalThresholdSiEDebugReason();
            return (SiEDebugReason)obj.GetValue(TraceLevelProperty);
        }

        public static void SetTraceLevel(DependencyObject obj, SiEDebugReason value)
        {
            obj.SetValue(TraceLevelProperty, value);
        }

        /// <summary>
        /// Names an object for a log line: its type, then its Name when it has one, else its hash
        /// code. Example: "Button 'okButton'".
        /// </summary>
        public static string IndentifyObject(object obj)
        {
            if (obj == null)
                return "<null>";
            string name = null;
            if (obj is FrameworkElement)
                name = ((FrameworkElement)obj).Name;
            else if (obj is FrameworkContentElement)
                name = ((FrameworkContentElement)obj).Name;
            if (!String.IsNullOrEmpty(name))
                return String.Format("{0} '{1}'", obj.GetType().Name, name);
            return String.Format("{0}#{1}", obj.GetType().Name, obj.GetHashCode());
        }

        public static void Debug(object source, string format, params object[] args)
        {
            Write(SiELogLevel.Debug, new SiCCallSiteInfo(), source, format, args);
        }

        public static void ErrorWithSource(object source, string format, params object[] args)
        {
            Write(SiELogLevel.Error, new SiCCallSiteInfo(), source, format, args);
        }

        public static void TraceWithSource(SiCCallSiteInfo callSite, object source, string format, params object[] args)
        {
            Write(SiELogLevel.Trace, callSite, source, format, args);
        }

        public static void DebugWithSource(SiCCallSiteInfo callSite, object source, string format, params object[] args)
        {
            Write(SiELogLevel.Debug, callSite, source, format, args);
        }

        public static void WarningWithSource(SiCCallSiteInfo callSite, object source, string format, params object[] args)
        {
            Write(SiELogLevel.Warning, callSite, source, format, args);
        }

        /// <summary>
        /// A string source is used as it is; any other source is named by IndentifyObject. Without
        /// arguments the format is written unchanged, so braces in it need no escaping.
        /// </summary>
        private static void Write(SiELogLevel level, SiCCallSiteInfo callSite, object source, string format, object[] args)
        {
            string text = (args == null || args.Length == 0) ? format : String.Format(format, args);
            string sourceName = source as string ?? IndentifyObject(source);
            SiCLogger.Log(level, String.Format("[{0}] {1}", sourceName, text),
                callSite.CallerMemberName, callSite.CallerFilePath, callSite.CallerLineNumber);
        }
    }
}
