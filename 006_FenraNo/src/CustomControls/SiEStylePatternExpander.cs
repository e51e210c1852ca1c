namespace FenraNo.CustomControls
{
    /// <summary>
    /// Style pattern of SiCExpander.
    /// </summary>
    public enum SiEStylePatternExpander
    {
        Default
    }
}
