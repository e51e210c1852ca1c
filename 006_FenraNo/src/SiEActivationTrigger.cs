namespace FenraNo
{
    /// <summary>
    /// Key event on which a SiCKeyGesture fires.
    /// </summary>
    public enum SiEActivationTrigger
    {
        Normal,
        PreviewKeyDown
    }
}
