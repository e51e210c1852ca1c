namespace FenraNo.Decorators
{
    /// <summary>
    /// CommonStates group of SiCVisualStateDecorator; Automatic follows the decorated element.
    /// </summary>
    public enum EVisualCommonStates
    {
        Automatic,
        Normal,
        MouseOver,
        Pressed,
        Disabled
    }
}
