using Evvovik.DentalPortal.ConnectCenter.InterfacesClient;

namespace Evvovik.ConnectCenter.AutoUpdate.InterfacesNova
{
    /// <summary>
    /// Receives the "application started" notifications that the notification service accepts.
    /// </summary>
    public interface INovaEventListener
    {
        void OnNovaApplicationStarted(INovaApplicationStartedEventArgs args);
    }
}
