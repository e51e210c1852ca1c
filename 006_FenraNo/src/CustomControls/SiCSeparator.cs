/*
 * Implements a WPF separator line whose stroke can fade to transparent at both ends and which
 * carries connector settings and two events. The fade is a chain of coercions. Changing
 * orientation, IsFaded or FadeFactor re-coerces the two computed offsets. Any change to those
 * offsets, to the colors, to orientation or to IsFaded then re-coerces PrimaryStroke and
 * SecondaryStroke from OnPropertyChanged. While IsFaded is true, the stroke coercions replace
 * whatever brush was set with a four-stop gradient; while it is false, they hand back the brush
 * that was set. The visual tree comes from the theme style found through the overridden
 * DefaultStyleKey.
 */
using FenraNo.CustomControls.Shapes;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Stellt eine Line bereit, an der ein Connector (wie z.B. ein Nubsi) angeheftet ist.
    /// </summary>
    [TemplatePart(Name = TemplatePartNameMainPanel, Type = typeof(Panel))]
    public class SiCSeparator : Separator, SiIConnectorTarget
    {
        /// <summary>
        /// Name used by the TemplatePart attribute. A control template for this type is expected to
        /// contain a Panel with this name.
        /// </summary>
        private const string TemplatePartNameMainPanel = "PART_MainPanel";

        /// <summary>
        /// Identifies the CurrentOrientation dependency property.
        /// </summary>
        public static readonly DependencyProperty CurrentOrientationProperty;

        /// <summary>
        /// Identifies the IsFaded dependency property.
        /// </summary>
        public static readonly DependencyProperty IsFadedProperty;

        /// <summary>
        /// Identifies the FadeFactor dependency property.
        /// </summary>
        public static readonly DependencyProperty FadeFactorProperty;

        /// <summary>
        /// Identifies the ComputedFadeStartOffset dependency property.
        /// </summary>
        public static readonly DependencyProperty ComputedFadeStartOffsetProperty;

        /// <summary>
        /// Identifies the ComputedFadeEndOffset dependency property.
        /// </summary>
        public static readonly DependencyProperty ComputedFadeEndOffsetProperty;

        /// <summary>
        /// Identifies the CurrentArrowFillStrategy dependency property.
        /// </summary>
        public static readonly DependencyProperty CurrentArrowFillStrategyProperty;

        /// <summary>
        /// Identifies the PrimaryColor dependency property.
        /// </summary>
        public static readonly DependencyProperty PrimaryColorProperty;

        /// <summary>
        /// Identifies the PrimaryStroke dependency property.
        /// </summary>
        public static readonly DependencyProperty PrimaryStrokeProperty;

        /// <summary>
        /// Identifies the SecondaryColor dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryColorProperty;

        /// <summary>
        /// Identifies the SecondaryStroke dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryStrokeProperty;

        /// <summary>
        /// Identifies the ArrowFillColor dependency property.
        /// </summary>
        public static readonly DependencyProperty ArrowFillColorProperty;

        /// <summary>
        /// Identifies the MaxGlowRadius dependency property.
        /// </summary>
        public static readonly DependencyProperty MaxGlowRadiusProperty;

        /// <summary>
        /// Identifies the MaxGlowSpread dependency property.
        /// </summary>
        public static readonly DependencyProperty MaxGlowSpreadProperty;

        /// <summary>
        /// Identifies the ConnectorDirection dependency property.
        /// </summary>
        public static readonly DependencyProperty ConnectorDirectionProperty;

        /// <summary>
        /// Identifies the ConnectorPoint dependency property.
        /// </summary>
        public static readonly DependencyProperty ConnectorPointProperty;
       
        /// <summary>
        /// Gibt zurück oder setzt die Ausrichtung des Separators. Default ist Vertical.
        /// </summary>
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt die Ausrichtung des Separators. Default ist Vertical.")]
        public Orientation CurrentOrientation
        {
            get
            {
                return (Orientation)GetValue(CurrentOrientationProperty);
            }
            set
            {
                SetValue(CurrentOrientationProperty, value);
            }
        }
        
        /// <summary>
        /// Re-coerces both computed offsets after the orientation changes. The offset coercions do
        /// not read orientation, so the offsets keep their values here. The stroke rebuild for the
        /// new orientation comes from OnPropertyChanged, which also lists
        /// CurrentOrientationProperty.
        /// </summary>
        private static void CurrentOrientationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var separator = sender as SiCSeparator;
            if (separator != null && args.NewValue != null)
            {
                separator.CoerceValue(SiCSeparator.ComputedFadeStartOffsetProperty);
                separator.CoerceValue(SiCSeparator.ComputedFadeEndOffsetProperty);
            }
        }
        
        /// <summary>
        /// Gibt zurück oder setzt einen Wert, der festlegt ob die Ränder des Separator ausgefaded werden oder nicht. Default ist False.
        /// </summary>
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt einen Wert, der festlegt ob die Ränder des Separator ausgefaded werden oder nicht. Default ist False.")]
        public bool IsFaded
        {
            get
            {
                return (bool)GetValue(IsFadedProperty);
            }
            set
            {
                SetValue(IsFadedProperty, value);
            }
        }

        /// <summary>
        /// Turning IsFaded on or off switches the offsets between the fixed pair 0 and 1 and the
        /// pair based on FadeFactor, so both are re-coerced here. The strokes follow through
        /// OnPropertyChanged, which reacts to IsFaded itself and to any offset that actually
        /// changed.
        /// </summary>
        private static void IsFadedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var separator = sender as SiCSeparator;
            if (separator != null && args.NewValue != null)
            {
                separator.CoerceValue(SiCSeparator.ComputedFadeStartOffsetProperty);
                separator.CoerceValue(SiCSeparator.ComputedFadeEndOffsetProperty);
            }
        }
       
        /// <summary>
        /// Gibt zurück oder setzt einen Faktor von 0 - 1 in %, der angibt zu wieviel Prozent an den Seiten gefadet werden soll. Default ist 0,5 --> 50%.
        /// </summary>
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt einen Faktor von 0 - 1 in %, der angibt zu wieviel Prozent an den Seiten gefadet werden soll. Default ist 0,5 --> 50%.")]
        public double FadeFactor
        {
            get
            {
                return (double)GetValue(FadeFactorProperty);
            }
            set
            {
                SetValue(FadeFactorProperty, value);
            }
        }

        /// <summary>
        /// WPF passes the already clamped FadeFactor, so the offsets are recomputed from a value
        /// inside 0 to 1. While IsFaded is false, the recomputation still yields 0 and 1 and
        /// nothing visible changes.
        /// </summary>
        private static void FadeFactorPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var separator = sender as SiCSeparator;
            if (separator != null && args.NewValue != null)
            {
                separator.CoerceValue(SiCSeparator.ComputedFadeStartOffsetProperty);
                separator.CoerceValue(SiCSeparator.ComputedFadeEndOffsetProperty);
            }
        }

        /// <summary>
        /// Clamps FadeFactor into 0 to 1 before it becomes the effective value: 1.4 becomes 1, -0.2
        /// becomes 0, and 0.3 passes unchanged. The caller's value is kept as the base value, but
        /// reading the property returns the clamped number.
        /// </summary>
        private static object FadeFactorCoerceValue(DependencyObject sender, object baseValue)
        {
            var bv = (double)baseValue;
            if (bv < 0)
            {
                bv = 0;
            }
            else if (bv > 1)
            {
                bv = 1;
            }
            return bv;
        }

        /// <summary>
        /// Gibt den StartOffset zurück, der auf Basis des FadeFactors für einen Gradienten berechnet wurde.
        /// </summary>
        [Category("Evvovik")]
        [Browsable(false)]
        [Description("Gibt den StartOffset zurück, der auf Basis des FadeFactors für einen Gradienten berechnet wurde.")]
        public double ComputedFadeStartOffset
        {
            get
            {
                return (double)GetValue(ComputedFadeStartOffsetProperty);
            }
        }

        /// <summary>
        /// Ignores the base value and derives the start offset from IsFaded and FadeFactor alone,
        /// so whenever coercion runs, the effective value is what this method computes. Unfaded it
        /// is 0. Faded it is half the factor: FadeFactor 0.5 gives 0.25, and FadeFactor 1 gives
        /// 0.5.
        /// </summary>
        private static object ComputedFadeStartOffsetCoerceValue(DependencyObject sender, object baseValue)
        {
            var sep = sender as SiCSeparator;
            var ownValue = 0.0;
            if (sep.IsFaded)
            {
                ownValue = sep.FadeFactor / 2;
            }
            return ownValue;
        }

        /// <summary>
        /// Gibt den EndOffset zurück, der auf Basis des FadeFactors für einen Gradienten berechnet wurde.
        /// </summary>
        [Category("Evvovik")]
        [Browsable(false)]
        [Description("Gibt den EndOffset zurück, der auf Basis des FadeFactors für einen Gradienten berechnet wurde.")]
        public double ComputedFadeEndOffset
        {
            get
            {
                return (double)GetValue(ComputedFadeEndOffsetProperty);
            }
        }

        /// <summary>
        /// Mirror of the start offset: 1 when unfaded, and 1 minus half the factor when faded.
        /// FadeFactor 0.5 gives 0.75, so with a start of 0.25 the middle half is fully colored and
        /// a quarter fades out at each end. FadeFactor 1 gives 0.5, equal to the start, so the
        /// color reaches full strength only at the center.
        /// </summary>
        private static object ComputedFadeEndOffsetCoerceValue(DependencyObject sender, object baseValue)
        {
            var sep = sender as SiCSeparator;
            var ownValue = 1.0;
            if (sep.IsFaded)
            {
                ownValue = 1 - (sep.FadeFactor / 2);
            }

            return ownValue;
        }
        
        /// <summary>
        /// Gibt zurück oder setzt die Strategy mit der der Pfeil (Nubsi) gefüllt werden soll.
        /// </summary>
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt die Strategy mit der der Pfeil (Nubsi) gefüllt werden soll.")]
        public SiEArrowFillStrategy CurrentArrowFillStrategy
        {
            get
            {
                return (SiEArrowFillStrategy)GetValue(CurrentArrowFillStrategyProperty);
            }
            set
            {
                SetValue(CurrentArrowFillStrategyProperty, value);
            }
        }

        /// <summary>
        /// Gibt zurück oder setzt einen Wert, der die Primärfarbe festlegt.
        /// </summary>
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt einen Wert, der die Primärfarbe festlegt.")]
        public Color PrimaryColor
        {
            get
            {
                return (Color)GetValue(PrimaryColorProperty);
            }
            set
            {
                SetValue(PrimaryColorProperty, value);
            }
        }

        /// <summary>
        /// Gibt zurück oder setzt (private) einen Gradienten, der aus der Primärfarbe und ComputedFadeStartOffset sowie ComputedFadeEndOffset erzeugt wurde.
        /// </summary>
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt (private) einen Gradienten, der aus der Primärfarbe und ComputedFadeStartOffset sowie ComputedFadeEndOffset erzeugt wurde.")]
        public Brush PrimaryStroke
        {
            get
            {
                return (Brush)GetValue(PrimaryStrokeProperty);
            }
            set
            {
                SetValue(PrimaryStrokeProperty, value);
            }
        }

        /// <summary>
        /// Builds the effective PrimaryStroke. With IsFaded false, the brush set by the caller (or
        /// null, the default) comes back unchanged. With IsFaded true, it is replaced by a new
        /// gradient, so a set brush has no visible effect while fading is on. WPF keeps that brush
        /// as the base value and re-runs this method, so it returns once IsFaded goes back to
        /// false.
        /// </summary>
        private static object PrimaryStrokePropertyCoerceValue(DependencyObject sender, object baseValue)
        {
            var sep = sender as SiCSeparator;
            var lgb = baseValue as Brush;

            if (sep.IsFaded)
            {
                var innerLgb = new LinearGradientBrush();
                // Horizontal lines fade left to right across the vertical middle of the brush
                // area. Vertical lines run from bottom (y 1) to top (y 0), so gradient offset 0
                // lies at the bottom.
                if (sep.CurrentOrientation == Orientation.Horizontal)
                {
                    innerLgb.StartPoint = new Point(0, 0.5);
                    innerLgb.EndPoint = new Point(1, 0.5);
                }
                else
                {
                    innerLgb.StartPoint = new Point(0.5, 1);
                    innerLgb.EndPoint = new Point(0.5, 0);
                }
                // Four stops: transparent at both ends, with the solid color held between the
                // computed start and end offsets. With FadeFactor 0.5 the stops sit at 0, 0.25,
                // 0.75 and 1, giving a linear ramp over each outer quarter.
                innerLgb.GradientStops.Add(new GradientStop(Colors.Transparent, 0.0));
                innerLgb.GradientStops.Add(new GradientStop(sep.PrimaryColor, sep.ComputedFadeStartOffset));
                innerLgb.GradientStops.Add(new GradientStop(sep.PrimaryColor, sep.ComputedFadeEndOffset));
                innerLgb.GradientStops.Add(new GradientStop(Colors.Transparent, 1.0));
                lgb = innerLgb;
            }

            // A new brush instance is returned on every faded coercion, so each re-coercion
            // replaces the effective value with a fresh object.
            return lgb;
        }
        
        /// <summary>
        /// Gibt zurück oder setzt einen Wert, der die Sekundärfarbe festlegt.
        /// </summary>
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt einen Wert, der die Sekundärfarbe festlegt.")]
        public Color SecondaryColor
        {
            get
            {
                return (Color)GetValue(SecondaryColorProperty);
            }
            set
            {
                SetValue(SecondaryColorProperty, value);
            }
        }

        /// <summary>
        /// Gibt zurück oder setzt (private) einen Gradienten, der aus der Sekundärfarbe und ComputedFadeStartOffset sowie ComputedFadeEndOffset erzeugt wurde.
        /// </summary>
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt (private) einen Gradienten, der aus der Primärfarbe und ComputedFadeStartOffset sowie ComputedFadeEndOffset erzeugt wurde.")]
        public Brush SecondaryStroke
        {
            get
            {
                return (Brush)GetValue(SecondaryStrokeProperty);
            }
            set
            {
                SetValue(SecondaryStrokeProperty, value);
            }
        }

        /// <summary>
        /// Same rules as PrimaryStrokePropertyCoerceValue, with SecondaryColor in place of
        /// PrimaryColor. A change to the gradient layout has to be made in both methods to keep the
        /// two strokes aligned.
        /// </summary>
        private static object SecondaryStrokePropertyCoerceValue(DependencyObject sender, object baseValue)
        {
            var sep = sender as SiCSeparator;
            var lgb = baseValue as Brush;

            if (sep.IsFaded)
            {
                var innerLgb = new LinearGradientBrush();
                if (sep.CurrentOrientation == Orientation.Horizontal)
                {
                    innerLgb.StartPoint = new Point(0, 0.5);
                    innerLgb.EndPoint = new Point(1, 0.5);
                }
                else
                {
                    innerLgb.StartPoint = new Point(0.5, 1);
                    innerLgb.EndPoint = new Point(0.5, 0);
                }
                innerLgb.GradientStops.Add(new GradientStop(Colors.Transparent, 0.0));
                innerLgb.GradientStops.Add(new GradientStop(sep.SecondaryColor, sep.ComputedFadeStartOffset));
                innerLgb.GradientStops.Add(new GradientStop(sep.SecondaryColor, sep.ComputedFadeEndOffset));
                innerLgb.GradientStops.Add(new GradientStop(Colors.Transparent, 1.0));
                lgb = innerLgb;
            }
            return lgb;
        }

        /// <summary>
        /// Gibt zurück oder setzt einen Wert, der die Farbe des Pfeils festlegt. Default ist ein halbtransparentes White.
        /// </summary>
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt einen Wert, der die Farbe des Pfeils festlegt. Default ist White.")]
        public Color ArrowFillColor
        {
            get
            {
                return (Color)GetValue(ArrowFillColorProperty);
            }
            set
            {
                SetValue(ArrowFillColorProperty, value);
            }
        }

        /// <summary>
        /// Gibt zurück oder setzt einen Wert, der den maximalen Radius des Separator-Glows festlegt. Default ist 80.
        /// </summary>
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt einen Wert, der den maximalen Radius des Separator-Glows festlegt. Default ist 80.")]
        public double MaxGlowRadius
        {
            get
            {
                return (double)GetValue(MaxGlowRadiusProperty);
            }
            set
            {
                SetValue(MaxGlowRadiusProperty, value);
            }
        }

        /// <summary>
        /// Gibt zurück oder setzt einen Wert, der die maximale Ausdehnung des Separator-Glows festlegt. Default ist 0 (so breit wie der Separator).
        /// </summary>
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt einen Wert, der die maximale Ausdehnung des Separator-Glows festlegt. Default ist 0 (so breit wie der Separator).")]
        public double MaxGlowSpread
        {
            get
            {
                return (double)GetValue(MaxGlowSpreadProperty);
            }
            set
            {
                SetValue(MaxGlowSpreadProperty, value);
            }
        }

        /// <summary>
        /// Initializes the <see cref="SiCSeparator"/> class.
        /// </summary>
        static SiCSeparator()
        {
             // Default is Vertical, so faded strokes of a new separator run bottom to top until
             // the orientation is set.
             CurrentOrientationProperty =
                DependencyProperty.Register(
                   "CurrentOrientation", typeof(Orientation), typeof(SiCSeparator),
                   new FrameworkPropertyMetadata(Orientation.Vertical, CurrentOrientationPropertyChanged));

             IsFadedProperty =
                DependencyProperty.Register(
                   "IsFaded", typeof(bool), typeof(SiCSeparator),
                   new FrameworkPropertyMetadata(false, IsFadedPropertyChanged));

             // FadeFactor has both a coercion and a change callback. The coercion clamps first,
             // and the callback then sees the clamped value.
             FadeFactorProperty =
                DependencyProperty.Register(
                   "FadeFactor", typeof(double), typeof(SiCSeparator),
                   new FrameworkPropertyMetadata(0.5, FadeFactorPropertyChanged, FadeFactorCoerceValue));

             // Neither computed offset has a change callback, because OnPropertyChanged reacts to
             // both. The defaults 0.0 and 1.0 match what the coercions return while IsFaded is at
             // its default of false.
             ComputedFadeStartOffsetProperty =
                DependencyProperty.Register(
                   "ComputedFadeStartOffset", typeof(double), typeof(SiCSeparator),
                   new FrameworkPropertyMetadata(0.0, null, ComputedFadeStartOffsetCoerceValue));

            ComputedFadeEndOffsetProperty =
               DependencyProperty.Register(
                  "ComputedFadeEndOffset", typeof(double), typeof(SiCSeparator),
                  new FrameworkPropertyMetadata(1.0, null, ComputedFadeEndOffsetCoerceValue));

             CurrentArrowFillStrategyProperty =
                DependencyProperty.Register(
                   "CurrentArrowFillStrategy", typeof(SiEArrowFillStrategy), typeof(SiCSeparator),
                   new FrameworkPropertyMetadata(SiEArrowFillStrategy.None));

             // PrimaryColor and SecondaryColor are registered without metadata, so they start at
             // the default Color and have no callbacks. Their changes reach the strokes through
             // OnPropertyChanged.
             PrimaryColorProperty =
                DependencyProperty.Register(
                   "PrimaryColor", typeof(Color), typeof(SiCSeparator));

             // Default is null, so an unfaded separator has no stroke brush until one is set.
             // There is no change callback; the coercion is re-run from OnPropertyChanged.
             PrimaryStrokeProperty =
                DependencyProperty.Register(
                   "PrimaryStroke", typeof(Brush), typeof(SiCSeparator),
                   new FrameworkPropertyMetadata(null, null, PrimaryStrokePropertyCoerceValue));

             SecondaryColorProperty =
                DependencyProperty.Register(
                   "SecondaryColor", typeof(Color), typeof(SiCSeparator));

             SecondaryStrokeProperty =
                DependencyProperty.Register(
                   "SecondaryStroke", typeof(Brush), typeof(SiCSeparator),
                   new FrameworkPropertyMetadata(null, null, SecondaryStrokePropertyCoerceValue));

             // Alpha 64 of 255 gives white at about a quarter opacity.
             ArrowFillColorProperty =
                DependencyProperty.Register(
                   "ArrowFillColor", typeof(Color), typeof(SiCSeparator),
                   new FrameworkPropertyMetadata(Color.FromArgb(64, 255,255,255)));

             // MaxGlowRadius and MaxGlowSpread carry no flags or callbacks, so changing them
             // starts no layout or render pass from this class.
             MaxGlowRadiusProperty =
                DependencyProperty.Register(
                   "MaxGlowRadius", typeof(double), typeof(SiCSeparator),
                   new FrameworkPropertyMetadata(80.0));

             MaxGlowSpreadProperty =
                DependencyProperty.Register(
                   "MaxGlowSpread", typeof(double), typeof(SiCSeparator),
                   new FrameworkPropertyMetadata(0.0));

            // AffectsMeasure and AffectsRender make WPF re-measure and redraw the separator
            // whenever the direction changes.
            ConnectorDirectionProperty =
             DependencyProperty.Register(
                "ConnectorDirection", typeof(SiEConnectorDirection), typeof(SiCSeparator),
                new FrameworkPropertyMetadata(
                   SiEConnectorDirection.None,
                   FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender
                )
            );

            // Default is (NaN, NaN) rather than (0, 0), so a point that was never set can be told
            // apart from the origin with double.IsNaN. Unlike ConnectorDirection, a change here
            // starts no layout or render pass.
            ConnectorPointProperty =
               DependencyProperty.Register(
                  "ConnectorPoint", typeof(Point), typeof(SiCSeparator),
                  new FrameworkPropertyMetadata(
                     new Point(double.NaN, double.NaN)
                  )
            );

            // Points the default style lookup at this type, so the theme style keyed by
            // SiCSeparator is used instead of the one inherited from Separator.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCSeparator), new FrameworkPropertyMetadata(typeof(SiCSeparator)));
        }

        /// <summary>
        /// Keeps both strokes in step with every input of their gradients.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The base call runs the registered change callbacks. For IsFaded, orientation and
            // FadeFactor, the offsets are therefore already re-coerced before the strokes are
            // rebuilt below, and the gradients read current offsets.
            base.OnPropertyChanged(e);
            // FadeFactor is absent from this list because it reaches the strokes indirectly: its
            // change callback moves the computed offsets, and their change lands here.
            if (e.Property == SiCSeparator.ComputedFadeStartOffsetProperty ||
                e.Property == SiCSeparator.ComputedFadeEndOffsetProperty ||
                e.Property == SiCSeparator.PrimaryColorProperty ||
                e.Property == SiCSeparator.SecondaryColorProperty ||
                e.Property == SiCSeparator.CurrentOrientationProperty ||
                e.Property == SiCSeparator.IsFadedProperty)
            {
                // Both strokes are rebuilt together even when only one color changed. For an
                // unfaded separator this just returns the set brushes.
                this.CoerceValue(SiCSeparator.PrimaryStrokeProperty);
                this.CoerceValue(SiCSeparator.SecondaryStrokeProperty);
            }
        }

        /// <summary>
        /// Gibt zurück oder setzt die Position eines Connectors (wie z.B. ein Nubsi).
        /// </summary>
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt die Position eines Connectors (wie z.B. ein Nubsi).")]
        public SiEConnectorDirection ConnectorDirection
        {
            get { return (SiEConnectorDirection)GetValue(ConnectorDirectionProperty); }
            set { SetValue(ConnectorDirectionProperty, value); }
        }

        /// <summary>
        /// Gibt zurück oder setzt den Offset des Connectors auf Basis der ConnectorDirection.
        /// </summary>
        [Category("Evvovik")]
        [Browsable(true)]
        [Description("Gibt zurück oder setzt den Offset des Connectors auf Basis der ConnectorDirection.")]
        public Point ConnectorPoint
        {
            get { return (Point)GetValue(ConnectorPointProperty); }
            set { SetValue(ConnectorPointProperty, value); }
        }

        /// <summary>
        /// Backing delegate of Disconnected. It is written only through the CompareExchange loops
        /// below.
        /// </summary>
        private EventHandler disconnectedHandler;
        public event EventHandler Disconnected
        {
            add
            {
                EventHandler evOld;
                // Lock-free add: reads the current delegate and builds the combined one. It swaps
                // that in only if no other thread replaced the field meanwhile; otherwise it
                // retries. Delegates are immutable, so evOld stays intact and the comparison is
                // reliable.
                do { evOld = disconnectedHandler; } while (System.Threading.Interlocked.CompareExchange(ref disconnectedHandler, evOld + value, evOld) != evOld);
            }
            remove
            {
                EventHandler evOld;
                // Same retry loop for removal. Removing a handler that was never added yields the
                // same delegate. Removing the last handler leaves null.
                do { evOld = disconnectedHandler; } while (System.Threading.Interlocked.CompareExchange(ref disconnectedHandler, evOld - value, evOld) != evOld);
            }
        }

        /// <summary>
        /// Backing delegate of PositionChanged, guarded by the same lock-free pattern as
        /// Disconnected.
        /// </summary>
        private EventHandler positionChangedHandler;
        public event EventHandler PositionChanged
        {
            add
            {
                EventHandler evOld;
                // Same retry loop as the Disconnected add accessor, applied to
                // positionChangedHandler.
                do { evOld = positionChangedHandler; } while (System.Threading.Interlocked.CompareExchange(ref positionChangedHandler, evOld + value, evOld) != evOld);
            }
            remove
            {
                EventHandler evOld;
                do { evOld = positionChangedHandler; } while (System.Threading.Interlocked.CompareExchange(ref positionChangedHandler, evOld - value, evOld) != evOld);
            }
        }

        /// <summary>
        /// Löst das Event PositionChanged aus.
        /// </summary>
        protected void RaisePositionChanged()
        {
            // Copies the field to a local first, so a handler removed on another thread between
            // the null test and the call cannot lead to a call on null. Handlers run on the
            // calling thread with this separator as sender.
            var e = positionChangedHandler;
            if (e != null) e(this, EventArgs.Empty);
        }

        /// <summary>
        /// Löst das Event Disconnected aus.
        /// </summary>
        protected void RaiseDisconnected()
        {
            // Same copy-then-invoke pattern as RaisePositionChanged, applied to the Disconnected
            // handlers.
            var e = disconnectedHandler;
            if (e != null) e(this, EventArgs.Empty);
        }
    }
}
