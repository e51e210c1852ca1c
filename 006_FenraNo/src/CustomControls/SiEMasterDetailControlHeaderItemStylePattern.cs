namespace FenraNo.CustomControls
{
    /// <summary>
    /// Style of a SiCMasterDetailControlHeaderItem, chosen from the type of its context.
    /// </summary>
    public enum SiEMasterDetailControlHeaderItemStylePattern
    {
        Default,
        Button,
        TextBox,
        ToggleButton
    }
}
