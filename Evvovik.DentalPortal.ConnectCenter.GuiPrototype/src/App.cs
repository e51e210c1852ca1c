/*
 * WPF application that hosts the notification service for its whole lifetime. OnStartup creates
 * EventManagerNova with itself as the listener, the pipe address and the service name, then starts
 * it. OnExit stops it before the base shutdown. Each notification that arrives is logged at Info
 * level.
 */
using System.Windows;
using Evvovik.Connect.Logging.Frontend.Library;
using Evvovik.Connect.Logging.Interfaces;
using Evvovik.ConnectCenter.AutoUpdate.InterfacesNova;
using Evvovik.DentalPortal.ConnectCenter.InterfacesClient;
using Evvovik.DentalPortal.ConnectCenter.NovaEventManager;

namespace Evvovik.DentalPortal.ConnectCenter.GuiPrototype
{
    /// <summary>
    /// The ConnectCenter GUI application. It runs the notification service, on which the suite's
    /// applications report their start, for as long as it runs.
    /// </summary>
    public class App : Application, INovaEventListener
    {
        #region Static Fields and Constants

        /// <summary>
        /// A net.pipe address reaches processes on the same machine only.
        /// </summary>
        private const string ServiceUri = "net.pipe://localhost/ConnectCenter";
        private const string ServiceName = "NotificationController";

        /// <summary>
        /// GetCurrentMethod().DeclaringType inside the static initializer gives App, so the logger
        /// is named after this class.
        /// </summary>
        private static readonly IClassLogger Log = LoggerFactory.GetClassLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Private Fields

        /// <summary>
        /// Assigned in OnStartup and used again in OnExit.
        /// </summary>
        private IConnectCenterNotificationController _notificationController;

        #endregion

        #region Protected Methods

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The App itself is passed in as the INovaEventListener that receives the
            // notifications.
            _notificationController = new EventManagerNova(this, ServiceUri, ServiceName);
            _notificationController.Start();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The service is stopped before the base shutdown runs.
            _notificationController.Stop();

            base.OnExit(e);
        }

        #endregion

        #region Public Methods

        public void OnNovaApplicationStarted(INovaApplicationStartedEventArgs args)
        {
            // Goes through the underlying NLog logger, because IClassLogger has no Info method.
            // Culture and payload are not logged.
            Log.Log.Info("Application started: " + args.ProductName + " " + args.Version + " in " + args.ApplicationBaseDirectory);
        }

        #endregion
    }
}
