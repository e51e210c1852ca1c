namespace FenraNo.CustomControls
{
    /// <summary>
    /// Style pattern of SiCToggleButton.
    /// </summary>
    public enum SiEStylePatternToggleButton
    {
        Default
    }
}
