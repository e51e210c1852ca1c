using System.ServiceModel;

namespace Evvovik.DentalPortal.ConnectCenter.InterfacesClient
{
    /// <summary>
    /// Service contract of the ConnectCenter's notification service: an application reports its
    /// start through one of the NovaApplicationStarted operations. Start and Stop open and close the
    /// service's host; they are not operations of the contract.
    /// </summary>
    [ServiceContract]
    public interface IConnectCenterNotificationController
    {
        [OperationContract(Name = "NovaApplicationStarted")]
        void NovaApplicationStarted(string productName, string version, string applicationBaseDirectory);

        [OperationContract(Name = "NovaApplicationStartedWithCulture")]
        void NovaApplicationStarted(string productName, string version, string applicationBaseDirectory, string cultureInfoName);

        [OperationContract(Name = "NovaApplicationStartedWithPayload")]
        void NovaApplicationStarted(string productName, string version, string applicationBaseDirectory, string cultureInfoName, string jsonPayload);

        void Start();

        void Stop();
    }
}
