namespace FenraNo.CustomControls
{
    /// <summary>
    /// Extra display of a SiCImageToggleButton.
    /// </summary>
    public enum SiEImageToggleButtonAddOn
    {
        None,
        Progress,
        ErrorProgress
    }
}
