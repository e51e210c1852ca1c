/*
 * Gives the portal controller one shared logger that forwards each call to a class logger for the
 * SiCPortalController type. EnterCall and LeaveCall go to the class logger itself, while the level
 * methods go through its Log.
 */
using System;
using Evvovik.Connect.Logging.Frontend.Library;
using Evvovik.Connect.Logging.Interfaces;

namespace SiCommonPortalController
{
    /// <summary>
    /// The portal controller's logger; hands on to the suite's class loggers.
    /// </summary>
    internal class SiCPortalLogger
    {
        /// <summary>
        /// A single shared instance, created when the class is first used.
        /// </summary>
        public static readonly SiCPortalLogger Instance = new SiCPortalLogger();

        /// <summary>
        /// The logger is named for the controller's type, so entries from every caller of this
        /// class appear under SiCPortalController.
        /// </summary>
        private readonly IClassLogger logger = LoggerFactory.GetClassLogger(typeof(SiCPortalController));

        public void EnterCall(string method)
        {
            this.logger.EnterCall(method);
        }

        public void LeaveCall(string method)
        {
            this.logger.LeaveCall(method);
        }

        public void Debug(string message)
        {
            this.logger.Debug(message);
        }

        public void Info(string message)
        {
            this.logger.Log.Info(message);
        }

        public void Warn(string message)
        {
            this.logger.Log.Warn(message);
        }

        public void Warn(string message, Exception ex)
        {
            // The exception goes first in this call, the reverse of this method's parameter order.
            this.logger.Log.Warn(ex, message);
        }

        public void Error(string message)
        {
            this.logger.Log.Error(message);
        }

        public void Error(Exception ex)
        {
            this.logger.Log.Error(ex);
        }
    }
}
