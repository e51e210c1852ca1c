namespace FenraNo.Markup
{
    /// <summary>
    /// Which rectangle SiCVisualBrushExtension uses for the brush's Viewbox or Viewport; Default keeps the brush's own.
    /// </summary>
    public enum SiERectSource
    {
        Default,
        RenderSize
    }
}
