using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace FenraNo
{
    /// <summary>
    /// Basis der modernisierten ScrollViewer; die Darstellung liefert der Style der jeweiligen
    /// Unterklasse.
    /// </summary>
    public class SiCScrollViewerBase : ScrollViewer
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public SiCScrollViewerBase() { }
    }

    /// <summary>
    /// Repräsentiert einen ScrollViewer. Dieser besitzt eine modernisierte Darstellungsform
    /// </summary>
    [TemplatePart(Name = "PART_ScrollContentPresenter", Type = typeof(ScrollContentPresenter))]
    public class SiCScrollViewerBaseSmallButtons: SiCScrollViewerBase
    {
        #region private properties

        /// <summary>
        /// internal ScrollContentPresenter Member
        /// </summary>
        public ScrollContentPresenter _currentScrollContentPresenter;

        #endregion

        #region static constructor

        /// <summary>
        /// static Constructor
        /// </summary>
        static SiCScrollViewerBaseSmallButtons()
        {
            // The theme must supply a style keyed by this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCScrollViewerBaseSmallButtons), new System.Windows.FrameworkPropertyMetadata(typeof(SiCScrollViewerBaseSmallButtons)));
        }
        #endregion

        #region public methods

        /// <summary>
        /// gibt die aktuelle Size des scrollbaren Bereichs zurück
        /// </summary>
        /// <returns>aktuelle Size</returns>
        public System.Windows.Size GetContentRenderSize()
        {
            // While no presenter exists this returns Size.Empty, not a zero size, so callers
            // should check IsEmpty before using width or height.
            System.Windows.Size ContentSize = System.Windows.Size.Empty;

            if (_currentScrollContentPresenter != null)
            {
                ContentSize = _currentScrollContentPresenter.RenderSize;
            }

            return ContentSize;
        }

        /// <summary>
        /// ruft die passende Methode zur Translation auf.
        /// </summary>
        /// <param name="point">Punkt für die Translation</param>
        /// <param name="sourceElement">Elementreferenz</param>
        /// <returns>übersetzerten Punkt</returns>
        public System.Windows.Point TranslatePointToContent(System.Windows.Point point, UIElement sourceElement)
        {
            // The result is (0,0) when either element is missing, which cannot be told apart from
            // a real point at the origin.
            System.Windows.Point translatedPoint = new System.Windows.Point(0, 0);

            if (_currentScrollContentPresenter != null && sourceElement != null)
            {
                // The point is translated in two steps: from the source into this viewer, then
                // into the presenter. The source must share a visual tree with this control,
                // because TranslatePoint throws otherwise.
                Point HelperPoint = sourceElement.TranslatePoint(point, this);
                translatedPoint = this.TranslatePoint(HelperPoint, _currentScrollContentPresenter);
            }
            return translatedPoint;
        }
        
        /// <summary>
        /// erzeugt ein zugehöriges ScrollContentPresenter-Member
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // This stays null until the template is applied, or when the template lacks the part;
            // both public methods then fall back to their defaults.
            _currentScrollContentPresenter = this.GetTemplateChild("PART_ScrollContentPresenter") as ScrollContentPresenter;
        }
        #endregion
    }//: SiCScrollViewerBaseSmallButtons

    /// <summary>
    /// Repräsentiert den ScrollViewer mit links/rechts Buttons. Die Scrollbars (horizontal und vertikal) können dabei auf Visibility = collaps gesetzt werden.
    /// </summary>
    public class SiCScrollViewerBaseSmallButtonsLeftRight : SiCScrollViewerBase
    {
        static SiCScrollViewerBaseSmallButtonsLeftRight()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCScrollViewerBaseSmallButtonsLeftRight), new System.Windows.FrameworkPropertyMetadata(typeof(SiCScrollViewerBaseSmallButtonsLeftRight)));
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public SiCScrollViewerBaseSmallButtonsLeftRight() { }
    }
}
