using FenraNo.CustomEventArgs;
using FenraNo.Utilities;
using FenraNo.Utilities.Conversions;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Spezial-Implementierung einen Expanders inkl. optischem Pattern und einfach bedienbarem ExpanderButton
    /// </summary>
    public class SiCExpander : Expander
    {
        /// <summary>
        /// Gibt zurück oder setzt das visuelle Pattern welches dieser Expander annehmen soll.
        /// </summary>
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt das visuelle Pattern welches dieser Expander annehmen soll.")]
        [Browsable(true)]
        public SiEStylePatternExpander StylePattern
        {
            get { return (SiEStylePatternExpander)GetValue(StylePatternProperty); }
            set { SetValue(StylePatternProperty, value); }
        }

        /// <summary>
        /// Identifiziert die <see cref="StylePattern" />-Dependency-Property.
        /// </summary>
        public static readonly DependencyProperty StylePatternProperty =
            DependencyProperty.Register("StylePattern", typeof (SiEStylePatternExpander), typeof (SiCExpander),
                new FrameworkPropertyMetadata(SiEStylePatternExpander.Default));


        /// <summary>
        /// Gibt zurück oder setzt die horizontale Ausrichtung speziell für den ExpandButton. 
        /// </summary>
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt die horizontale Ausrichtung speziell für den ExpandButton. ")]
        [Browsable(true)]
        public HorizontalAlignment ExpandButtonHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(ExpandButtonHorizontalAlignmentProperty); }
            set { SetValue(ExpandButtonHorizontalAlignmentProperty, value); }
        }

        /// <summary>
        /// Identifiziert die <see cref="ExpandButtonHorizontalAlignment" />-Dependency-Property.
        /// </summary>
        public static readonly DependencyProperty ExpandButtonHorizontalAlignmentProperty =
            DependencyProperty.Register("ExpandButtonHorizontalAlignment", typeof (HorizontalAlignment), typeof (SiCExpander),
                new FrameworkPropertyMetadata(HorizontalAlignment.Left));

        /// <summary>
        /// Gibt zurück oder setzt eine Margin speziell für den ExpandButton.
        /// </summary>
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt eine Margin speziell für den ExpandButton.")]
        [Browsable(true)]
        public Thickness ExpandButtonMargin
        {
            get { return (Thickness)GetValue(ExpandButtonMarginProperty); }
            set { SetValue(ExpandButtonMarginProperty, value); }
        }

        /// <summary>
        /// Identifiziert die <see cref="ExpandButtonMargin" />-Dependency-Property.
        /// </summary>
        public static readonly DependencyProperty ExpandButtonMarginProperty =
            DependencyProperty.Register("ExpandButtonMargin", typeof(Thickness), typeof(SiCExpander),
                new FrameworkPropertyMetadata(new Thickness(0)));


        /// <summary>
        /// Without this override the expander would keep the base Expander template, which ignores
        /// StylePattern and the ExpandButton properties.
        /// </summary>
        static SiCExpander()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style
            //that is different than its base class.
            //This style is defined in themes\SiCExpander.xaml
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCExpander),
                new FrameworkPropertyMetadata(typeof(SiCExpander)));
        }
    }
}
