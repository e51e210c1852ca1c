namespace FenraNo.DragDrop
{
    /// <summary>
    /// Whether the dragged item can be dropped where it is.
    /// </summary>
    public enum SiEDropState
    {
        CanDrop,
        CannotDrop
    }
}
