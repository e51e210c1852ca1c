/*
 * Points NLog at a MemoryTarget that records logger name, level, message and caller line, keeping
 * Info to Fatal. Each test calls SiCLogger and compares the recorded lines. xUnit builds a new
 * instance for each test, so the constructor sets the configuration every time. Dispose turns dev
 * logging off again and clears NLog's configuration, since both are process-wide.
 */
using System;
using System.Linq;
using FenraNo.Diagnostics;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace FenraNo.Tests
{
    public class SiCLoggerTests : IDisposable
    {
        /// <summary>
        /// The "|" separators let assertions compare whole entries such as
        /// "Fenra.Test|Warn|hello|42".
        /// </summary>
        private readonly MemoryTarget _target = new MemoryTarget("memory") { Layout = "${logger}|${level}|${message}|${callsite-linenumber}" };

        public SiCLoggerTests()
        {
            var config = new LoggingConfiguration();
            // Debug lies below this rule, so Debug calls produce no entry.
            config.AddRule(LogLevel.Info, LogLevel.Fatal, _target);
            LogManager.Configuration = config;
        }

        public void Dispose()
        {
            SiCLogger.SetGlobalInformation(false, null);
            LogManager.Configuration = null;
        }

        [Fact]
        public void LogWithLoggerName_WritesThroughNLogWithCallerLine()
        {
            // Caller member, file and line are passed explicitly, and 42 shows up as the call-site
            // line. Warning comes out as NLog's Warn.
            SiCLogger.LogWithLoggerName(SiELogLevel.Warning, "Fenra.Test", "hello", "Member", @"C:\src\File.cs", 42);
            SiCLogger.LogWithLoggerName(SiELogLevel.Debug, "Fenra.Test", "below the rule's level");
            Assert.Equal(new[] { "Fenra.Test|Warn|hello|42" }, _target.Logs);
        }

        [Fact]
        public void Log_NamesTheLoggerAfterTheCallerFile()
        {
            SiCLogger.Log(SiELogLevel.Error, "boom", "Run", @"C:\src\Foo.Bar.cs", 7);
            // The file "C:\src\Foo.Bar.cs" gives the logger "ManagedLogs.Foo": the file name is
            // cut at its first dot and prefixed.
            Assert.Equal("ManagedLogs.Foo|Error|boom|7", _target.Logs.Single());
        }

        [Fact]
        public void LongMessages_AreSplitAtTheLastNewLine()
        {
            // The 70,001-character message is too long for one entry. The first entry ends with
            // the 30,000 'a's, where the new line is.
            string head = new string('a', 30000);
            string tail = new string('b', 40000);
            SiCLogger.LogWithLoggerName(SiELogLevel.Info, "Fenra.Test", head + Environment.NewLine + tail);

            Assert.Equal(2, _target.Logs.Count);
            Assert.StartsWith("Fenra.Test|Info|" + head + "\nLog entry was split because of its length.", _target.Logs[0]);
            // The continuation starts with its note, and then the text from the new line onward,
            // so the line break itself moves into the second entry.
            Assert.StartsWith("Fenra.Test|Info|Continuation of last entry: \n" + Environment.NewLine + "bbb", _target.Logs[1]);
        }

        [Fact]
        public void LogWithObjectMembers_AppendsTheFieldDump()
        {
            SiCLogger.LogWithObjectMembers(SiELogLevel.Info, "Fenra.Test", "state", new FormatTests.Inner { X = 3 });
            // The field dump follows the message after " ; " and a "Members and Values:" heading,
            // one field per line.
            Assert.Contains("|state ; " + Environment.NewLine + "Members and Values:" + Environment.NewLine + "X = 3", _target.Logs.Single());
        }

        [Fact]
        public void DevLogging_OnlyAfterSetGlobalInformation()
        {
            // Dev logging writes nothing until SetGlobalInformation(true, ...) enables it; that
            // call also sets ProductLoggerName.
            SiCLogger.DevLogWithLoggerName(SiELogLevel.Info, "Fenra.Test", "hidden");
            Assert.Empty(_target.Logs);

            SiCLogger.SetGlobalInformation(true, "Product");
            SiCLogger.DevLogWithLoggerName(SiELogLevel.Info, "Fenra.Test", "shown");
            Assert.Equal("Product", SiCLogger.ProductLoggerName);
            Assert.StartsWith("Fenra.Test|Info|shown|", _target.Logs.Single());
        }
    }
}
