namespace FenraNo.Decorators
{
    /// <summary>
    /// SelectionStates group of SiCVisualStateDecorator; Automatic follows the decorated element.
    /// </summary>
    public enum EVisualSelectionStates
    {
        Automatic,
        Selected,
        Unselected
    }
}
