/*
 * Carries the five values of one application-started notification as settable properties; the
 * event manager fills them and passes the object to its listener.
 */
using Evvovik.DentalPortal.ConnectCenter.InterfacesClient;

namespace Evvovik.DentalPortal.ConnectCenter.NovaEventManager
{
    public class NovaApplicationStartedEventArgs : INovaApplicationStartedEventArgs
    {
        #region Properties
        public string ProductName { get; set; }
        public string Version { get; set; }
        public string ApplicationBaseDirectory { get; set; }
        public string CultureInfoName { get; set; }
        public string JsonPayload { get; set; }
        #endregion
    }
}
