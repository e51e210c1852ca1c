namespace FenraNo.Decorators
{
    /// <summary>
    /// FocusStates group of SiCVisualStateDecorator; Automatic follows the decorated element.
    /// </summary>
    public enum EVisualFocusStates
    {
        Automatic,
        Focused,
        Unfocused
    }
}
