namespace FenraNo.Markup
{
    /// <summary>
    /// Visual a transform binding is taken relative to.
    /// </summary>
    public enum SiETranformBindingSourceVisual
    {
        RootVisual
    }
}
