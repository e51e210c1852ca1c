using SiControls.PropertyValidation;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// PreView - Ableitung von TextBlock mit zusätzlichen Features.
    /// </summary>
    public class SiCTextBlock : TextBlock
    {


        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCTextBlock.DisabledOpacity-Eigenschaft-Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCTextBlock.DisabledOpacity-Eigenschaft.
        /// </returns>
        public static readonly DependencyProperty DisabledOpacityProperty;


        /// <summary>
        ///  Gibt zurück oder setzt die Opacity, die gesetzt werden soll, wenn der SiCTextBlock IsEnabled=false gesetzt hat.
        /// </summary>
        [Description("Gibt zurück oder setzt die Opacity, die gesetzt werden soll, wenn der SiCTextBlock IsEnabled=false gesetzt hat.")]
        [Browsable(true), Category("Evvovik")]
        public double DisabledOpacity
        {
            get { return (double)GetValue(DisabledOpacityProperty); }
            set { SetValue(DisabledOpacityProperty, value); }
        }



        private static void DisabledOpacityPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SiCTextBlock textBlock = sender as SiCTextBlock;

            if (textBlock != null)
            {
                // Opacity has to be coerced again, or a new DisabledOpacity would only take effect
                // at the next IsEnabled change.
                textBlock.CoerceValue(OpacityProperty);
            }
        }

        /// <summary>
        /// Rule: an enabled text block gets 1. A disabled one gets DisabledOpacity, unless
        /// PreventVisualEnabledStacking is set and the parent is not an enabled UIElement; then it
        /// gets 1. A non-SiCTextBlock keeps the base value.
        /// </summary>
        private static object OpacityPropertyCoerceValue(DependencyObject d, object baseValue)
        {
            // Zunächst wird geprüft ob es sich im obigen Element um einen SiCTextBlock handelt
            SiCTextBlock textBlock = d as SiCTextBlock;

            // anschließend wird der übergebene baseValue in ein double-Wert konvertiert)
            double value = (double)baseValue;

            // Es wird geprüft mit welchem Wert die Opacity Property des SiCTextBlocks gesetzt ist.
            if (textBlock != null)
            {
                // Jetzt wird geprüft ob der TextBlock enabled ist oder nicht.
                if (!textBlock.IsEnabled)
                {
                    // Es wird geprüft ob das Parent-Element des TextBlocks eingeschaltet ist.
                    UIElement parent = textBlock.Parent as UIElement;

                    // Es wird geprüft ob das Element seinen disabled Zustand und der elementeigenen Opacity weitergeben soll.
                    bool prevent = (bool)textBlock.GetValue(SiCFrameworkElementService.PreventVisualEnabledStackingProperty);

                    // wenn die Bedingung true ist
                    if ((parent != null && parent.IsEnabled) || !prevent)
                    {
                        // wird disabledOpacity gesetzt
                        value = textBlock.DisabledOpacity;
                    }
                    else
                    {
                        // ist das Parent-Element aber disabled dann soll der TextBlock die Opacity vom Parent übernehmen
                        value = 1;
                    }
                }
                else
                {
                    // der TextBlock ist enabled und bekommt damit die Opacity zurück gesetzt.
                    value = 1;
                }

            }

            return value;
        }


        private static void IsEnabledPropertyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SiCTextBlock textBlock = sender as SiCTextBlock;

            if (textBlock != null)
            {
                // IsEnabled also changes when an ancestor is enabled or disabled, so Opacity is
                // recalculated on every such change.
                textBlock.CoerceValue(SiCTextBlock.OpacityProperty);
            }
        }






        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SiCTextBlock"/>-Klasse.
        /// </summary>
        public SiCTextBlock()
            : base()
        {
            // Lets the tooltip explain why the text is dimmed even while it is disabled.
            ToolTipService.SetShowOnDisabled(this, true);
            Loaded += SiCTextBlock_Loaded;
        }

        static SiCTextBlock()
        {
            // Register Dependency Property ...
            DisabledOpacityProperty = DependencyProperty.Register("DisabledOpacity", typeof(double), typeof(SiCTextBlock), new FrameworkPropertyMetadata(1.0d, new PropertyChangedCallback(SiCTextBlock.DisabledOpacityPropertyChanged)));


            // Das um des Kontrollelement herum gesetzte Style wird auf SiCTextBlock gesetzt, da das Default Styling das Control auch in anderen Applikationen sichtbar machen soll...
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCTextBlock), new FrameworkPropertyMetadata(typeof(SiCTextBlock)));
            // Opacity on this type always runs through OpacityPropertyCoerceValue. A value set
            // directly on Opacity is therefore replaced by 1 or by DisabledOpacity and never shows
            // up as it was set.
            OpacityProperty.OverrideMetadata(typeof(SiCTextBlock), new FrameworkPropertyMetadata(null, new CoerceValueCallback(OpacityPropertyCoerceValue)));
            // Bei der IsEnabledProperty wird eine PropertyChanged-Callback Methode benötigt.
            IsEnabledProperty.OverrideMetadata(typeof(SiCTextBlock), new FrameworkPropertyMetadata(new PropertyChangedCallback(SiCTextBlock.IsEnabledPropertyPropertyChanged), null));

        }

        private void SiCTextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            // The parent is only known once the element sits in the tree, so the first coercion
            // that can see it happens here.
            CoerceValue(OpacityProperty);
        }
    }
}
