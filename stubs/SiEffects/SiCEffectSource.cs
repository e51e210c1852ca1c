// Stands in for the effects renderer of another product (see SiCEffectsHelper.cs).
using System.Windows;

namespace SiEffects
{
    /// <summary>
    /// An element an effect layer draws, with the opacity it is drawn with.
    /// </summary>
    public class SiCEffectSource
    {
        public SiCEffectSource(FrameworkElement sourceFrameworkElement, double opacity, object tag)
        {
            SourceFrameworkElement = sourceFrameworkElement;
            Opacity = opacity;
            Tag = tag;
        }

        public FrameworkElement SourceFrameworkElement { get; private set; }

        public double Opacity { get; private set; }

        public object Tag { get; private set; }
    }
}
