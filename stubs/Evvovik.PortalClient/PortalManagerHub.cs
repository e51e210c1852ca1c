// Stands in for the portal client (Evvovik.PortalClient.dll, another product that talks to the
// web portal). The portal controller loads it from its ConnectPortal folder and creates one
// instance per client type. This stand-in talks to no portal: it keeps what the controller hands
// it, logs its user in on start, reports this machine's clock as the time service's time and
// agrees to every close request. Calls lists what it was asked, in order.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SiCommonPortalInterface;
using SiCommonPortalInterface.PortalReceiveOrder;

namespace Evvovik.PortalClient
{
    public class PortalManagerHub : SiIPortalInterface
    {
        private SiCPortalControlData controlData;
        private bool loggedIn;

        public event Action<SiEPortalDateTimeMessage, SiCPortalDateTimeData> SetDateTime;

        public List<string> Calls { get; } = new List<string>();

        public void Initialize(SiCPortalControlData controlData, SiCPortalEnvironmentData environmentData, Guid id, object guiContainer)
        {
            this.controlData = controlData;
            Calls.Add("Initialize " + controlData.m_infoConfigGui.m_ePortalClientModus);
        }

        public Task<bool> StartAsync(object order, SiCPortalUserLoginData userLoginData, SiCPortalReceiveOrder receiveOrderData)
        {
            Calls.Add("StartAsync " + order);
            loggedIn = true;
            if (controlData != null && controlData.m_infoConfigGui.m_ePortalClientModus == SiCPortalControlData.SiEPortalClientModus.Const_HostAvailable)
            {
                SetDateTime?.Invoke(default(SiEPortalDateTimeMessage), new SiCPortalDateTimeData { dateTimeUTC = DateTime.UtcNow });
            }
            return Task.FromResult(true);
        }

        public void SetVisibilityMode(SiEPortalVisibilityMode mode)
        {
            Calls.Add("SetVisibilityMode " + mode);
        }

        public Task SetEnvironmentDataAsync(SiCPortalEnvironmentData environmentData)
        {
            if (environmentData == null)
            {
                return Task.FromException(new ArgumentNullException("environmentData"));
            }
            Calls.Add("SetEnvironmentDataAsync");
            return Task.FromResult(0);
        }

        public void CaseStatusChanged(SiEPortalCaseStatus status)
        {
            Calls.Add("CaseStatusChanged " + status);
        }

        public Task OpenOrderAsync(object order)
        {
            Calls.Add("OpenOrderAsync " + order);
            return Task.FromResult(0);
        }

        public Task Preview3DModelStatusChangedAsync(SiEPortal3DModelStatus status)
        {
            Calls.Add("Preview3DModelStatusChangedAsync " + status);
            return Task.FromResult(0);
        }

        public Task DoStepMenuItemFunctionAsync(SiEPortalStepMenuItemFunction itemFunction)
        {
            Calls.Add("DoStepMenuItemFunctionAsync " + (int)itemFunction);
            return Task.FromResult(0);
        }

        public Task<SiEPortalRequestToDestroyResponse> RequestToDestroyAsync(bool destroy, bool force)
        {
            Calls.Add("RequestToDestroyAsync " + destroy + " " + force);
            return Task.FromResult(SiEPortalRequestToDestroyResponse.SI_PORTAL_DESTROY_OK_OPEN_DIALOG);
        }

        public bool IsClientLoggedIn()
        {
            return loggedIn;
        }

        public Task DoUserLogoutAsync()
        {
            Calls.Add("DoUserLogoutAsync");
            loggedIn = false;
            return Task.FromResult(0);
        }
    }
}
