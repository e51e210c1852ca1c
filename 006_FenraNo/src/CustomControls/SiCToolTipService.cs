using System.ComponentModel;
using System.Windows;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// These four tooltip properties only store values with no callbacks; the dimming itself is
    /// applied by code or styles that read them.
    /// </summary>
    public static class SiCToolTipService
    {
        /// <summary>
        /// Animation-Duration of the fade-out Animation
        /// </summary>
        public static readonly DependencyProperty DimAnimationDurationProperty =
            DependencyProperty.RegisterAttached("DimAnimationDuration", typeof (double), typeof (SiCToolTipService), new FrameworkPropertyMetadata(250.0));

        /// <summary>
        /// Should the Opacity-Change to Lower-Opacity be animated?
        /// </summary>
        public static readonly DependencyProperty IsDimAnimatedProperty =
            DependencyProperty.RegisterAttached("IsDimAnimated", typeof (bool), typeof (SiCToolTipService), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// if true, this FrameworkElement will be lowered in opacity if showing a tooltip
        /// </summary>
        public static readonly DependencyProperty DimOnToolTipProperty =
            DependencyProperty.RegisterAttached("DimOnToolTip", typeof(bool), typeof(SiCToolTipService), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Opacity to set if Tooltip is displayed.
        /// </summary>
        public static readonly DependencyProperty DimOpacityProperty =
            DependencyProperty.RegisterAttached("DimOpacity", typeof(double), typeof(SiCToolTipService), new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Gibt die Zeit in Millisekunden zurück, die für die Fade-Out Animation vorgesehen ist.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        [Category("Evvovik")]
        [Description("Gibt die Zeit in Millisekunden zurück, die für die Fade-Out Animation vorgesehen ist.")]
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static double GetDimAnimationDuration(FrameworkElement obj)
        {
            return (double)obj.GetValue(DimAnimationDurationProperty);
        }

        /// <summary>
        /// Setzt einen neuen Wert für die Animationsdauer.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        /// <param name="value">Neuer Wert der Property</param>
        public static void SetDimAnimationDuration(FrameworkElement obj, double value)
        {
            // There is no validation, so negative durations are stored as given.
            obj.SetValue(DimAnimationDurationProperty, value);
        }

        /// <summary>
        /// Gibt einen Wert zurück, der festlegt, ob das Dimmen animiert werden soll.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        [Category("Evvovik")]
        [Description("Gibt einen Wert zurück, der festlegt, ob das Dimmen animiert werden soll.")]
        public static bool GetIsDimAnimated(FrameworkElement obj)
        {
            return (bool)obj.GetValue(IsDimAnimatedProperty);
        }

        /// <summary>
        /// Setzt einen neuen Wert zurück, ob das das Dimmen animiert werden soll.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        /// <param name="value">Neuer Wert, der gesetzt werden soll</param>
        public static void SetIsDimAnimated(FrameworkElement obj, bool value)
        {
            obj.SetValue(IsDimAnimatedProperty, value);
        }

        /// <summary>
        /// Gibt einen Wert zurück, der festlegt, ob das entsprechende Control ausgeblendet werden soll falls es von einem SiCToolTip überlagert wird.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        [Category("Evvovik")]
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        [Description("Gibt einen Wert zurück, der festlegt, ob das entsprechende Control ausgeblendet werden soll falls es von einem SiCToolTip überlagert wird.")]
        public static bool GetDimOnToolTip(FrameworkElement obj)
        {
            return (bool)obj.GetValue(DimOnToolTipProperty);
        }

        /// <summary>
        /// Setzt einen neuen Wert, ob das entsprechende Control ausgeblendet werden soll falls es von einem SiCToolTip überlagert wird.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wird</param>
        /// <param name="value">Neuer Wert der Property</param>
        public static void SetDimOnToolTip(FrameworkElement obj, bool value)
        {
            obj.SetValue(DimOnToolTipProperty, value);
        }

        /// <summary>
        /// Gibt die Opazität zurück, die gesetzt werden soll, wenn das entsprechende Control durch ein SiCToolTip überlagert wird.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        [Category("Evvovik")]
        [Description("Gibt die Opazität zurück, die gesetzt werden soll, wenn das entsprechende Control durch ein SiCToolTip überlagert wird.")]
        public static double GetDimOpacity(FrameworkElement obj)
        {
            return (double)obj.GetValue(DimOpacityProperty);
        }

        /// <summary>
        /// Setzt einen neuen Wert, der die Opazität angibt, die gesetzt werden soll, wenn das entsprechende Control durch ein SiCToolTip überlagert wird.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        /// <param name="value">Neuer Wert der Property</param>
        public static void SetDimOpacity(FrameworkElement obj, double value)
        {
            // Opacity is normally in the range 0 to 1, but no coercion is applied here.
            obj.SetValue(DimOpacityProperty, value);
        }
    }
}
