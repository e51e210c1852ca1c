/*
 * Holds, per running portal client, its type, interface, id, control and environment data, GUI
 * object, background flag and order as settable properties, with no logic of its own.
 */
using SiCommonPortalInterface;
using SiCommonPortalInterface.PortalOrder;

namespace SiCommonPortalController
{
    /// <summary>
    /// One running portal client with what the controller keeps about it.
    /// </summary>
    internal class SiCPortalClientData
    {
        public SiEPortalClientType ClientType { get; set; }
        public SiIPortalInterface PortalClient { get; set; }
        public string PortalClientId { get; set; }
        public SiCPortalControlData ControlData { get; set; }
        public SiCPortalEnvironmentData EnvironmentData { get; set; }
        /// <summary>
        /// Typed as object, so any kind of GUI container can be stored here.
        /// </summary>
        public object GuiControl { get; set; }
        public bool IsInBackground { get; set; }
        public SiCPortalOrder Order { get; set; }
    }
}
