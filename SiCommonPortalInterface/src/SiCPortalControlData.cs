namespace SiCommonPortalInterface
{
    /// <summary>
    /// What the host tells a portal client about its product and its GUI configuration.
    /// </summary>
    public class SiCPortalControlData
    {
        public struct SiSPortalComProductInfo
        {
            public string m_sProduct;
            public string m_sVersion;
        }

        public struct SiSPortalGuiConfigurationInfo
        {
            public SiEPortalClientModus m_ePortalClientModus;
            public string m_sDownloadFolderAssembly;
            public bool m_bUpdateForbidden;
        }

        /// <summary>
        /// The modus decides the client type (one client per type).
        /// </summary>
        public enum SiEPortalClientModus
        {
            Const_HostAvailable,        // time-sync client
            Const_ClientHostsClient,    // the host is a portal client itself (portal manager)
            ForcePortalClient,          // portal client
            BASIC,                      // 3D portal
            Const_CerecAC,
            Const_InLab,
            Const_Einstein,
            Const_Preview3DModel
        }

        public SiSPortalGuiConfigurationInfo m_infoConfigGui;
        public SiSPortalComProductInfo m_infoProduct;
        public string m_sPortalClientId;
    }
}
