using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

using SiCommonPortalInterface;

namespace SiCommonPortalController
{
    /// <summary>
    /// Centralized Portal Controller: the host's handlers and the helpers the other parts call.
    /// </summary>
    public partial class SiCPortalController : SiIPortalController
    {
        #region host handlers
        /// <summary>
        /// The host's handler that shows or hides a client's GUI.
        /// </summary>
        public void SetRequestVisibilityModeHandler(Func<SiEPortalVisibilityMode, SiEPortalClientType, Task> handler)
        {
            this.requestVisibilityModeHandler = handler;
        }

        /// <summary>
        /// The host's handler that gives the GUI container for a client type.
        /// </summary>
        public void SetClientGuiRequestHandler(Func<SiEPortalClientType, object> handler)
        {
            this.clientGuiRequestHandler = handler;
        }

        /// <summary>
        /// The host's handler that starts a client instance (inLab, Einstein) for a kept order.
        /// </summary>
        public void SetNotificationHandler(Action handler)
        {
            this.notificationHandler = handler;
        }

        /// <summary>
        /// The host's handler for the clients' time-service reports.
        /// </summary>
        public void SetDateTimeMessageHandler(Action<SiEPortalDateTimeMessage, SiCPortalDateTimeData> handler)
        {
            this.dateTimeMessageHandler = handler;
        }
        #endregion host handlers

        #region Private Methods
        private SiEPortalClientType ConvertClientModeToType(SiCPortalControlData.SiEPortalClientModus modus)
        {
            switch (modus)
            {
                case SiCPortalControlData.SiEPortalClientModus.Const_HostAvailable:
                    return SiEPortalClientType.DateTime;
                case SiCPortalControlData.SiEPortalClientModus.Const_ClientHostsClient:
                    return SiEPortalClientType.PortalManager;
                case SiCPortalControlData.SiEPortalClientModus.ForcePortalClient:
                    return SiEPortalClientType.PC_CLIENT_PORTAL;
                case SiCPortalControlData.SiEPortalClientModus.BASIC:
                    return SiEPortalClientType.PC_CLIENT_3DPORTAL;
                case SiCPortalControlData.SiEPortalClientModus.Const_CerecAC:
                    return SiEPortalClientType.CerecAC;
                case SiCPortalControlData.SiEPortalClientModus.Const_InLab:
                    return SiEPortalClientType.Inlab;
                case SiCPortalControlData.SiEPortalClientModus.Const_Einstein:
                    return SiEPortalClientType.PC_CLIENT_EINSTEIN;
                case SiCPortalControlData.SiEPortalClientModus.Const_Preview3DModel:
                    return SiEPortalClientType.PC_CLIENT_PREVIEW3DMODEL;
                default:
                    throw new ArgumentOutOfRangeException("modus");
            }
        }

        /// <summary>
        /// Hands the client's time-service reports on to the host.
        /// </summary>
        private void AddEventHandlers(SiIPortalInterface portalClient)
        {
            portalClient.SetDateTime += (message, data) =>
            {
                var handler = this.dateTimeMessageHandler;
                if (handler != null)
                {
                    handler(message, data);
                }
            };
        }

        private void OnLogError(string message, Exception ex, string source, string details, int errorCode)
        {
            SiCPortalLogger.Instance.Error(string.Format("{0} ({1}, {2}, code {3})", message, source, details, errorCode));
            if (ex != null)
            {
                SiCPortalLogger.Instance.Error(ex);
            }
        }

        /// <summary>
        /// The own step menu's item functions go to the step-menu client.
        /// </summary>
        private Task onOwnStepMenuItemFunctionAsync(SiEPortalStepMenuItemFunction itemFunction)
        {
            return this.DoClientStepMenuItemFunctionAsync(itemFunction);
        }

        /// <summary>
        /// Copies the update's assembly over the installed one.
        /// </summary>
        private void InstallClientUpdate(string updateAssembly, string installedAssembly)
        {
            SiCPortalLogger.Instance.Info(string.Format("Install PortalClient update {0}", updateAssembly));
            File.Copy(updateAssembly, installedAssembly, true);
        }

        /// <summary>
        /// Asks the host to start a client instance; the kept order goes to it later.
        /// </summary>
        private void doStartClientInstance()
        {
            var handler = this.notificationHandler;
            if (handler != null)
            {
                handler();
            }
            else
            {
                SiCPortalLogger.Instance.Warn("No host handler to start a PortalClient instance");
            }
        }

        private object doGetGuiControl(SiEPortalClientType clientType)
        {
            var handler = this.clientGuiRequestHandler;
            return handler != null ? handler(clientType) : null;
        }

        private async Task OnRequestPortalVisibilityAsync(SiEPortalVisibilityMode mode, SiEPortalClientType clientType)
        {
            var handler = this.requestVisibilityModeHandler;
            if (handler != null)
            {
                await handler(mode, clientType);
            }
        }

        /// <summary>
        /// Passes the 3D model status to the 3D model preview client, if one runs.
        /// </summary>
        private async Task Preview3DModelStatusChangedAsync(SiEPortal3DModelStatus status)
        {
            SiCPortalClientData previewClient = this.getRunningPortalClient(SiEPortalClientType.PC_CLIENT_PREVIEW3DMODEL);
            if (previewClient == null)
            {
                SiCPortalLogger.Instance.Debug("No 3DModelClient running for status " + status.ToString());
                return;
            }
            await previewClient.PortalClient.Preview3DModelStatusChangedAsync(status);
        }

        /// <summary>
        /// Asks the user whether a client may close although it did not agree.
        /// </summary>
        private bool askUserToClose(SiEPortalRequestToDestroyResponse response)
        {
            return MessageBox.Show(string.Format("The portal client answered {0}. Close it anyway?", response),
                                   "Portal", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
        #endregion Private Methods
    }
}
