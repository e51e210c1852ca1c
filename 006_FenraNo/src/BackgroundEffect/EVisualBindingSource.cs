namespace FenraNo.BackgroundEffect
{
    /// <summary>
    /// Where SiCVisualBindingExtensionBase looks for the named visual.
    /// </summary>
    public enum EVisualBindingSource
    {
        Default,
        LogicalTree,
        VisualTree,
        Template,
        RenderTarget
    }
}
