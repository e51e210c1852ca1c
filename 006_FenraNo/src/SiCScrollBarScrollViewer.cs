using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FenraNo
{
    /// <summary >
    /// a Scrollviewer without the buttons at the bottom
    /// </summary>
    public class SiCScrollViewerBaseNoButtons: SiCScrollViewerBase
    {
        /// <summary >
        /// static constructor
        /// </summary>
        static SiCScrollViewerBaseNoButtons()
        {
            // The theme must supply a style keyed by this type; it does not take over the base
            // class style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCScrollViewerBaseNoButtons), new System.Windows.FrameworkPropertyMetadata(typeof(SiCScrollViewerBaseNoButtons)));
        }
	public SiCScrollViewerBaseNoButtons(): 	base()
	{
	}
    }// : SiCScrollViewerBaseNoButtons

    /// <summary >
    /// a Scrollviewer with scroller-methods
    /// </summary>
    public class SiCScrollBarScrollViewer: SiCScrollViewerBaseNoButtons
    {
#region public/protected Methods

        /// <summary>
        /// This always returns null here; a subclass has to override it to provide a representation
        /// for the given item.
        /// </summary>
        public virtual Animatable GetItemRepresentation(uint item)
        {
            return null;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
	public SiCScrollBarScrollViewer(): base()
	{}
        #endregion
    }//: SiCScrollBarScrollViewer
}//: namespace
