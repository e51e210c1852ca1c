namespace Evvovik.DentalPortal.ConnectCenter.InterfacesClient
{
    /// <summary>
    /// The values of one "application started" notification.
    /// </summary>
    public interface INovaApplicationStartedEventArgs
    {
        string ProductName { get; }
        string Version { get; }
        string ApplicationBaseDirectory { get; }
        string CultureInfoName { get; }
        string JsonPayload { get; }
    }
}
