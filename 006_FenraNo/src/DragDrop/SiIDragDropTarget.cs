namespace FenraNo.DragDrop
{
    /// <summary>
    /// Element SiCDragDropHelper reports a drag to.
    /// </summary>
    public interface SiIDragDropTarget
    {
        /// <summary>The dragged item entered the element.</summary>
        void OnDragEnter();

        /// <summary>The dragged item left the element.</summary>
        void OnDragLeave();

        /// <summary>Whether the dragged data may be dropped on the element.</summary>
        bool CanDrop(object dragData);
    }
}
