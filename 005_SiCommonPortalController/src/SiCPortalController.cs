/*
 * Manages the portal client assembly for a host application. It loads the assembly from a folder
 * next to the executing assembly, creates client instances through SiCPortalAssemblyManager, and
 * keeps client records in portalClientList, looked up by client type. Host calls such as
 * visibility, environment data, case status and 3D-model requests are routed to those records. At
 * construction it applies any pending update folder, picks the registry base path and, unless a
 * debugger is attached, starts a date/time client in the background. Initialize reuses or creates
 * a client and retries once without updates after deleting the downloaded assembly if the first
 * attempt fails. The registry base path is a static setting that several steps overwrite, so the
 * last step to run decides which settings path is read.
 */
using SiCommonPortalInterface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
namespace SiCommonPortalController
{
    public partial class SiCPortalController : SiIPortalController
    {
        /// <summary>
        /// Client records managed by this controller. Lookups take the first record whose
        /// ClientType matches, and getOrCreatePortalClient adds a new record only when none of that
        /// type is found, so later records of the same type are never returned by the lookups.
        /// </summary>
        private readonly List<SiCPortalClientData> portalClientList = new List<SiCPortalClientData>();
        private readonly List<Uri> addedResources = new List<Uri>();
        /// <summary>
        /// File name whose presence inside an update folder makes checkForClientUpdate leave that
        /// folder in place instead of installing from it.
        /// </summary>
        private const string updateLogFileName = "user.log";
        /// <summary>
        /// File name of the client assembly. It is used both in the base folder and inside each
        /// update folder.
        /// </summary>
        private const string portalClientAssemblyName = "Evvovik.PortalClient.dll";
        /// <summary>
        /// Subfolder next to the executing assembly that holds the client assembly and the update
        /// folders.
        /// </summary>
        private const string portalClientAssemblyFolder = "ConnectPortal";
        /// <summary>
        /// Subfolders of the base folder whose names start with this prefix are treated as update
        /// folders by checkForClientUpdate.
        /// </summary>
        private const string updatePrefix = "Rev";
        private const string registryConnectPath = "ConnectPortal";
        /// <summary>
        /// Record of the most recently created Connect, CerecAC or Inlab client, set in
        /// getOrCreatePortalClient.
        /// </summary>
        private SiCPortalClientData stepMenuClient;
        private SiCPortalUserLoginData userLoginData;
        /// <summary>
        /// Once set to true, this flag is never reset by the code here. After the first successful
        /// client initialization, every later initialization runs with updates forbidden.
        /// </summary>
        private bool isUpdateForbiddenByHost;
        private object currentClientOrder;
        private SiEPortalOrderStatus orderStatus;
        /// <summary>
        /// Last status passed to CaseStatusChanged; it starts as ENone.
        /// </summary>
        private SiEPortalCaseStatus caseStatus = SiEPortalCaseStatus.ENone;

        /// <summary>
        /// Invoked by OnLoad3DModel and OnRequest3DModelVisibility to hide or show the Inlab
        /// client. The returned Task is not awaited there.
        /// </summary>
        private Func<SiEPortalVisibilityMode, SiEPortalClientType, Task> requestVisibilityModeHandler;
        private Action notificationHandler;
        private Action<SiEPortalControlMessage, string> controlMessageHandler;
        private Action<SiEPortalOrderMessage, string> orderMessageHandler;
        private Action<SiEPortalReceiveOrderMessage, string> receiveOrderMessageHandler;
        private Action<SiEPortalConfigurationMessage, string> configurationMessageHandler;
        private Action<SiEPortalChatMessage> chatMessageHandler;
        private Action<SiEPortalCaseInfoMessage, string> caseInfoMessageHandler;
        private Action<SiEPortalDateTimeMessage, SiCPortalDateTimeData> dateTimeMessageHandler;
        private Action<SiSPortalMessageBoxData, Delegate> messageBoxHandler;
        private Func<SiEPortalConfigScope, string, int, int> getConfigIntHandler;
        private Action<SiEPortalConfigScope, string, int> setConfigIntHandler;
        private Func<SiEPortalConfigScope, string, string, string> getConfigStringHandler;
        private Action<SiEPortalConfigScope, string, string> setConfigStringHandler;
        private Func<SiEPortalConfigScope, string, bool, bool> getConfigBoolHandler;
        private Action<SiEPortalConfigScope, string, bool> setConfigBoolHandler;
        private Action<SiCPortalWorkIndicatorMsgData> workIndicatorHandler;
        /// <summary>
        /// When this handler is null, getOrCreatePortalClient points the step menu manager at this
        /// controller's own step-menu function.
        /// </summary>
        private Action<SiCPortalStepMenuItem> stepMenuItemHandler;
        private Action<bool?, double?, string> progressHandler;
        private Action<int> intValueHandler;
        private Func<SiEPortalClientType, object> clientGuiRequestHandler;
        private Action secondNotificationHandler;

        /// <summary>
        /// Created lazily in getOrCreatePortalClient from the download folder and assembly name.
        /// Initialize sets it to null before its retry so that the next load builds a new manager.
        /// </summary>
        private SiCPortalAssemblyManager AssemblyController { get; set; }

        public string OrderNumber { get; set; }

        public List<PortalClientUpdate> PortalClientUpdates = new List<PortalClientUpdate>();

        /// <summary>
        /// Raised by DoSendReceiveOrderMessage with the message, client id, file name and optional
        /// order number.
        /// </summary>
        public event Action<SiEPortalReceiveOrderMessage, string, string, string> OnSendReceiveOrderMessageResponse;

        #region constructor
        /// <summary>
        /// Konstruktor der Klasse SiCPortalController.
        /// </summary>
        public SiCPortalController(SiCPortalControlData.SiSPortalComProductInfo productInfo)
        {
            // Every failure during construction is logged as a warning, so the constructor never
            // throws.
            try
            {
                // The folder is derived from the location of the executing assembly, so updates
                // are looked for beside this assembly and not in the working directory.
                string baseFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), portalClientAssemblyFolder);
                // The pending update is installed before any client assembly is loaded by this
                // controller, so the later load picks up the replaced file.
                checkForClientUpdate(baseFolder);
                SiCPortalRegistryHelper.basePath = @"Software/EVVOVIK Dental Systems/CADCAM/Cerec Connect/Settings/";
                // The first base path is kept only if it holds a non-empty WebServiceURL in the
                // System scope. Otherwise the second base path below is used.
                string webServiceURL = SiCPortalRegistryHelper.GetConfigString(SiCPortalRegistryHelper.SiERegistryScope.System,
                    registryConnectPath, "WebServiceURL", "");
                if (string.IsNullOrEmpty(webServiceURL))
                {
                    SiCPortalRegistryHelper.basePath = @"Software/EVVOVIK Dental Systems/CADCAM/InLab/Settings/";
                }
                bool isDebug = false;
                isDebug = Debugger.IsAttached;
                // With a debugger attached, the background date/time client is not started at all.
                if (!isDebug)
                {
                    SiCPortalLogger.Instance.Debug("PortalClient will be loaded");
                    startDateTimeClient(productInfo);
                }

            }
            catch (Exception ex)
            {
                SiCPortalLogger.Instance.Warn("Initialization failed", ex);
            }
        }
        #endregion constructor

        #region Private Methods
        /// <summary>
        /// Loads DateTimeService asynchronously
        /// </summary>
        /// <param name="productInfo">infos ovder configuration (CerecConnect, InLab etc.)</param>
        private void startDateTimeClient(SiCPortalControlData.SiSPortalComProductInfo productInfo)
        {
            try
            {
                // fill controll- and environment-data
                SiCPortalControlData controlData = new SiCPortalControlData();
                // The client mode is HostAvailable. When this same mode reaches
                // initializePortalClientAssembly, it forces updates to be forbidden.
                controlData.m_infoConfigGui = new SiCPortalControlData.SiSPortalGuiConfigurationInfo();
                controlData.m_infoConfigGui.m_ePortalClientModus = SiCPortalControlData.SiEPortalClientModus.Const_HostAvailable;
                controlData.m_infoProduct.m_sProduct = productInfo.m_sProduct;
                controlData.m_infoProduct.m_sVersion = productInfo.m_sVersion;
                // This is the same folder the constructor checked for updates, so the manager
                // loads the freshly installed assembly.
                controlData.m_infoConfigGui.m_sDownloadFolderAssembly = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), portalClientAssemblyFolder);

                SiCPortalEnvironmentData envData = new SiCPortalEnvironmentData();

                // create and start dateTimeClient
                SiCPortalClientData clientData = getOrCreatePortalClient(controlData);
                // The service call runs on a thread-pool task so that the constructor does not
                // block on it.
                var clientTask = Task.Factory.StartNew(() => { callDateTimeService(clientData.PortalClient, controlData, envData); });

                // Get Continuation Task back on caller thread and remove client from List 
                clientTask.ContinueWith(_ => { removeDateTimeClientFromClientList(); }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                SiCPortalLogger.Instance.Warn("Could not load PortalClient at startup", ex);
            }
        }

        /// <summary>
        /// Call for DateTimeService
        /// </summary>
        /// <param name="portalClient">portalClient object iwith interface SiIPortalInterface (DateTimeClient)</param>
        /// <param name="controlData">controlData</param>
        /// <param name="environmentData">environmentData</param>
        private void callDateTimeService(SiIPortalInterface portalClient, SiCPortalControlData controlData, SiCPortalEnvironmentData environmentData)
        {
            // Exceptions from Initialize, from subscribing or from starting the client are logged
            // and not rethrown, so the background task always completes normally.
            try
            {
                // initialize and start dateTimeClient
                portalClient.Initialize(controlData, environmentData, new Guid(), null);

                // define callback and start
                var dateTimeData = new SiCPortalDateTimeData();

                // The handler only stores the received data in a local variable and logs its UTC
                // time. Nothing else in this class reads that value.
                portalClient.SetDateTime +=
                    (message, data) =>
                    {
                        dateTimeData = data;
                        SiCPortalLogger.Instance.Info(string.Format("DateTime service client started at {0} (UTC)", dateTimeData.dateTimeUTC));
                    };

                // The result of StartAsync is not awaited here, so this method returns once the
                // start has been requested.
                portalClient.StartAsync(null, null, null);
            }
            catch (Exception ex)
            {
                SiCPortalLogger.Instance.Warn("Calling DateTime service failed", ex);
            }
        }

        /// <summary>
        /// removes DateTimeClient from List of clients
        /// </summary>
        private void removeDateTimeClientFromClientList()
        {
            // Only the first record of type DateTime is removed. If no such record exists, the
            // list is left unchanged.
            SiCPortalClientData dateTimeClient = portalClientList.FirstOrDefault(clientData => clientData.ClientType == SiEPortalClientType.DateTime);
            if (dateTimeClient != null)
            {
                portalClientList.Remove(dateTimeClient);
            }
        }

        /// <summary>
        /// Initialize Portal with integrated Manager
        /// </summary>
        /// <param name="controlData">controlData</param>
        /// <param name="environmentData">environmentData</param>
        /// <param name="guiContainer">guiConatiner</param>
        /// <returns></returns>
        public SiEPortalControlMessage Initialize(SiCPortalControlData controlData, SiCPortalEnvironmentData environmentData,
                                                  object guiContainer)
        {
            // The first attempt allows the client to update itself. The retry below passes false,
            // which forces updates to be forbidden for that client.
            SiEPortalControlMessage ret = initializePortalClientAssembly(controlData, environmentData,
                                                                         guiContainer, true);
            // Only these three result codes trigger the retry. Any other code, including Ok, is
            // returned as it is.
            if (ret == SiEPortalControlMessage.AssemblyNotFound || ret == SiEPortalControlMessage.ErrorUnknown ||
                ret == SiEPortalControlMessage.JsonNotSupported)
            {
                if (AssemblyController != null)
                {
                    // The used assembly is cleared before the manager is dropped, so the next
                    // getOrCreatePortalClient call loads the assembly again through a new manager.
                    AssemblyController.UsedAssembly = null;
                    AssemblyController = null;
                }

                // Deleting the assembly in the download folder makes the retry load without that
                // file.
                if (File.Exists(controlData.m_infoConfigGui.m_sDownloadFolderAssembly + "\\" + portalClientAssemblyName))
                {
                    File.Delete(controlData.m_infoConfigGui.m_sDownloadFolderAssembly + "\\" + portalClientAssemblyName);
                }

                ret = initializePortalClientAssembly(controlData, environmentData, guiContainer, false);
            }
            return ret;
        }

        /// <summary>
        /// makes an init for a single assembly
        /// </summary>
        /// <param name="controlData"></param>
        /// <param name="environmentData"></param>
        /// <param name="guiContainer"></param>
        /// <param name="checkForUpdate">determines if assembly shall be searched in updateDirectory</param>
        /// <returns></returns>
        private SiEPortalControlMessage initializePortalClientAssembly(SiCPortalControlData controlData,
                                                                       SiCPortalEnvironmentData environmentData,
                                                                       object guiContainer,
                                                                       bool checkForUpdate)
        {
            // When the client hosts itself, no assembly is loaded. Only a PortalManager record is
            // created or reused, its id is refreshed, and the case status is set to Clinical.
            var ret = SiEPortalControlMessage.Ok;
            // i am client itself - PortalManager does not need a GUI and needs to be initialized like this
            if (controlData.m_infoConfigGui.m_ePortalClientModus == SiCPortalControlData.SiEPortalClientModus.Const_ClientHostsClient)
            {
                SiCPortalClientData managerClient = getRunningPortalClient(SiEPortalClientType.PortalManager);
                if (managerClient == null)
                {
                    managerClient = new SiCPortalClientData();
                    managerClient.ClientType = SiEPortalClientType.PortalManager;
                    portalClientList.Add(managerClient);
                }
                managerClient.PortalClientId = controlData.m_sPortalClientId;
                this.CaseStatusChanged(SiEPortalCaseStatus.Const_Clinical);
                ret = SiEPortalControlMessage.Ok;
            }
            else
            {
                try
                {
                    // The product name is compared in lower case, so any casing of the two markers
                    // selects the matching base path. A null product name throws here, which is
                    // caught and logged, and the base path stays unchanged.
                    if (controlData.m_infoProduct.m_sProduct.ToLower().Contains("cerec"))
                    {
                        SiCPortalRegistryHelper.basePath = @"Software/EVVOVIK Dental Systems/CADCAM/Cerec Connect/Settings/";
                    }
                    else if (controlData.m_infoProduct.m_sProduct.ToLower().Contains("inlab"))
                    {
                        SiCPortalRegistryHelper.basePath = @"Software/EVVOVIK Dental Systems/CADCAM/InLab/Settings/";
                    }
                }
                catch
                {
                    SiCPortalLogger.Instance.Warn("unhandled exception occured");
                }
                // Marks the start of initialization in the log. The matching LeaveCall is written
                // only on the error path below.
                SiCPortalLogger.Instance.EnterCall("Start Initialize");


                try
                {

                    SiCPortalClientData clientData = this.getOrCreatePortalClient(controlData);
                    // A client record without a PortalClient means the assembly could not be
                    // loaded or instantiated, and this is reported as ErrorUnknown.
                    if (clientData.PortalClient == null)
                    {
                        ret = SiEPortalControlMessage.ErrorUnknown;
                    }
                    else
                    {


                        // Updates are forbidden if the caller disallows them, if an earlier
                        // initialization already forbade them, or if the mode is HostAvailable.
                        // Both the control data and the controller-wide flag are set.
                        if (!checkForUpdate || isUpdateForbiddenByHost ||
                            (controlData.m_infoConfigGui.m_ePortalClientModus ==
                             SiCPortalControlData.SiEPortalClientModus.Const_HostAvailable))
                        {
                            controlData.m_infoConfigGui.m_bUpdateForbidden = true;
                            this.isUpdateForbiddenByHost = true;
                        }
                        // A record that already has ControlData has been initialized before, so a
                        // reused client is not initialized twice and keeps its first control data
                        // and GUI container.
                        if (clientData.ControlData == null)
                        {
                            clientData.PortalClient.Initialize(controlData, environmentData, new Guid(), guiContainer);
                            clientData.EnvironmentData = environmentData;
                            clientData.ControlData = controlData;
                            clientData.GuiControl = guiContainer;
                            isUpdateForbiddenByHost = true;
                        }
                    }
                    // If getOrCreatePortalClient returned null, this line and the check above
                    // throw. The catch below then turns that into ErrorUnknown.
                    clientData.IsInBackground = false;

                }
                catch (Exception ex)
                {
                    SiCPortalLogger.Instance.Error("Error unknown Initializing PortalClient Assemblies");
                    SiCPortalLogger.Instance.Error(ex);
                    SiCPortalLogger.Instance.LeaveCall("Start Initialize");
                    ret = SiEPortalControlMessage.ErrorUnknown;
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns the first client record of the given type, or null if there is none.
        /// </summary>
        private SiCPortalClientData getRunningPortalClient(SiEPortalClientType type)
        {
            SiCPortalClientData ret = this.portalClientList.FirstOrDefault(c => c.ClientType == type);
            return ret;
        }


        /// <summary>
        /// Returns the existing record for the client type derived from the mode, or loads the
        /// assembly and creates a new instance. A null return means the instance could not be
        /// created. A record without a PortalClient means the load failed or instantiation threw.
        /// </summary>
        private SiCPortalClientData getOrCreatePortalClient(SiCPortalControlData controlData)
        {
            var modus = controlData.m_infoConfigGui.m_ePortalClientModus;
            SiCPortalClientData ret = null;
            var clientType = ConvertClientModeToType(modus);
            try
            {
                bool isInit = false;

                ret =
                    this.portalClientList.FirstOrDefault(
                        c => c.ClientType == clientType);

                // A record found in the list is reused as it is. Only its client id is replaced
                // with the id from the new control data.
                if (ret != null)
                {
                    ret.PortalClientId = controlData.m_sPortalClientId;
                    isInit = true;

                    SiCPortalLogger.Instance.Debug("running Client found in List of Clients");
                }

                if (!isInit)
                {
                    ret = new SiCPortalClientData();

                    if (this.AssemblyController == null)
                    {
                        SiCPortalLogger.Instance.Debug("Create AssemblyController");
                        this.AssemblyController = new SiCPortalAssemblyManager(controlData.m_infoConfigGui.m_sDownloadFolderAssembly,
                                                                               portalClientAssemblyName);
                    }
                    SiCPortalLogger.Instance.Debug("Load Assembly");
                    // Any load state other than OK returns a fresh record without a PortalClient.
                    // Callers check PortalClient to detect this.
                    var loadState = this.AssemblyController.LoadAssembly();
                    if (loadState == SiCPortalAssemblyManager.LoadAssemblyStates.OK)
                    {
                        SiCPortalLogger.Instance.Debug("Load Assembly successful");
                        try
                        {
                            SiCPortalLogger.Instance.Info("Create PortalClient Instance");
                            // The instance is created by type name from the loaded assembly. A
                            // null result is logged through OnLogError and null is returned to the
                            // caller.
                            var clientInstance = this.AssemblyController.UsedAssembly.CreateInstance(SiCPortalAssemblyManager.PortalManagerHubName);
                            if (clientInstance == null)
                            {
                                this.OnLogError("could not instanciate PortalClient", null,
                                                this.GetType().ToString(), this.AssemblyController.ToString(), 0);
                                return null;
                            }
                            ret.PortalClient = (SiIPortalInterface)clientInstance;
                            // The record is added to the list before its type and id are set. If
                            // AddEventHandlers throws, the record stays in the list with its
                            // default client type.
                            portalClientList.Add(ret);
                            AddEventHandlers(ret.PortalClient);
                            ret.ClientType = clientType;
                            ret.PortalClientId = controlData.m_sPortalClientId;

                            SiCPortalLogger.Instance.Info("Create PortalClient Instance successful");

                        }
                        catch (Exception ex)
                        {
                            SiCPortalLogger.Instance.Warn(string.Format("Error unknown in Get PortalClient Assembly: {0}", ex));
                            SiCPortalLogger.Instance.LeaveCall("Start Initialize");
                            return ret;
                        }

                        // After a new client is created, the registry base path is switched to
                        // match its type. This overrides the path chosen by product name in
                        // initializePortalClientAssembly.
                        if (clientType == SiEPortalClientType.Connect || clientType == SiEPortalClientType.CerecAC)
                        {
                            SiCPortalRegistryHelper.basePath =
                                          @"Software/EVVOVIK Dental Systems/CADCAM/Cerec Connect/Settings/";
                        }
                        else if (clientType == SiEPortalClientType.Inlab)
                        {
                            SiCPortalRegistryHelper.basePath =
                                @"Software/EVVOVIK Dental Systems/CADCAM/InLab/Settings/";
                        }
                    }
                    else if (loadState == SiCPortalAssemblyManager.LoadAssemblyStates.ErrorUnknown)
                    {
                        SiCPortalLogger.Instance.Error("Error unknown");
                        SiCPortalLogger.Instance.LeaveCall("Start Initialize");
                        return ret;
                    }
                    else if (loadState == SiCPortalAssemblyManager.LoadAssemblyStates.ErrorFileNotFound)
                    {
                        SiCPortalLogger.Instance.Error("Error File not found");
                        SiCPortalLogger.Instance.LeaveCall("Start Initialize");
                        return ret;
                    }
                    else
                    {
                        SiCPortalLogger.Instance.Error("Error unknown");
                        SiCPortalLogger.Instance.LeaveCall("Start Initialize");
                        return ret;
                    }

                    // Only these three client types become the step menu client. For other types
                    // stepMenuClient keeps its previous value.
                    if (clientType == SiEPortalClientType.Connect || clientType == SiEPortalClientType.CerecAC ||
                        clientType == SiEPortalClientType.Inlab)
                    {
                        this.stepMenuClient = ret;
                    }

                }
                // This runs for reused and newly created clients alike. Unless the mode is
                // ForcePortalClient or a host step-menu handler is set, the static step menu
                // manager calls this controller's own function.
                if ((controlData.m_infoConfigGui.m_ePortalClientModus != SiCPortalControlData.SiEPortalClientModus.ForcePortalClient) &&
                    (this.stepMenuItemHandler == null))
                {
                    SiCPortalStepMenuManager.DoOwnStepMenuItemFunction = this.onOwnStepMenuItemFunctionAsync;
                }
            }
            catch (Exception ex)
            {
                SiCPortalLogger.Instance.Error("Error unknown");
                SiCPortalLogger.Instance.Error(ex);
                SiCPortalLogger.Instance.LeaveCall("Start Initialize");
                return ret;
            }

            return ret;
        }
        /// <summary>
        /// Keeps only the update folder with the newest creation time and deletes the others
        /// recursively. For example, if Rev1 is created before Rev2, Rev1 is deleted and Rev2
        /// remains. On equal times, the folder enumerated later is deleted. The result depends on
        /// the order in which GetDirectories enumerates the folders.
        /// </summary>
        private void checkForClientUpdate(string baseFolder)
        {
            if (Directory.Exists(baseFolder))
            {
                DirectoryInfo actUpdateDir = null;
                var subfolders = Directory.GetDirectories(baseFolder);
                foreach (var folderName in subfolders)
                {
                    var info = new DirectoryInfo(folderName);
                    var dirName = info.Name;
                    if (dirName.StartsWith(updatePrefix))
                    {
                        // The first matching folder becomes the candidate without any comparison.
                        if (actUpdateDir == null)
                        {
                            actUpdateDir = info;
                            continue;
                        }
                        
                        try
                        {
                            
                            var dirInfo = new DirectoryInfo(folderName);
                            var creationDate = dirInfo.CreationTime;
                            var actCreationDate = actUpdateDir.CreationTime;
                            if (creationDate > actCreationDate)
                            {
                                Directory.Delete(actUpdateDir.FullName, true);
                                actUpdateDir = new DirectoryInfo(folderName);
                            }
                            else
                            {
                                Directory.Delete(folderName, true);
                            }
                            continue;
                        }
                        catch (Exception ex)
                        {
                            // A failure while comparing or deleting one folder is logged, and the
                            // scan continues with the next folder.
                            SiCPortalLogger.Instance.Warn("Error while parsing Version number", ex);
                            continue;

                        }
                    }
                }
                //now we have the new update folder
                if (actUpdateDir != null)
                {
                    var logFilePath = Path.Combine(actUpdateDir.FullName, updateLogFileName);
                    // An update folder that contains the log file is left untouched. Only a folder
                    // without it is installed and then deleted.
                    if (!File.Exists(logFilePath))
                    {
                        try
                        {
                            // The assembly from the update folder is installed over the one in the
                            // base folder. The update folder is deleted only if the install call
                            // does not throw.
                            InstallClientUpdate(Path.Combine(actUpdateDir.FullName, portalClientAssemblyName),
                                                Path.Combine(baseFolder, portalClientAssemblyName));
                            Directory.Delete(actUpdateDir.FullName, true);
                        }
                        catch (Exception ex)
                        {
                            SiCPortalLogger.Instance.Warn("Error while accessing Assembly-Files", ex);
                        }
                    }
                }

            }
        }
        #endregion private methods

        #region Public Methods
        /// <summary>
        /// Passes the visibility mode to all running clients of the given type
        /// </summary>
        public void PassVisibilityToClient(SiEPortalVisibilityMode mode, SiEPortalClientType clientToInform)
        {
            // Every record of the requested type that has a client receives the mode. Records
            // without a client are skipped.
            foreach (SiCPortalClientData clientData in portalClientList)
            {
                if (clientData.ClientType == clientToInform && clientData.PortalClient != null)
                {
                    clientData.PortalClient.SetVisibilityMode(mode);
                }
            }
        }

        /// <summary>
        /// Passes the environment data to all running clients and waits for them
        /// </summary>
        public void PassEnvironmentDataToClient(SiCPortalEnvironmentData environmentData)
        {
            // Each client receives the environment data on its own thread-pool task. The caller is
            // blocked until all of them finish.
            var tasks = new List<Task>();
            foreach (SiCPortalClientData clientData in portalClientList)
            {
                if (clientData.PortalClient != null)
                {
                    // The lambda captures a per-iteration copy of the record, so each task works
                    // on its own client.
                    SiCPortalClientData client = clientData;
                    tasks.Add(Task.Run(() => client.PortalClient.SetEnvironmentDataAsync(environmentData)));
                }
            }
            // If any task faults, WaitAll throws an AggregateException after all tasks have
            // finished.
            Task.WaitAll(tasks.ToArray());
        }

        public void CaseStatusChanged(SiEPortalCaseStatus status)
        {
            // Only the Inlab client is told about the status change. The stored status is updated
            // even when no Inlab client is running.
            SiCPortalClientData inLabClient = getRunningPortalClient(SiEPortalClientType.Inlab);
            if (inLabClient != null)
            {
                inLabClient.PortalClient.CaseStatusChanged(status);
            }
            caseStatus = status;
        }

        public void DoSendReceiveOrderMessage(SiEPortalReceiveOrderMessage message, string portalClientId, string fileName, string orderNumber = null)
        {
            SiCPortalLogger.Instance.EnterCall("Start to Core: ReceiveOrderMessage " + message.ToString() + " " + fileName);
            // The event delegate is copied to a local first, so a handler removed between the null
            // check and the call cannot cause a null reference.
            var handler = OnSendReceiveOrderMessageResponse;
            if (handler != null)
            {
                handler(message, portalClientId, fileName, orderNumber);
            }
            SiCPortalLogger.Instance.LeaveCall("Start to Core: ReceiveOrderMessage " + message.ToString() + " " + fileName);
        }

        public void OnLoad3DModel(string fileName, string orderNumber)
        {
            // Without a running Inlab client, nothing is sent and only an error is logged.
            SiCPortalClientData inLabClient = getRunningPortalClient(SiEPortalClientType.Inlab);
            if (inLabClient != null)
            {
                DoSendReceiveOrderMessage(SiEPortalReceiveOrderMessage.Load3DModel, inLabClient.PortalClientId, fileName, orderNumber);
                // After the load message has been sent, the Inlab client is requested to be
                // hidden. The returned Task is not awaited.
                requestVisibilityModeHandler(SiEPortalVisibilityMode.Hidden, SiEPortalClientType.Inlab);
                return;
            }
            SiCPortalLogger.Instance.Error("No inlabClient started to Load ReceiveOrder");
        }

        public void OnRequest3DModelVisibility(SiEPortalVisibilityMode visibility, string fileNameRestoration)
        {
            SiCPortalLogger.Instance.EnterCall("Start to Core: ReceiveOrderMessage Preview3DModel  " + fileNameRestoration);
            SiCPortalClientData inLabClient = getRunningPortalClient(SiEPortalClientType.Inlab);
            if (inLabClient != null)
            {
                // The Inlab client is given the opposite visibility of the 3D preview. A Visible
                // request hides the client and opens the preview for the given file. A Hidden
                // request shows the client and closes the preview, sending an empty file name.
                switch (visibility)
                {
                    case SiEPortalVisibilityMode.Hidden:
                        requestVisibilityModeHandler(SiEPortalVisibilityMode.Visible, SiEPortalClientType.Inlab);
                        DoSendReceiveOrderMessage(SiEPortalReceiveOrderMessage.ClosePreview3DModel, inLabClient.PortalClientId, string.Empty);
                        break;
                    case SiEPortalVisibilityMode.Visible:
                        requestVisibilityModeHandler(SiEPortalVisibilityMode.Hidden, SiEPortalClientType.Inlab);
                        DoSendReceiveOrderMessage(SiEPortalReceiveOrderMessage.Preview3DModel, inLabClient.PortalClientId, fileNameRestoration);
                        break;
                    default:
                        // Any other visibility value throws, and the LeaveCall log entry below is
                        // not written.
                        throw new ArgumentOutOfRangeException("visibility");
                }
            }
            else
            {
                // Without a running Inlab client, the request is only logged as an error. The
                // LeaveCall entry below is still written.
                SiCPortalLogger.Instance.Error("OnRequest3DModel called from non-inLab-Client");
            }
            SiCPortalLogger.Instance.LeaveCall("Start to Core: ReceiveOrderMessage Preview3DModel  " + fileNameRestoration);
        }
        #endregion Public Methods
    }
}
