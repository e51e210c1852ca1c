/*
 * Declares what a host can do with a portal client: set it up with control and environment data,
 * start it with an order and the user's login, open orders, and pass on visibility, case status
 * and 3D-preview status. It also lets the host run step-menu functions, ask whether the user is
 * logged in, log the user out and ask the client to close. The client reports a date and time back
 * through the SetDateTime event.
 */
using System;
using System.Threading.Tasks;

using SiCommonPortalInterface.PortalReceiveOrder;

namespace SiCommonPortalInterface
{
    /// <summary>
    /// A portal client, created by the portal controller once per client type.
    /// </summary>
    public interface SiIPortalInterface
    {
        event Action<SiEPortalDateTimeMessage, SiCPortalDateTimeData> SetDateTime;

        void Initialize(SiCPortalControlData controlData, SiCPortalEnvironmentData environmentData, Guid id, object guiContainer);

        Task<bool> StartAsync(object order, SiCPortalUserLoginData userLoginData, SiCPortalReceiveOrder receiveOrderData);

        void SetVisibilityMode(SiEPortalVisibilityMode mode);

        Task SetEnvironmentDataAsync(SiCPortalEnvironmentData environmentData);

        void CaseStatusChanged(SiEPortalCaseStatus status);

        Task OpenOrderAsync(object order);

        Task Preview3DModelStatusChangedAsync(SiEPortal3DModelStatus status);

        Task DoStepMenuItemFunctionAsync(SiEPortalStepMenuItemFunction itemFunction);

        Task<SiEPortalRequestToDestroyResponse> RequestToDestroyAsync(bool destroy, bool force);

        bool IsClientLoggedIn();

        Task DoUserLogoutAsync();
    }
}
