/*
 * A ListBoxItem used as the container for each dot in SiCDotPresenter, adding a DotColor
 * dependency property that a style can read to colour the dot. Its static constructor registers
 * the property with the default SiEDotPresenterItemColor.Unkown. It also points the default style
 * key at this type, so a style keyed by the type supplies its look.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FenraNo.DotScrollbar
{
    public class SiCDotPresenterItem : ListBoxItem
    {
        public static readonly DependencyProperty DotColorProperty;

        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt die Farbe in der dieser Punkt angezeigt werden soll.")]
        public SiEDotPresenterItemColor DotColor
        {
            get
            {
                return (SiEDotPresenterItemColor)this.GetValue(DotColorProperty);
            }
            set
            {
                this.SetValue(DotColorProperty, value);
            }
        }
        static SiCDotPresenterItem()
        {
            DotColorProperty = DependencyProperty.Register("DotColor", typeof(SiEDotPresenterItemColor),
                                                            typeof(SiCDotPresenterItem),
                                                            new FrameworkPropertyMetadata(SiEDotPresenterItemColor.Unkown));
            
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCDotPresenterItem), 
                                                    new FrameworkPropertyMetadata(typeof(SiCDotPresenterItem)));
        }
    }
}
