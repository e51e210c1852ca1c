namespace FenraNo.CustomControls
{
    /// <summary>
    /// Direction of the SiCSeparator connector.
    /// </summary>
    public enum SiEConnectorDirection
    {
        None
    }
}
