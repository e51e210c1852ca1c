using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using NLog.Config;
using NLog.Targets;
using SiCommonPortalController;
using SiCommonPortalInterface;
using SiCommonPortalInterface.PortalOrder;
using SiCommonPortalInterface.PortalReceiveOrder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SiCommonPortalController.Tests
{
    public class SiCPortalControllerTests
    {
        /// <summary>
        /// Every ControlData and every controller use this same product info.
        /// </summary>
        private static readonly SiCPortalControlData.SiSPortalComProductInfo Product =
            new SiCPortalControlData.SiSPortalComProductInfo { m_sProduct = "inLab", m_sVersion = "1.0" };

        /// <summary>
        /// ConnectPortal serves as the download folder in ControlData and as the folder the update
        /// tests fill with Rev folders.
        /// </summary>
        private static readonly string PortalFolder =
            Path.Combine(Path.GetDirectoryName(typeof(SiCPortalController).Assembly.Location), "ConnectPortal");

        /// <summary>
        /// A started client's assembly location is compared with this path to show it was loaded
        /// from ConnectPortal.
        /// </summary>
        private static readonly string PortalAssembly = Path.Combine(PortalFolder, "Evvovik.PortalClient.dll");

        /// <summary>
        /// xUnit makes a new instance per test, so this list holds only the "mode type" requests of
        /// the current test.
        /// </summary>
        private readonly List<string> visibilityRequests = new List<string>();

        // The controller as a host builds it: the time-sync client has started and been dropped
        // on the caller's context before the test goes on.
        private SiCPortalController NewController()
        {
            var controller = new SiCPortalController(Product);
            // The time-sync client briefly sits in portalClientList. Waiting up to 5000 ms for an
            // empty list means later entries are only clients the test started; the assertion
            // fails if the list is not empty in time.
            Assert.True(SpinWait.SpinUntil(() => Clients(controller).Count == 0, 5000));
            controller.SetRequestVisibilityModeHandler((mode, type) =>
            {
                visibilityRequests.Add(mode + " " + type);
                // The handler must return a Task, so an already completed one is handed back.
                return Task.FromResult(0);
            });
            return controller;
        }

        private static SiCPortalControlData ControlData(SiCPortalControlData.SiEPortalClientModus modus, string id)
        {
            var controlData = new SiCPortalControlData { m_infoProduct = Product, m_sPortalClientId = id };
            controlData.m_infoConfigGui.m_ePortalClientModus = modus;
            controlData.m_infoConfigGui.m_sDownloadFolderAssembly = PortalFolder;
            return controlData;
        }

        private static SiIPortalInterface Start(SiCPortalController controller, SiCPortalControlData.SiEPortalClientModus modus, string id = "id")
        {
            // Initialize must answer Ok; the environment data is empty and the last argument is
            // null.
            Assert.Equal(SiEPortalControlMessage.Ok, controller.Initialize(ControlData(modus, id), new SiCPortalEnvironmentData(), null));
            // The client of the modus just started is expected to be the last entry in
            // portalClientList.
            return Clients(controller).Cast<object>().Select(c => (SiIPortalInterface)Get(c, "PortalClient")).Last();
        }

        private static IList Clients(SiCPortalController controller)
        {
            // The private field is found by name, so renaming it breaks every test here.
            return (IList)typeof(SiCPortalController).GetField("portalClientList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(controller);
        }

        private static object Get(object o, string property)
        {
            return o.GetType().GetProperty(property).GetValue(o);
        }

        // What the portal client stand-in was asked, in order.
        private static List<string> Calls(SiIPortalInterface client)
        {
            return (List<string>)Get(client, "Calls");
        }

        [Fact]
        public void Constructor_StartsTheTimeClientFromConnectPortalAndDropsIt()
        {
            var log = new MemoryTarget { Layout = "${message}" };
            // This replaces NLog's configuration for the duration of the constructor, and the
            // finally block drops it again.
            SimpleConfigurator.ConfigureForTargetLogging(log, LogLevel.Info);
            try
            {
                NewController();
            }
            finally
            {
                LogManager.Configuration = null;
            }
            // Only this log line shows that the time client was started during construction.
            Assert.Contains(log.Logs, l => l.StartsWith("DateTime service client started at "));
        }

        [Fact]
        public void Initialize_CreatesAndInitializesTheClientOfTheModus()
        {
            var controller = NewController();
            var client = Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab);
            Assert.Equal("Evvovik.PortalClient.PortalManagerHub", client.GetType().FullName);
            Assert.Equal(PortalAssembly, client.GetType().Assembly.Location);
            Assert.Equal(new[] { "Initialize Const_InLab" }, Calls(client));
        }

        [Fact]
        public void Initialize_ReusesTheClientOfATypeWithoutInitializingItAgain()
        {
            var controller = NewController();
            var first = Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab, "a");
            var second = Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab, "b");
            // A second Initialize for the same modus reuses the entry and takes over the new id
            // "b", but does not call Initialize on the client again.
            Assert.Same(first, second);
            Assert.Equal(1, Clients(controller).Count);
            Assert.Equal("b", Get(Clients(controller)[0], "PortalClientId"));
            Assert.Equal(new[] { "Initialize Const_InLab" }, Calls(first));
        }

        [Fact]
        public void PassVisibilityToClient_ReachesOnlyClientsOfTheType()
        {
            var controller = NewController();
            var inLab = Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab);
            var portal = Start(controller, SiCPortalControlData.SiEPortalClientModus.ForcePortalClient);
            // Only entries of type PC_CLIENT_INLAB get the visibility call.
            controller.PassVisibilityToClient(SiEPortalVisibilityMode.Hidden, SiEPortalClientType.PC_CLIENT_INLAB);
            Assert.Contains("SetVisibilityMode Hidden", Calls(inLab));
            Assert.DoesNotContain("SetVisibilityMode Hidden", Calls(portal));
        }

        [Fact]
        public void PassEnvironmentDataToClient_ReachesEveryClientAndReportsTheirFailures()
        {
            var controller = NewController();
            var inLab = Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab);
            var portal = Start(controller, SiCPortalControlData.SiEPortalClientModus.ForcePortalClient);
            controller.PassEnvironmentDataToClient(new SiCPortalEnvironmentData());
            Assert.Contains("SetEnvironmentDataAsync", Calls(inLab));
            Assert.Contains("SetEnvironmentDataAsync", Calls(portal));
            // the stand-in refuses no data: the failure must come back from WaitAll
            var ex = Assert.Throws<AggregateException>(() => controller.PassEnvironmentDataToClient(null));
            // Only the first inner exception is checked; with two clients there may be more.
            Assert.IsType<ArgumentNullException>(ex.InnerExceptions[0]);
        }

        [Fact]
        public void CaseStatusChanged_ReachesTheInLabClient()
        {
            var controller = NewController();
            var inLab = Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab);
            controller.CaseStatusChanged(SiEPortalCaseStatus.Const_Clinical);
            Assert.Contains("CaseStatusChanged Const_Clinical", Calls(inLab));
        }

        [Fact]
        public void DoSendReceiveOrderMessage_RaisesTheResponseEvent()
        {
            var controller = NewController();
            var sent = new List<string>();
            controller.OnSendReceiveOrderMessageResponse += (message, id, file, order) => sent.Add(message + " " + id + " " + file + " " + order);
            // The arguments arrive as message, client id, file and order, and are joined in that
            // order.
            controller.DoSendReceiveOrderMessage(SiEPortalReceiveOrderMessage.Load3DModel, "id", "model.stl", "42");
            Assert.Equal(new[] { "Load3DModel id model.stl 42" }, sent);
        }

        [Fact]
        public void OnLoad3DModel_SendsTheModelForTheInLabClientAndHidesIt()
        {
            var controller = NewController();
            Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab, "inLab-1");
            var sent = new List<string>();
            controller.OnSendReceiveOrderMessageResponse += (message, id, file, order) => sent.Add(message + " " + id + " " + file + " " + order);
            // The Load3DModel message carries the inLab client's id "inLab-1", and the host is
            // asked to hide Inlab.
            controller.OnLoad3DModel("model.stl", "42");
            Assert.Equal(new[] { "Load3DModel inLab-1 model.stl 42" }, sent);
            Assert.Equal(new[] { "Hidden Inlab" }, visibilityRequests);
        }

        [Fact]
        public void OnRequest3DModelVisibility_TogglesThePreview()
        {
            var controller = NewController();
            Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab, "inLab-1");
            var sent = new List<string>();
            controller.OnSendReceiveOrderMessageResponse += (message, id, file, order) => sent.Add(message + " " + file);
            controller.OnRequest3DModelVisibility(SiEPortalVisibilityMode.Visible, "model.stl");
            controller.OnRequest3DModelVisibility(SiEPortalVisibilityMode.Hidden, "model.stl");
            // Showing the preview sends Preview3DModel with the file and hides Inlab. Hiding it
            // sends ClosePreview3DModel with no file, hence the trailing space, and shows Inlab
            // again.
            Assert.Equal(new[] { "Preview3DModel model.stl", "ClosePreview3DModel " }, sent);
            Assert.Equal(new[] { "Hidden Inlab", "Visible Inlab" }, visibilityRequests);
        }

        [Fact]
        public async Task OnShowOrderAsync_OpensTheOrderInTheRunningClientAndShowsIt()
        {
            var controller = NewController();
            Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab);
            var portal = Start(controller, SiCPortalControlData.SiEPortalClientModus.ForcePortalClient);
            // The running portal client opens "order-1", and the host is asked to make Connect
            // visible.
            await controller.OnShowOrderAsync("order-1", SiEPortalClientType.Inlab, SiEPortalClientType.PC_CLIENT_PORTAL);
            Assert.Contains("OpenOrderAsync order-1", Calls(portal));
            Assert.Equal(new[] { "Visible Connect" }, visibilityRequests);
        }

        [Fact]
        public async Task OnShowOrderAsync_EinsteinFallsBackToTheRunningPortalClient()
        {
            var controller = NewController();
            Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab);
            var portal = Start(controller, SiCPortalControlData.SiEPortalClientModus.ForcePortalClient);
            // No Einstein client is running, so the order goes to the running portal client.
            await controller.OnShowOrderAsync("order-1", SiEPortalClientType.Inlab, SiEPortalClientType.PC_CLIENT_EINSTEIN);
            Assert.Contains("OpenOrderAsync order-1", Calls(portal));
        }

        [Fact]
        public async Task OnShowOrderAsync_Creates3DPortalClientWithTheHostsGuiAndStartsIt()
        {
            var controller = NewController();
            Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab);
            var gui = new object();
            // The host returns a GUI object only for the 3D portal type, which the new client is
            // built with.
            controller.SetClientGuiRequestHandler(type => type == SiEPortalClientType.PC_CLIENT_3DPORTAL ? gui : null);
            await controller.OnShowOrderAsync("order-1", SiEPortalClientType.Inlab, SiEPortalClientType.PC_CLIENT_3DPORTAL);
            var portal3D = (SiIPortalInterface)Get(Clients(controller)[1], "PortalClient");
            Assert.Equal(SiEPortalClientType.PC_CLIENT_3DPORTAL, Get(Clients(controller)[1], "ClientType"));
            // The new 3D client becomes the second entry; it is initialized in BASIC modus and
            // then started with the order id.
            Assert.Equal(new[] { "Initialize BASIC", "StartAsync order-1" }, Calls(portal3D));
            Assert.Equal(new[] { "Visible PC_CLIENT_3DPORTAL" }, visibilityRequests);
        }

        [Fact]
        public async Task DoSendReceiveOrderAsync_StartsTheInLabClientWithTheKeptOrder()
        {
            var controller = NewController();
            int startRequests = 0;
            controller.SetNotificationHandler(() => startRequests++);
            Start(controller, SiCPortalControlData.SiEPortalClientModus.ForcePortalClient);
            // no inLab client yet: the order is kept and the host asked to start one
            var order = new SiCPortalOrder();
            // Passing the order object with no inLab entry leads to one call of the notification
            // handler.
            await controller.OnShowOrderAsync(order, SiEPortalClientType.PC_CLIENT_PORTAL, SiEPortalClientType.PC_CLIENT_INLAB);
            Assert.Equal(1, startRequests);
            var inLab = Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab);
            // The inLab client is started now with the kept order, whose ToString appears in the
            // recorded call, and the order stays on its entry.
            await controller.DoSendReceiveOrderAsync(new SiCPortalReceiveOrder());
            Assert.Equal("StartAsync " + order, Calls(inLab).Last());
            Assert.Same(order, Get(Clients(controller)[1], "Order"));
        }

        [Fact]
        public async Task OwnStepMenuItemFunction_ReachesTheStepMenuClient()
        {
            var controller = NewController();
            var inLab = Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab);
            // The static manager reaches the controller's inLab client without a controller
            // reference. The function value is cast from an integer and recorded as that number.
            await SiCPortalStepMenuManager.DoOwnStepMenuItemFunction((SiEPortalStepMenuItemFunction)3);
            Assert.Contains("DoStepMenuItemFunctionAsync 3", Calls(inLab));
        }

        [Fact]
        public async Task OnClientCheckPortalStepMenuCloseRequestedAsync_AsksTheClientOfTheModus()
        {
            var controller = NewController();
            var inLab = Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab);
            // The check asks the client of the modus to destroy itself with both flags false, and
            // passes its answer back.
            Assert.True(await controller.OnClientCheckPortalStepMenuCloseRequestedAsync(ControlData(SiCPortalControlData.SiEPortalClientModus.Const_InLab, "id")));
            Assert.Equal("RequestToDestroyAsync False False", Calls(inLab).Last());
        }

        [Fact]
        public async Task OnRequestDestroyAsync_DestroysEveryClientAndTheLoggedInOneLast()
        {
            var controller = NewController();
            var portal = Start(controller, SiCPortalControlData.SiEPortalClientModus.ForcePortalClient);
            var inLab = Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_InLab);
            var preview = Start(controller, SiCPortalControlData.SiEPortalClientModus.Const_Preview3DModel);
            await controller.DoSendReceiveOrderAsync(new SiCPortalReceiveOrder());   // logs the inLab user in
            await controller.OnRequestDestroyAsync();
            // Skip(1) passes over Initialize: the portal client is first asked with both flags
            // false, then destroyed with both true.
            Assert.Equal(new[] { "RequestToDestroyAsync False False", "RequestToDestroyAsync True True" }, Calls(portal).Skip(1));
            // Skip(2) passes over Initialize and the call made by DoSendReceiveOrderAsync. The
            // logged-in inLab client is logged out before its final destroy.
            Assert.Equal(new[] { "RequestToDestroyAsync False False", "DoUserLogoutAsync", "RequestToDestroyAsync True True" }, Calls(inLab).Skip(2));
            // The preview client receives no destroy calls.
            Assert.Equal(new[] { "Initialize Const_Preview3DModel" }, Calls(preview));
            Assert.Equal(2, Clients(controller).Count);
        }

        [Fact]
        public void ClientUpdate_InstallsTheNewestRevFolderAndDeletesTheOthers()
        {
            // The newer folder holds the stand-in itself (it is loaded in this process already,
            // so it is replaced with the same bytes); the older one holds nothing to install, so
            // choosing it would leave it behind.
            string older = Path.Combine(PortalFolder, "Rev1");
            string newer = Path.Combine(PortalFolder, "Rev2");
            Directory.CreateDirectory(older);
            Directory.CreateDirectory(newer);
            File.Copy(PortalAssembly, Path.Combine(newer, "Evvovik.PortalClient.dll"));
            // Mono takes a folder's creation time from its older time stamp
            Directory.SetCreationTime(older, DateTime.Now.AddDays(-1));
            Directory.SetLastWriteTime(older, DateTime.Now.AddDays(-1));
            // Construction performs the update: it installs the newest Rev folder, and both
            // folders must be gone afterwards.
            NewController();
            Assert.False(Directory.Exists(older));
            Assert.False(Directory.Exists(newer));
        }

        [Fact]
        public void ClientUpdate_IsNotInstalledFromAFolderWithAnUpdateLog()
        {
            string update = Path.Combine(PortalFolder, "Rev3");
            // The installed bytes are kept so that an install from Rev3 would show up as a change.
            byte[] installed = File.ReadAllBytes(PortalAssembly);
            try
            {
                Directory.CreateDirectory(update);
                // The dll here is only text, so installing it would change the bytes of the
                // installed file.
                File.WriteAllText(Path.Combine(update, "Evvovik.PortalClient.dll"), update);
                // The user.log in the folder keeps it from being installed, and also from being
                // deleted.
                File.WriteAllText(Path.Combine(update, "user.log"), "");
                NewController();
                Assert.Equal(installed, File.ReadAllBytes(PortalAssembly));
                Assert.True(Directory.Exists(update));
            }
            finally
            {
                // The controller leaves Rev3 in place, so it is removed here to keep it out of
                // other tests.
                Directory.Delete(update, true);
            }
        }
    }
}
