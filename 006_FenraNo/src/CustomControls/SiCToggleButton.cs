using SiControls.PropertyValidation;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Eine abgeleitete Klasse von ToggleButton -> hinzu kommen weitere Zustände
    /// und dynamische Änderungen im Klick-Verhalten.
    /// </summary>
    public class SiCToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {


        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.IsContentHidden-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.IsContentHidden-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty IsContentHiddenProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.IsContentTextOutside-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.IsContentTextOutside-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty IsContentTextOutsideProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.IsOutsideContentHitTestVisible-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.IsOutsideContentHitTestVisible-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty IsOutsideContentHitTestVisibleProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.IsContentQuadratic-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.IsContentQuadratic-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty IsContentQuadraticProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.AutoToggle-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.AutoToggle-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty AutoToggleProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.StylePattern-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.StylePattern-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty StylePatternProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.ContentGeometry-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.ContentGeometry-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty ContentGeometryProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.ContentGeometryWidth-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.ContentGeometryWidth-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty ContentGeometryWidthProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.ContentGeometryHeight-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.ContentGeometryHeight-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty ContentGeometryHeightProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.ContentText-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.ContentText-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty ContentTextProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.CheckedContent-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.CheckedContent-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty CheckedContentProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.CheckedContentGeometry-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.CheckedContentGeometry-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty CheckedContentGeometryProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.CheckedContentGeometryWidth-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.CheckedContentGeometryWidth-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty CheckedContentGeometryWidthProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.CheckedContentGeometryHeight-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.CheckedContentGeometryHeight-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty CheckedContentGeometryHeightProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.CheckedContentText-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.CheckedContentText-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty CheckedContentTextProperty;

        /// <summary>
        /// Identifiziert die System.Windows.SiControls.CustomControls.SiCToggleButton.CheckedContentAsContent-Eigenschaft -Abhängigkeitseigenschaft.
        /// </summary>
        /// <returns>
        /// Der Bezeichner für die System.Windows.SiControls.CustomControls.SiCToggleButton.CheckedContentAsContent-Eigenschaft.
        ///</returns>
        public static readonly DependencyProperty CheckedContentAsContentProperty;


        /// <summary>
        /// Gibt zurück oder setzt einen Wert, mit dem der komplette Inhalt des Controls ausgeblendet werden kann.
        /// </summary>
        [Description("Gibt zurück oder setzt einen Wert, mit dem der komplette Inhalt des Controls ausgeblendet werden kann.")]
        [Browsable(true), Category("Evvovik")]
        public bool IsContentHidden
        {
            get { return (bool)GetValue(IsContentHiddenProperty); }
            set { SetValue(IsContentHiddenProperty, value); }
        }




        /// <summary>
        /// Gibt zurück oder setzt einen Wert, mit der festgelegt werden kann, ob der ContentText innerhalb des Buttons oder außerhalb dargestellt wird.
        ///  Wenn dieser außerhalb dargestellt wird, kann man trotzdem noch auf den Text klicken und den Button damit betätigen.
        /// </summary>
        [Description("Gibt zurück oder setzt einen Wert, mit der festgelegt werden kann, ob der ContentText innerhalb des Buttons oder außerhalb dargestellt wird. " +
            " Wenn dieser außerhalb dargestellt wird, kann man trotzdem noch auf den Text klicken und den Button damit betätigen.")]
        [Browsable(true), Category("Evvovik")]
        public bool IsContentTextOutside
        {
            get { return (bool)GetValue(IsContentTextOutsideProperty); }
            set { SetValue(IsContentTextOutsideProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt einen Wert, mit dem festgelegt werden kann, ob der ContentText, sollte dieser außerhalb
        /// dargestellt werden, auf HitTests reagiert oder nicht.
        /// </summary>
        [Description("Gibt zurück oder setzt einen Wert, mit dem festgelegt werden kann, ob der ContentText, sollte dieser außerhalb dargestellt werden, auf HitTests reagiert oder nicht.")]
        [Browsable(true), Category("Evvovik")]
        public bool IsOutsideContentHitTestVisible
        {
            get { return (bool)GetValue(IsOutsideContentHitTestVisibleProperty); }
            set { SetValue(IsOutsideContentHitTestVisibleProperty, value); }
        }


        /// <summary>
        /// Gibt zurück oder setzt einen Wert, mit dem festgelegt werden kann, ob der Content-Bereich quadratisch
        /// angezeigt werden soll oder nicht.
        /// </summary>
        [Browsable(true), Category("Evvovik"), Description("Gibt zurück oder setzt einen Wert, mit dem festgelegt werden kann, ob der Content-Bereich quadratisch angezeigt werden soll oder nicht.")]
        public bool IsContentQuadratic
        {
            get { return (bool)GetValue(IsContentQuadraticProperty); }
            set { SetValue(IsContentQuadraticProperty, value); }
        }


        /// <summary>
        /// Gibt zurück oder setzt einen Wert, der die Toggle-Funktionalität sperrt (False) oder nicht (True)>.
        /// </summary>
        [Description("Gibt zurück oder setzt einen Wert, der die Toggle-Funktionalität sperrt (False) oder nicht (True)>.")]
        [Category("Evvovik"), Browsable(true)]
        public bool AutoToggle
        {
            get { return (bool)GetValue(AutoToggleProperty); }
            set { SetValue(AutoToggleProperty, value); }
        }




        /// <summary>
        /// Gibt zurück oder setzt das visuelle Pattern welches dieser ToggleButton annehmen soll.
        /// </summary>
        [Description("Gibt zurück oder setzt das visuelle Pattern welches dieser ToggleButton annehmen soll.")]
        [Browsable(true), Category("Evvovik")]
        public SiEStylePatternToggleButton StylePattern
        {
            get { return (SiEStylePatternToggleButton)GetValue(StylePatternProperty); }
            set { SetValue(StylePatternProperty, value); }
        }



        /// <summary>
        /// Gibt zurück oder setzt die Geometry, die als Flat-Optik dargestellt werden soll. Diese Geometry wird nur angezeigt wenn
        /// die Property Content leer ist.
        /// </summary>
        [Browsable(true), Category("Evvovik"), Description("Gibt zurück oder setzt die Geometry, die als Flat-Optik dargestellt werden soll. Diese Geometry wird nur angezeigt wenn" +
            " die Property Content leer ist.")]
        public Geometry ContentGeometry
        {
            get { return (Geometry)GetValue(ContentGeometryProperty); }
            set { SetValue(ContentGeometryProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt die entsprechende Breite für die ContentGeometry.
        /// </summary>
        [Browsable(true), Category("Evvovik"), Description("Gibt zurück oder setzt die entsprechende Breite für die ContentGeometry.")]
        public double ContentGeometryWidth
        {
            set
            { SetValue(ContentGeometryWidthProperty, value); }
            get { return (double)GetValue(ContentGeometryWidthProperty); }
        }

        /// <summary>
        /// Gibt zurück oder setzt die entsprechende Höhe für die ContentGeometry.
        /// </summary>
        [Description("Gibt zurück oder setzt die entsprechende Höhe für die ContentGeometry.")]
        [Browsable(true), Category("Evvovik")]
        public double ContentGeometryHeight
        {
            set
            { SetValue(ContentGeometryHeightProperty, value); }
            get { return (double)GetValue(ContentGeometryHeightProperty); }
        }

        /// <summary>
        /// Gibt zurück oder setzt einen Text, der neben der ContentGeometry dargestellt werden soll.
        ///  Diese Geometry wird nur angezeigt wenn die Property Content leer ist.
        /// </summary>
        [Browsable(true), Category("Evvovik"), Description("Gibt zurück oder setzt einen Text, der neben der ContentGeometry dargestellt werden soll." +
            "  Diese Geometry wird nur angezeigt wenn die Property Content leer ist. ")]
        public string ContentText
        {
            set
            { SetValue(ContentTextProperty, value); }
            get { return (string)GetValue(ContentTextProperty); }
        }

        /// <summary>
        /// Gibt zurück oder setzt den visuellen Inhalt der angezeigt werden soll, wenn der SiCToggleButton gecheckt ist.
        ///  Wenn der SiCToggleButton nicht gecheckt (unchecked) ist, dann wird der Inhalt aus der Property Content angezeigt.
        /// </summary>
        [Browsable(true), Category("Evvovik"), Description("Gibt zurück oder setzt den visuellen Inhalt der angezeigt werden soll, wenn der SiCToggleButton gecheckt ist." +
            " Wenn der SiCToggleButton nicht gecheckt (unchecked) ist, dann wird der Inhalt aus der Property Content angezeigt.")]
        public object CheckedContent
        {
            get { return GetValue(CheckedContentProperty); }
            set { SetValue(CheckedContentProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt die Geometry, die als Flat-Optik dargestellt werden soll. Diese Geometry wird nur angezeigt wenn
        /// die Property CheckedContent leer ist.
        /// </summary>
        [Browsable(true), Category("Evvovik"), Description("Gibt zurück oder setzt die Geometry, die als Flat-Optik dargestellt werden soll. Diese Geometry wird nur angezeigt wenn" +
                  " die Property CheckedContent leer ist.")]
        public Geometry CheckedContentGeometry
        {
            get { return (Geometry)GetValue(CheckedContentGeometryProperty); }
            set { SetValue(CheckedContentGeometryProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt die entsprechende Breite für die CheckedContentGeometry.
        /// </summary>
        [Browsable(true), Category("Evvovik"), Description("Gibt zurück oder setzt die entsprechende Breite für die CheckedContentGeometry.")]
        public double CheckedContentGeometryWidth
        {
            set
            { SetValue(CheckedContentGeometryWidthProperty, value); }
            get { return (double)GetValue(CheckedContentGeometryWidthProperty); }
        }

        /// <summary>
        /// Gibt zurück oder setzt die entsprechende Höhe für die CheckedContentGeometry.
        /// </summary>
        [Browsable(true), Category("Evvovik"), Description("Gibt zurück oder setzt die entsprechende Höhe für die CheckedContentGeometry.")]
        public double CheckedContentGeometryHeight
        {
            set
            { SetValue(CheckedContentGeometryHeightProperty, value); }
            get { return (double)GetValue(CheckedContentGeometryHeightProperty); }
        }

        /// <summary>
        /// Gibt zurück oder setzt einen Text, der neben der CheckedContentGeometry dargestellt werden soll.
        ///  Diese Geometry wird nur angezeigt wenn die Property CheckedContent leer ist.
        /// </summary>
        [Browsable(true), Category("Evvovik"), Description("Gibt zurück oder setzt einen Text, der neben der CheckedContentGeometry dargestellt werden soll." +
            "  Diese Geometry wird nur angezeigt wenn die Property CheckedContent leer ist. ")]
        public string CheckedContentText
        {
            set
            { SetValue(CheckedContentTextProperty, value); }
            get { return (string)GetValue(CheckedContentTextProperty); }
        }

        /// <summary>
        /// Gibt zurück oder setzt einen Wert, mit dem festgelegt werden kann, ob der CheckedContent mit dem Content gleich gesetzt wird. Default ist false.
        /// </summary>
        [Browsable(true), Category("Evvovik"), Description("Gibt zurück oder setzt einen Wert, mit dem festgelegt werden kann, ob der CheckedContent mit dem Content gleich gesetzt wird. Default ist false.")]
        public bool CheckedContentAsContent
        {
            get { return (bool)GetValue(CheckedContentAsContentProperty); }
            set { SetValue(CheckedContentAsContentProperty, value); }
        }



        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SiCToggleButton"/>-Klasse.
        /// </summary>
        public SiCToggleButton()
        {
        }

        static SiCToggleButton()
        {
            //	Dependency-Property-Stuff
            IsContentHiddenProperty = DependencyProperty.Register("IsContentHidden", typeof(bool), typeof(SiCToggleButton), new FrameworkPropertyMetadata(false));
            // The false defaults keep the content inside the button and visible.
            IsContentTextOutsideProperty = DependencyProperty.Register("IsContentTextOutside", typeof(bool), typeof(SiCToggleButton), new FrameworkPropertyMetadata(false));
            // The outside text reacts to hit tests by default, so clicking it works the button.
            IsOutsideContentHitTestVisibleProperty = DependencyProperty.Register("IsOutsideContentHitTestVisible", typeof(bool), typeof(SiCToggleButton), new FrameworkPropertyMetadata(true));
            IsContentQuadraticProperty = DependencyProperty.Register("IsContentQuadratic", typeof(bool), typeof(SiCToggleButton), new FrameworkPropertyMetadata(false));
            // AutoToggle defaults to true, so the control behaves like a plain ToggleButton until
            // locking is asked for.
            AutoToggleProperty = DependencyProperty.Register("AutoToggle", typeof(bool), typeof(SiCToggleButton), new FrameworkPropertyMetadata(true));
            StylePatternProperty = DependencyProperty.Register("StylePattern", typeof(SiEStylePatternToggleButton), typeof(SiCToggleButton), new FrameworkPropertyMetadata(SiEStylePatternToggleButton.Default));
            // ContentGeometry and CheckedContentGeometry default to null, which means no icon
            // geometry is set.
            ContentGeometryProperty = DependencyProperty.Register("ContentGeometry", typeof(Geometry), typeof(SiCToggleButton));
            // Icon width and height default to 15. None of the content properties have change
            // callbacks, so any effect they have on the look comes from the default style alone.
            ContentGeometryWidthProperty = DependencyProperty.Register("ContentGeometryWidth", typeof(double), typeof(SiCToggleButton), new FrameworkPropertyMetadata(15.0d));
            ContentGeometryHeightProperty = DependencyProperty.Register("ContentGeometryHeight", typeof(double), typeof(SiCToggleButton), new FrameworkPropertyMetadata(15.0d));
            ContentTextProperty = DependencyProperty.Register("ContentText", typeof(string), typeof(SiCToggleButton));
            // CheckedContent has no default, and nothing in this class copies Content into it.
            // CheckedContentAsContent is only read by the template.
            CheckedContentProperty = DependencyProperty.Register("CheckedContent", typeof(object), typeof(SiCToggleButton));
            CheckedContentGeometryProperty = DependencyProperty.Register("CheckedContentGeometry", typeof(Geometry), typeof(SiCToggleButton));
            CheckedContentGeometryWidthProperty = DependencyProperty.Register("CheckedContentGeometryWidth", typeof(double), typeof(SiCToggleButton), new FrameworkPropertyMetadata(15.0d));
            CheckedContentGeometryHeightProperty = DependencyProperty.Register("CheckedContentGeometryHeight", typeof(double), typeof(SiCToggleButton), new FrameworkPropertyMetadata(15.0d));
            CheckedContentTextProperty = DependencyProperty.Register("CheckedContentText", typeof(string), typeof(SiCToggleButton));
            CheckedContentAsContentProperty = DependencyProperty.Register("CheckedContentAsContent", typeof(bool), typeof(SiCToggleButton), new FrameworkPropertyMetadata(false));

            // Das um des Kontrollelement herum gesetzte Style wird auf SiCToggleButton gesetzt, da das Default Styling das Control auch in anderen Applikationen sichtbar machen soll...
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCToggleButton), new FrameworkPropertyMetadata(typeof(SiCToggleButton)));
        }

        /// <summary>
        /// Schaltet den Zustand nur um, wenn AutoToggle gesetzt ist.
        /// </summary>
        protected override void OnToggle()
        {
            // With AutoToggle false a click leaves IsChecked as it is. Click and Command still
            // fire, because only the state switch is skipped. Setting IsChecked from code or a
            // binding is not affected.
            if (AutoToggle)
            {
                base.OnToggle();
            }
        }
    }
}
