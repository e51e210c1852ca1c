namespace FenraNo.CustomControls
{
    /// <summary>
    /// Style pattern of SiCToggleButtonContainer.
    /// </summary>
    public enum SiEStylePatternToggleButtonContainer
    {
        Default
    }
}
