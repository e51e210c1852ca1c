using System;
using System.Windows;

namespace FenraNo
{
    /// <summary>
    /// A region that reports the part of it that has to be redrawn.
    /// </summary>
    public interface SiIObservableRegion
    {
        event EventHandler<SiCEventArgs<Rect>> Dirty;
    }
}
