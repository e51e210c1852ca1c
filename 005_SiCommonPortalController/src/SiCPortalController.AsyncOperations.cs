using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;

using SiCommonPortalInterface;
using SiCommonPortalInterface.PortalOrder;
using SiCommonPortalInterface.PortalReceiveOrder;

namespace SiCommonPortalController
{
    /// <summary>
    /// Centralized Portal Controller.
    /// </summary>
    public partial class SiCPortalController : SiIPortalController
    {
        /// <summary>
        /// @brief OnShowOrder
        /// </summary>
        public async Task OnShowOrderAsync(object order, SiEPortalClientType callingClientType, SiEPortalClientType clientType)
        {
            SiCPortalLogger.Instance.EnterCall("Start to PortalClient DoOpenOrder");

            SiCPortalClientData callingClientData = null;
            SiCommonPortalInterface.SiCPortalControlData clientControlData = null;
            SiCommonPortalInterface.SiCPortalControlData originalControlData = null;

            callingClientData = this.getRunningPortalClient(callingClientType);

            clientControlData = callingClientData.ControlData;
            // updating part of the GUI is forbidden
            clientControlData.m_infoConfigGui.m_bUpdateForbidden = true;

            try
            {
                // Both names refer to the same object, so changes made through
                // originalControlData, such as the modus below, also change the calling client's
                // control data.
                originalControlData = clientControlData;

                SiCommonPortalInterface.SiCPortalEnvironmentData callingEnviromentData = callingClientData.EnvironmentData;
                SiCPortalClientData portalClientData = this.getRunningPortalClient(clientType);
                // Einstein falls back to the running Portal client when no Einstein client runs,
                // so the order opens there instead of starting a new instance.
                if ((portalClientData == null) && (clientType == SiEPortalClientType.PC_CLIENT_EINSTEIN))
                {
                    portalClientData = this.getRunningPortalClient(SiEPortalClientType.PC_CLIENT_PORTAL);
                }

                if (portalClientData != null)
                {
                    // Mono-Control-Mode
                    await portalClientData.PortalClient.OpenOrderAsync(order);
                    // Mono-control mode, where the order goes straight to a running client and
                    // that client is made visible.
                    await this.requestVisibilityModeHandler.Invoke(SiEPortalVisibilityMode.PC_OPEN, clientType);
                }
                else  // normal Portal Mode
                {
                    switch (clientType)
                    {
                        case SiEPortalClientType.PC_CLIENT_INLAB:
                        case SiEPortalClientType.PC_CLIENT_EINSTEIN:
                            // The order is only kept here; DoSendReceiveOrderAsync passes it to
                            // the planning client later and then clears it.
                            this.currentClientOrder = order;
                            this.doStartClientInstance();
                            break;
                        case SiEPortalClientType.PC_CLIENT_3DPORTAL:
                            {
                                // Special case for 3DModelService.
                                // A 3DPortal instance shall be created, if required.
                                // The 3DPortal is opened, if no current data are available. Otherwise
                                // the current data are forwarded.
                                originalControlData.m_infoConfigGui.m_ePortalClientModus = SiCommonPortalInterface.SiCPortalControlData.SiEPortalClientModus.BASIC;

                                SiCPortalClientData po3DPortalClientData = this.getOrCreatePortalClient(originalControlData);

                                po3DPortalClientData.ControlData = originalControlData;
                                po3DPortalClientData.EnvironmentData = callingEnviromentData;
                                // The 3DPortal takes the calling client's control and environment
                                // data, so both clients share the same control data object.
                                po3DPortalClientData.PortalClient.Initialize(originalControlData, callingEnviromentData, Guid.Empty, this.doGetGuiControl(clientType));


                                // Assumption, that the 3DModelClient is already connected and does not required a login. Otherwise a 3DModelClient would remain already 
                                // connected, while the 3DPortal GUI is to be closed.
                                await po3DPortalClientData.PortalClient.StartAsync(order, this.userLoginData, null);
                                await this.OnRequestPortalVisibilityAsync(SiEPortalVisibilityMode.PC_OPEN, clientType);
                                break;
                            }
                        default:
                            SiCPortalLogger.Instance.Warn(String.Format("cannot show order in {0}-Mode", clientType.ToString()));
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged and not passed on, so callers never see an exception from
                // opening an order.
                SiCPortalLogger.Instance.Warn(String.Format("Exception occured sending new Order to a PortalClient instance. \nException: {0}", e));
            }
            finally
            {
                SiCPortalLogger.Instance.LeaveCall("Start to PortalClient DoOpenOrder");
            }
        } // end method OnShowOrderAsync  


        /// <summary>
        /// Event from SiCorrect to Planning
        /// </summary>
        /// <param name="receiveOrderData"></param>
        public async Task DoSendReceiveOrderAsync(SiCPortalReceiveOrder receiveOrderData)
        {
            SiCPortalLogger.Instance.EnterCall("Start to PortalClient DoSendReceiveOrder");
            // The 3D model status is only forwarded when a request is actually set; it is sent
            // before the planning client starts.
            if ((receiveOrderData != null) && (receiveOrderData.m_eOrderRequest != SiEPortal3DModelStatus.PC_NOT_SET))
            {
                // Preview3DModelStatusChangedAsync automatically handles, if no 3DModelClient is available
                await this.Preview3DModelStatusChangedAsync(receiveOrderData.m_eOrderRequest);
            }
            try
            {
                SiCPortalClientData planningClient = this.getRunningPortalClient(SiEPortalClientType.PC_CLIENT_INLAB);

                if (planningClient != null)
                {
                    // With a 3DPortal running and no user logged in, its GUI is shown first,
                    // before the planning client is started.
                    if ((this.getRunningPortalClient(SiEPortalClientType.PC_CLIENT_3DPORTAL) != null) && (this.userLoginData == null))
                    {
                        await this.OnRequestPortalVisibilityAsync(SiEPortalVisibilityMode.PC_SHOW_GUI, SiEPortalClientType.PC_CLIENT_3DPORTAL);
                    }
                    // The order is stored only when StartAsync reports success; if
                    // currentClientOrder is not an SiCPortalOrder, the as cast stores null.
                    if (await planningClient.PortalClient.StartAsync(this.currentClientOrder, this.userLoginData, receiveOrderData))
                    {
                        planningClient.Order = this.currentClientOrder as SiCPortalOrder;
                    }
                }
                else
                {
                    SiCPortalLogger.Instance.Error("No instance of inLab-PortalClient found");
                }
                // Cleared whether or not a planning client was found, so a second call never sends
                // the same order again.
                this.currentClientOrder = null; // is not used anymore
            }
            catch (Exception e)
            {
                SiCPortalLogger.Instance.Error(e);
                SiCPortalLogger.Instance.LeaveCall("Start to PortalClient DoClientCreateOrder");
                // Unlike OnShowOrderAsync, this method rethrows after logging, so the caller
                // receives the failure.
                throw;
            }
            SiCPortalLogger.Instance.LeaveCall("Start to PortalClient DoSendReceiveOrder");
        } // end method DoSendReceiveOrderAsync

        public async Task DoClientStepMenuItemFunctionAsync(SiEPortalStepMenuItemFunction itemFunction)
        {
            if (this.stepMenuClient != null)
            {
                try
                { 
                    // Step-menu failures are logged only and never reach the caller.
                    await this.stepMenuClient.PortalClient.DoStepMenuItemFunctionAsync(itemFunction);
                }
                catch (Exception e)
                {
                    SiCPortalLogger.Instance.Error(
                        String.Format("DoStepMenuItemfunction threw an exception {0}", e)
                        );
                }
            }
            else
            {
                SiCPortalLogger.Instance.Warn("DoClientStepMenuItemFunction called with no initialized StepMenuClient");
            }
        } // end method DoClientStepMenuItemFunctionAsync

        /// <summary>
        /// check if the StepMenu may close
        /// </summary>
        public async Task<bool> OnClientCheckPortalStepMenuCloseRequestedAsync(SiCommonPortalInterface.SiCPortalControlData data)
        {
            bool bRetVal = false;
            // The client is found through the GUI modus in the control data, not through a client
            // type passed in.
            SiEPortalClientType clientType = this.ConvertClientModeToType(data.m_infoConfigGui.m_ePortalClientModus);

            SiCPortalClientData clientData = this.getRunningPortalClient(clientType);
            if (clientData.PortalClient != null)
            {
                SiEPortalRequestToDestroyResponse response = await clientData.PortalClient.RequestToDestroyAsync(false, false);

                // OK_OPEN_DIALOG allows closing without asking; any other response leaves the
                // decision to askUserToClose.
                if (((response == SiEPortalRequestToDestroyResponse.SI_PORTAL_DESTROY_OK_OPEN_DIALOG) || (this.askUserToClose(response))))
                {
                    bRetVal = true;
                }
            }

            // Stays false when the client has no PortalClient or the close is refused.
            return bRetVal;
        } // end method OnClientCheckPortalStepMenuCloseRequestedAsync

        /// <summary>
        /// @brief OnRequestDestroy
        /// Checks if all PortalClients may be closed. 
        /// Be aware of following isue. If SiFiCorrect is plugged into the suCCESS client, then
        /// the 3D Model changes or the process is enabled and/or disabled. This causes that the inlab client
        /// asks to close. The check in the destroy-loop of portal-client clears the problem:
        /// A self destruction question is avoided.
        /// </summary>
        /// <returns>if all PortalClient instances may be closed</returns>
        public async Task<bool> OnRequestDestroyAsync()
        {
            SiCPortalClientData inLabClientData = null;
            int index;
            // Walked backwards because entries are removed inside the loop; removing at the
            // current index leaves the lower, still unvisited indices in place, so no entry is
            // skipped or visited twice.
            for (index = (this.portalClientList.Count - 1); index >= 0; --index)          // must be reverse, iterator does not work
            {
                SiCPortalClientData portalClientData = this.portalClientList[index];
                if (portalClientData.ClientType == SiEPortalClientType.PC_CLIENT_PREVIEW3DMODEL)
                {
                    // Workaround private-property exception. The SiCToPortal is not permitted to call the plain RequestDestroy method  
                    this.portalClientList.RemoveAt(index);
                }
                else
                {
                    // Only the first logged-in client met in the backwards walk is held back, so
                    // at most one client is deferred; any later logged-in client is asked to close
                    // within the loop like the others.
                    if ((inLabClientData == null) && (portalClientData.PortalClient.IsClientLoggedIn()))
                    {
                        inLabClientData = portalClientData;
                        continue;
                    }

                    // The first call with both flags false only asks whether the client may close;
                    // the call with both flags true is made only after that answer or the user
                    // allows it.
                    SiEPortalRequestToDestroyResponse response = await portalClientData.PortalClient.RequestToDestroyAsync(false, false);

                    if (response == SiEPortalRequestToDestroyResponse.SI_PORTAL_DESTROY_OK_OPEN_DIALOG) // this response code is only supported by portal instance
                    {
                        await portalClientData.PortalClient.RequestToDestroyAsync(true, true);
                    }
                    else
                    {
                        if (this.askUserToClose(response))
                        {
                            await portalClientData.PortalClient.RequestToDestroyAsync(true, true);
                        }
                    }
                }
            }

            // Done after the loop so the held-back logged-in client closes last, after all the
            // others.
            if (inLabClientData != null)  // the inlab instance must be the last one closing
            {
                SiEPortalRequestToDestroyResponse response = await inLabClientData.PortalClient.RequestToDestroyAsync(false, false);

                if (response == SiEPortalRequestToDestroyResponse.SI_PORTAL_DESTROY_OK_OPEN_DIALOG) // this response code is only supported by portal instance
                {
                    // The user is logged out before the client is destroyed.
                    await inLabClientData.PortalClient.DoUserLogoutAsync();
                    await inLabClientData.PortalClient.RequestToDestroyAsync(true, true);
                }
                else
                {
                    if (this.askUserToClose(response))
                    {
                        await inLabClientData.PortalClient.DoUserLogoutAsync();
                        await inLabClientData.PortalClient.RequestToDestroyAsync(true, true);
                    }
                }
           }

            // return true, if the list now is empty
            return (this.portalClientList.Count == 0);
        } // end method OnRequestDestroyAsync
    } // end class SiCPortalController
} // end namespace SiCommonPortalController
