using System.ComponentModel;
using System.Windows;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Service Klasse für die Logik des Separators.
    /// </summary>
    public static class SiCSeparatorService
    {
        #region AttachableDependencyProperties

        /// <summary>
        /// DependencyProperty, die angibt ob die Seiten ausgefadet werden sollen, wenn der Separator ein Separator
        /// hat.
        /// </summary>
        public static readonly DependencyProperty IsFadedProperty =
            DependencyProperty.RegisterAttached("IsFaded", typeof(bool), typeof(SiCSeparatorService), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// DependencyProperty die angibt zu wie viel Prozent vom gesamten Separator die Seiten ausgefadet werden sollen.
        /// In Prozent also z.B. 0,25 --> 25% In Abstandseinheiten ist das vom Abstand her also gleich ein Viertel vom gesamten Abstand des Separators links bzw. rechts.
        /// </summary>
        public static readonly DependencyProperty FadeFactorProperty =
            DependencyProperty.RegisterAttached("FadeFactor", typeof(double), typeof(SiCSeparatorService), new FrameworkPropertyMetadata(0.5d));

        /// <summary>
        /// DependencyProperty die angibt ob der Separator im Allgemeinen sichtbar ist.
        /// </summary>
        public static readonly DependencyProperty IsVisibleProperty =
                    DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(SiCSeparatorService), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Gibt einen Wert zurück, der festlegt ob die Ränder des Separator ausgefaded werden.
        /// </summary>
        /// <param name="obj">Das Separator auf dem die Eigenschaft gesetzt wurde</param>
        [Category("Evvovik")]
        [Description("Gibt einen Wert zurück, der festlegt ob die Ränder des Separator ausgefaded werden.")]
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static bool GetIsFaded(FrameworkElement obj)
        {
            // These three separator properties are stored without any callbacks, so separator
            // templates must read them to have any effect.
            return (bool)obj.GetValue(IsFadedProperty);
        }

        /// <summary>
        /// Setzt einen neuen Wert zurück, der festlegt ob die Ränder des Separator ausgefaded werden.
        /// </summary>
        /// <param name="obj">Das Separator auf dem die Eigenschaft gesetzt wird</param>
        /// <param name="value">Der Wert, der gesetzt werden soll.</param>
        public static void SetIsFaded(FrameworkElement obj, bool value)
        {
            obj.SetValue(IsFadedProperty, value);
        }

        /// <summary>
        /// Gibt den Wert zurück der angibt, zu wie viel Prozent vom gesamten Separator die Seiten ausgefadet werden sollen.
        /// In Abstandseinheiten ist das vom Abstand her also gleich ein Viertel vom gesamten Abtand des Separators links bzw. rechts, wenn ein Wert von 0,25 ==> 25% zurückgegeben wird.
        /// </summary>
        /// <param name="obj">Das Separator auf dem die Eigenschaft gesetzt wurde</param>
        [Description("Gibt einen Faktor von 0 - 1 in % zurück, der angibt zu wieviel Prozent an den Seiten gefadet werden soll. Default ist 0,5 --> 50%.")]
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        [Category("Evvovik")]
        public static double GetFadeFactor(FrameworkElement obj)
        {
            // This is a fraction, not a percentage: with the default of 0.5 and a 200-wide
            // separator, 100 units on each side would be faded; no range check is enforced.
            return (double)obj.GetValue(FadeFactorProperty);
        }

        /// <summary>
        /// Setzt einen neuen Wert, der zu wie viel Prozent vom gesamten Separator die Seiten ausgefadet werden sollen.
        /// Bsp. bei einem Wert von 0,25 wird von die Seiten auf einer Breite von 25 % vom gesamten Separator ausgefadet.
        /// </summary>
        /// <param name="obj">Das Separator auf dem die Eigenschaft gesetzt wird</param>
        /// <param name="value">Der Wert, der gesetzt werden soll</param>
        public static void SetFadeFactor(FrameworkElement obj, double value)
        {
            obj.SetValue(FadeFactorProperty, value);
        }

        /// <summary>
        /// Gibt einen Wert zurück, der festlegt ob der Separator sichtbar ist.
        /// </summary>
        /// <param name="obj">Das Separator auf dem die Eigenschaft gesetzt wurde</param>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        [Description("Gibt einen Wert zurück, der festlegt ob der Separator sichtbar ist.")]
        [Category("Evvovik")]
        public static bool GetIsVisible(FrameworkElement obj)
        {
            // This is separate from UIElement.IsVisible, which it does not change.
            return (bool)obj.GetValue(IsVisibleProperty);
        }

        /// <summary>
        /// Setzt einen neuen Wert zurück, der festlegt ob der Separator sichtbar ist.
        /// </summary>
        /// <param name="obj">Das Separator auf dem die Eigenschaft gesetzt wurde</param>
        /// <param name="value">Wert, der gesetzt werden soll</param>
        public static void SetIsVisible(FrameworkElement obj, bool value)
        {
            obj.SetValue(IsVisibleProperty, value);
        }
        #endregion
    }
}
