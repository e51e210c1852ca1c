namespace FenraNo
{
    /// <summary>
    /// Resource lookup at the XAML location where a markup extension was evaluated.
    /// </summary>
    public interface SiIResourceSelectorContext
    {
        /// <summary>The resource with the given key, or null.</summary>
        object TryFindResource(object resourceId);
    }
}
