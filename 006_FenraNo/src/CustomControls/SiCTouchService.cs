using System.ComponentModel;
using System.Windows;
using FenraNo.Utility;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Service Klasse für Logik und Eigenschaften der JalraFenCustomControls
    /// </summary>
    public static class SiCTouchService
    {
        /// <summary>
        /// DependencyProperty, die angibt, ob das jeweilige Element einen größeren Interaktionsbereich für Touch-Displays haben soll.
        /// </summary>
        public static readonly DependencyProperty IsTouchableProperty =
            DependencyProperty.RegisterAttached("IsTouchable", typeof (bool), typeof (SiCTouchService),
                                                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gibt einen Wert zurück, der festlegt, ob das jeweilige Element einen größeren Interaktionsbereich für Touch-Displays haben soll.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        [Description("Gibt einen Wert zurück, der festlegt, ob das jeweilige Element einen größeren Interaktionsbereich für Touch-Displays haben soll.")]
        [Category("Evvovik")]
        public static bool GetIsTouchable(FrameworkElement obj)
        {
            return (bool) obj.GetValue(IsTouchableProperty);
        }

        /// <summary>
        /// Setzt einen neuen Wert zurück, ob das jeweilige Element einen größeren Interaktionsbereich für Touch-Displays haben soll.
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        /// <param name="value">Der neue Wert der Property</param>
        public static void SetIsTouchable(FrameworkElement obj, bool value)
        {
            obj.SetValue(IsTouchableProperty, value);
        }
    }
}
