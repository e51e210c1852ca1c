using System;
using System.Windows;
using System.Windows.Input;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Service Klasse für Logik und Eigenschaften der JalraFenCustomControls
    /// </summary>
    public static class SiCFrameworkElementService
    {
        /// <summary>
        /// This holds only a bool flag with no change callback, so any effect comes from styles
        /// that read it.
        /// </summary>
        public static readonly DependencyProperty PreventVisualEnabledStackingProperty =
            DependencyProperty.RegisterAttached("PreventVisualEnabledStacking", typeof(bool), typeof(SiCFrameworkElementService), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gibt einen Wert zurück, der festlegt, ob der Enabled-State bei mehreren verschachtelten Controls einfach visuell sichtbar sein soll
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        [System.ComponentModel.Category("Evvovik")]
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        [System.ComponentModel.Description("Gibt einen Wert zurück, der festlegt, ob der Enabled-State bei mehreren verschachtelten Controls einfach visuell sichtbar sein soll")]
        public static bool GetPreventVisualEnabledStacking(FrameworkElement obj)
        {
            return (bool)obj.GetValue(PreventVisualEnabledStackingProperty);
        }

        /// <summary>
        /// Setzt den Wert zurück, der festlegt, ob der Enabled-State bei mehreren verschachtelten Controls einfach visuell sichtbar sein soll
        /// </summary>
        /// <param name="obj">Control auf dem die Eigenschaft gesetzt wird</param>
        /// <param name="value">Neuer Wert</param>
        public static void SetPreventVisualEnabledStacking(FrameworkElement obj, bool value)
        {
            obj.SetValue(PreventVisualEnabledStackingProperty, value);
        }

        public static readonly DependencyProperty AppendInputBindingsProperty =
            DependencyProperty.RegisterAttached("AppendInputBindings", typeof(InputBindingCollection), typeof(SiCFrameworkElementService), 
            new PropertyMetadata(new PropertyChangedCallback(AppendInputBindingsPropertyChanged)));

        /// <summary>
        /// AttachedPropertyBrowsableForChildren makes the property appear in the designer on child
        /// elements.
        /// </summary>
        [AttachedPropertyBrowsableForChildren]
        public static InputBindingCollection GetAppendInputBindings(FrameworkElement obj)
        {
            return (InputBindingCollection)obj.GetValue(AppendInputBindingsProperty);
        }

        public static void SetAppendInputBindings(FrameworkElement obj, InputBindingCollection value)
        {
            obj.SetValue(AppendInputBindingsProperty, value);
        }

        private static void AppendInputBindingsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;

            // The callback runs for any DependencyObject, so it rejects non-FrameworkElements
            // explicitly.
            if (frameworkElement == null)
                throw new InvalidOperationException("Can only add InputBindingCollection to Frameworkelement");

            InputBindingCollection inputBindingCollection = args.NewValue as InputBindingCollection;
            if (inputBindingCollection != null)
            {
                // Despite the name, the element's existing InputBindings are replaced, not
                // appended to, whenever a non-null collection is assigned.
                frameworkElement.InputBindings.Clear();

                // A null new value leaves the current bindings in place, including those copied
                // earlier.
                frameworkElement.InputBindings.AddRange(inputBindingCollection);
            }
        }
    }
}
