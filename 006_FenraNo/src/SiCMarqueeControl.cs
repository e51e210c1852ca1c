/*
 * A ContentControl whose only behaviour is selecting its default style from the theme by its own
 * type.
 */
using System.Windows.Controls;

namespace FenraNo
{
    public class SiCMarqueeControl : ContentControl
    {
        static SiCMarqueeControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCMarqueeControl), new System.Windows.FrameworkPropertyMetadata(typeof(SiCMarqueeControl)));
        }
    }
}
