/*
 * Captures the calling member's name, source file path and line number, which the compiler
 * supplies as default arguments at construction; the values are read-only afterwards.
 */
using System.Runtime.CompilerServices;

namespace FenraNo.Diagnostics
{
    /// <summary>
    /// Utility to help with call-site specific informations.
    /// </summary>
    public class SiCCallSiteInfo
    {
        private string _callerMemberName;
        public string CallerMemberName
        {
            get { return _callerMemberName; }
        }

        private string _callerFilePath;
        public string CallerFilePath
        {
            get { return _callerFilePath; }
        }

        private int _callerLineNumber;
        public int CallerLineNumber
        {
            get { return _callerLineNumber; }
        }

        /// <summary>
        /// An argument passed explicitly replaces the compiler-supplied value.
        /// </summary>
        public SiCCallSiteInfo([CallerMemberName] string callerMember = null, 
                               [CallerFilePath] string callerFile = null, 
                               [CallerLineNumber] int callerLine = 0)
        {
            _callerMemberName = callerMember;
            _callerFilePath = callerFile;
            _callerLineNumber = callerLine;
        }
    }
}
