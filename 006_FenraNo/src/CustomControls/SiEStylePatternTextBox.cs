namespace FenraNo.CustomControls
{
    /// <summary>
    /// Style pattern of SiCTextBox.
    /// </summary>
    public enum SiEStylePatternTextBox
    {
        Default
    }
}
