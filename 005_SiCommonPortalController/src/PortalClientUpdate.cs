namespace SiCommonPortalController
{
    /// <summary>
    /// An update of the portal client.
    /// </summary>
    public class PortalClientUpdate
    {
    }
}
