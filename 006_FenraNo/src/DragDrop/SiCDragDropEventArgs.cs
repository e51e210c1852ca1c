using System;

namespace FenraNo.DragDrop
{
    /// <summary>
    /// Data of SiCDragDropHelper.ItemDropped: what was dropped, from where, onto what.
    /// </summary>
    public class SiCDragDropEventArgs : EventArgs
    {
        public SiCDragDropEventArgs(object dragData, object dragSource, object dragTarget)
        {
            DragData = dragData;
            DragSource = dragSource;
            DragTarget = dragTarget;
        }

        public object DragData { get; private set; }

        public object DragSource { get; private set; }

        public object DragTarget { get; private set; }
    }
}
