using System.Windows;

namespace FenraNo.Arc
{
    /// <summary>
    /// An element laid out on an arc segment by SiCArcPanel.
    /// </summary>
    public interface SiIArc
    {
        /// <summary>Recomputes the element's actual arc segment.</summary>
        void UpdateActualArcSegment();

        /// <summary>Position used when the element's attached ArcPosition is Default.</summary>
        SiEArcPosition DefaultArcPosition { get; }
    }
}
