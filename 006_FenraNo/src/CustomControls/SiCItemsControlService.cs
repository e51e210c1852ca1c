using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Service Klasse für Logik und Eigenschaften der JalraFenCustomControls
    /// </summary>
    public class SiCItemsControlService
    {
        /// <summary>
        /// DependencyProperty, die einem ItemsControl einen GroupStyle hinzufügt
        /// </summary>
        public static readonly DependencyProperty AppendGroupStyleProperty =
            DependencyProperty.RegisterAttached("AppendGroupStyle", typeof(GroupStyle), typeof(SiCItemsControlService),
            new PropertyMetadata(new PropertyChangedCallback(AppendGroupStyleChanged)));

        /// <summary>
        /// Gibt den zuletzte gesetzten GroupeStyle zurück. Diese Property sollte nicht verwendet werden. Es geht hier ausschließlich um das Hinzufügen von GroupStyles.
        /// </summary> 
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        [Description("Gibt den zuletzte gesetzten GroupeStyle zurück. Diese Property sollte nicht verwendet werden. Es geht hier ausschließlich um das Hinzufügen von GroupStyles.")]
        [AttachedPropertyBrowsableForType(typeof(ItemsControl))]
        [Category("Evvovik")]
        public static GroupStyle GetAppendGroupStyle(ItemsControl obj)
        {
            // This returns only the last value assigned; the styles actually in use are in the
            // ItemsControl's GroupStyle collection.
            return (GroupStyle)obj.GetValue(AppendGroupStyleProperty);
        }

        /// <summary>
        /// Fügt den gegebenen GroupStyle hinzu
        /// </summary>
        /// <param name="obj">Das Control auf dem die Eigenschaft gesetzt wurde</param>
        /// <param name="value">Wert der Property</param>
        public static void SetAppendGroupStyle(ItemsControl obj, GroupStyle value)
        {
            obj.SetValue(AppendGroupStyleProperty, value);
        }


        /// <summary>
        /// Wird aufgerufen wenn sich AppendGroupStyle ändert. Fügt den Wert in die property GroupStyle ein.
        /// </summary>
        /// <param name="sender">Das Element auf dem die Eigenschaft ausgelöst wurde</param>
        /// <param name="args">Die ausgelösten eventargs beinhalten die alte und das neue Value.</param>
        private static void AppendGroupStyleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ItemsControl itemsControl = sender as ItemsControl;

            // Any non-ItemsControl owner causes an exception as soon as the value changes.
            if (itemsControl == null)
                throw new InvalidOperationException("Can only add GroupStyle to ItemsControl");

            GroupStyle groupStyleToAdd = args.NewValue as GroupStyle;
            if (groupStyleToAdd != null)
            {
                // Each new non-null value is added to the list, so styles accumulate; assigning
                // null or the same style again removes nothing.
                itemsControl.GroupStyle.Add(groupStyleToAdd);
            }
        }
    }
}
