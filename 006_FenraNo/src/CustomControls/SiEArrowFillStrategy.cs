namespace FenraNo.CustomControls
{
    /// <summary>
    /// How SiCSeparator fills its connector arrow.
    /// </summary>
    public enum SiEArrowFillStrategy
    {
        None
    }
}
