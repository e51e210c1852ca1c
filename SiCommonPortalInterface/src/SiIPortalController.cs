namespace SiCommonPortalInterface
{
    /// <summary>
    /// The portal controller as the host sees it (implemented by SiCPortalController).
    /// </summary>
    public interface SiIPortalController
    {
    }
}
