/*
 * Receives application-started notifications over a named-pipe WCF service and forwards them to a
 * listener. Start hosts this one instance at serviceUri, so every incoming call reaches the same
 * object. The shorter NovaApplicationStarted overloads chain into the five-argument one, which
 * packs the values into event args and passes them to the listener. Start must run before Stop. A
 * second class implements the same contract with empty methods.
 */
using System;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Evvovik.ConnectCenter.AutoUpdate.InterfacesNova;
using Evvovik.Connect.Logging.Frontend.Library;
using Evvovik.Connect.Logging.Interfaces;
using Evvovik.DentalPortal.ConnectCenter.InterfacesClient;

namespace Evvovik.DentalPortal.ConnectCenter.NovaEventManager
{
    /// <summary>
    /// Single mode is needed because Start hands this already-built object to ServiceHost, and WCF
    /// accepts a service instance only in single mode.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class EventManagerNova : IConnectCenterNotificationController
    {
        #region Static Fields and Constants

        private static readonly IClassLogger Log = LoggerFactory.GetClassLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Private Fields

        private ServiceHost _host;
        private readonly INovaEventListener eventListener;
        private readonly string serviceName;
        private readonly string serviceUri;

        #endregion

        #region Constructors
        public EventManagerNova(INovaEventListener eventListener, string serviceUri, string serviceName)
        {
            this.eventListener = eventListener;
            this.serviceUri = serviceUri;
            this.serviceName = serviceName;
        }
        #endregion

        #region Public Methods

        public void NovaApplicationStarted(string productName, string version, string applicationBaseDirectory)
        {
            // A missing culture name becomes an empty string before the call chains on.
            NovaApplicationStarted(productName, version, applicationBaseDirectory, "");
        }

        public void NovaApplicationStarted(string productName, string version, string applicationBaseDirectory, string cultureInfoName)
        {
            // A missing payload becomes an empty string; the log entry below does not record the
            // payload.
            NovaApplicationStarted(productName, version, applicationBaseDirectory, cultureInfoName, "");
        }

        public void NovaApplicationStarted(string productName, string version, string applicationBaseDirectory, string cultureInfoName, string jsonPayload)
        {
            Log.EnterCall("NovaApplicationStarted", "productName", productName, "version", version, "applicationBaseDirectory", applicationBaseDirectory, "cultureInfoName", cultureInfoName);

            var args = new NovaApplicationStartedEventArgs()
            {
                ProductName = productName,
                Version = version,
                ApplicationBaseDirectory = applicationBaseDirectory,
                CultureInfoName = cultureInfoName,
                JsonPayload = jsonPayload
            };
            
            // Without a listener, the notification is only logged.
            if (eventListener != null)
            {
                eventListener.OnNovaApplicationStarted(args);
            }

            Log.LeaveCall("NovaApplicationStarted");
        }

        public void Start()
        {
            _host = new ServiceHost(this, new Uri(serviceUri));
            // serviceName is a relative address, so the endpoint sits under the base URI passed to
            // the host.
            _host.AddServiceEndpoint(typeof(IConnectCenterNotificationController), new NetNamedPipeBinding(), serviceName);
            _host.Open();
        }

        public void Stop()
        {
            // _host is assigned only in Start, so Start must have run first.
            _host.Close();
        }

        #endregion
    }

    /// <summary>
    /// Every method returns at once, so nothing is hosted or forwarded.
    /// </summary>
    public class EventManagerNovaFake : IConnectCenterNotificationController
    {
        #region Public Methods

        public void NovaApplicationStarted(string productName, string version, string applicationBaseDirectory, string cultureInfoName)
        {

        }

        public void NovaApplicationStarted(string productName, string version, string applicationBaseDirectory)
        {
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void NovaApplicationStarted(string productName, string version, string applicationBaseDirectory, string cultureInfoName, string jsonPayload)
        {
            
        }

        #endregion
    }
}
