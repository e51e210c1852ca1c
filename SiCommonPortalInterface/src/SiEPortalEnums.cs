/*
 * Enumerations shared by the portal interface. Several of them give a second name to an existing
 * value, and a number of them declare no members.
 */
namespace SiCommonPortalInterface
{
    /// <summary>
    /// The client types. Two names of one client type share one value.
    /// </summary>
    public enum SiEPortalClientType
    {
        /// <summary>
        /// Numbered from 0, so Connect is 2 and Inlab is 4.
        /// </summary>
        DateTime,
        PortalManager,
        Connect,
        CerecAC,
        Inlab,
        PC_CLIENT_EINSTEIN,
        PC_CLIENT_3DPORTAL,
        PC_CLIENT_PREVIEW3DMODEL,
        /// <summary>
        /// Aliases: PC_CLIENT_PORTAL equals 2 and PC_CLIENT_INLAB equals 4, so either name parses
        /// to the same value.
        /// </summary>
        PC_CLIENT_PORTAL = Connect,
        PC_CLIENT_INLAB = Inlab
    }

    public enum SiEPortalVisibilityMode
    {
        Hidden,
        Visible,
        /// <summary>
        /// PC_SHOW_GUI is 2. PC_OPEN is an alias of Visible, which is 1.
        /// </summary>
        PC_SHOW_GUI,
        PC_OPEN = Visible
    }

    public enum SiEPortalControlMessage
    {
        /// <summary>
        /// Ok is 0, the value an unset field holds.
        /// </summary>
        Ok,
        AssemblyNotFound,
        ErrorUnknown,
        JsonNotSupported
    }

    public enum SiEPortalCaseStatus
    {
        /// <summary>
        /// ENone is 0, the value an unset field holds.
        /// </summary>
        ENone,
        Const_Clinical
    }

    public enum SiEPortalReceiveOrderMessage
    {
        Load3DModel,
        Preview3DModel,
        ClosePreview3DModel
    }

    public enum SiEPortalRequestToDestroyResponse
    {
        SI_PORTAL_DESTROY_OK_OPEN_DIALOG
    }

    public enum SiEPortal3DModelStatus
    {
        PC_NOT_SET
    }

    /// <summary>
    /// A member-less enum can still hold 0, its default, and any value cast to it.
    /// </summary>
    public enum SiEPortalStepMenuItemFunction
    {
    }

    public enum SiEPortalOrderStatus
    {
    }

    public enum SiEPortalOrderMessage
    {
    }

    public enum SiEPortalConfigurationMessage
    {
    }

    public enum SiEPortalChatMessage
    {
    }

    public enum SiEPortalCaseInfoMessage
    {
    }

    public enum SiEPortalDateTimeMessage
    {
    }

    public enum SiEPortalConfigScope
    {
    }
}
