namespace FenraNo.Decorators
{
    /// <summary>
    /// CheckStates group of SiCVisualStateDecorator; Automatic follows the decorated element.
    /// </summary>
    public enum EVisualCheckStates
    {
        Automatic,
        Checked,
        Unchecked,
        Indeterminate
    }
}
