/*
 * Subclasses SiCScrollViewerBase without adding any behavior, changing only which default style
 * WPF applies to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenraNo
{
    public class SiCScrollViewerBaseHugeButtons : SiCScrollViewerBase
    {
        static SiCScrollViewerBaseHugeButtons()
        {
            // Keying the default style by this type makes WPF look up a theme style for this class
            // rather than the base class's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCScrollViewerBaseHugeButtons), new FrameworkPropertyMetadata(typeof(SiCScrollViewerBaseHugeButtons)));
        }

        public SiCScrollViewerBaseHugeButtons()
            : base()
        {

        }
    }
}
