/*
 * Lays out child elements one after another along a circular ring. Any change to an arc property,
 * the render size or the child list recomputes the panel's own segment in UpdateActualArcSegment.
 * ArrangeOverride then cuts that segment into consecutive child segments. The panel's segment is
 * built from the ArcSegment attached to the panel itself, which an enclosing arc panel writes
 * during its own arrange, so nested panels receive their slice through that attached property and
 * its change callback. UpdateSweepAngle sets the shared _sweepAuto flag, which ArrangeOverride
 * reads when it picks child sweeps, and nothing is computed before the panel is loaded.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SiEffects;

namespace FenraNo.Arc
{
    /// <summary>
    /// SiCArcPanel ist eine Panel, in dem der Kind-Element segmentweise auf eine Bogenring positioniert sind.
    /// Das Panel übernimmt alle Positionierungsarbeit für den Kind-Elemente auf ihrem Bogensegment.
    /// Zusätzlich gibt es Framework-abhängige Attached-Properties, die vom Desinger verwaltet werden.
    /// </summary>
    public class SiCArcPanel : Panel, SiIArc
    {
        /// <summary>
        /// Each arc property registered with OnArcPropertyChanged recomputes ActualArcSegment as
        /// soon as its value changes, and the NaN defaults are passed to
        /// SiCArcGeometry.CalcArcSegment unchanged.
        /// </summary>
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngle", typeof (double), typeof (SiCArcPanel), new FrameworkPropertyMetadata(double.NaN, OnArcPropertyChanged));
        public static readonly DependencyProperty SegmentAngleProperty = DependencyProperty.Register("SegmentAngle", typeof (double), typeof (SiCArcPanel), new FrameworkPropertyMetadata(double.NaN, OnArcPropertyChanged));
        /// <summary>
        /// AffectsParentArrange makes an enclosing panel arrange again when a nested panel's sweep
        /// changes.
        /// </summary>
        public static readonly DependencyProperty SweepAngleProperty = DependencyProperty.Register("SweepAngle", typeof (double), typeof (SiCArcPanel),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsParentArrange, OnArcPropertyChanged));
        /// <summary>
        /// SweepScaleCoerceValue runs before the change callback, so the callback never sees NaN or
        /// a negative scale.
        /// </summary>
        public static readonly DependencyProperty SweepScaleProperty = DependencyProperty.Register("SweepScale", typeof (double), typeof (SiCArcPanel), new FrameworkPropertyMetadata(1.0, OnArcPropertyChanged, SweepScaleCoerceValue));
        public static readonly DependencyProperty SweepDirectionProperty = DependencyProperty.Register("SweepDirection", typeof (SweepDirection), typeof (SiCArcPanel), new FrameworkPropertyMetadata(SweepDirection.Clockwise, OnArcPropertyChanged));
        public static readonly DependencyProperty ArcAlignmentProperty = DependencyProperty.Register("ArcAlignment", typeof (HorizontalAlignment), typeof (SiCArcPanel), new FrameworkPropertyMetadata(HorizontalAlignment.Stretch, OnArcPropertyChanged));
        public static readonly DependencyProperty OutlineRadiusProperty = DependencyProperty.Register("OutlineRadius", typeof (double), typeof (SiCArcPanel), new FrameworkPropertyMetadata(double.NaN, OnArcPropertyChanged));
        public static readonly DependencyProperty RingWidthProperty = DependencyProperty.Register("RingWidth", typeof (double), typeof (SiCArcPanel), new FrameworkPropertyMetadata(double.NaN, OnArcPropertyChanged));

        /// <summary>
        /// Written only by UpdateActualArcSegment, and AffectsArrange schedules an arrange pass
        /// whenever a different segment is assigned.
        /// </summary>
        private static readonly DependencyPropertyKey ActualArcSegmentPropertyKey = DependencyProperty.RegisterReadOnly("ActualArcSegment", typeof (SiSArcSegment), typeof (SiCArcPanel),
            new FrameworkPropertyMetadata(SiSArcSegment.Empty, FrameworkPropertyMetadataOptions.AffectsArrange));
        public static readonly DependencyProperty ActualArcSegmentProperty = ActualArcSegmentPropertyKey.DependencyProperty;

        /// <summary>
        /// ArcSegment Attached Property
        /// </summary>
        public static readonly DependencyProperty ArcSegmentProperty = DependencyProperty.RegisterAttached(
            "ArcSegment",
            typeof (SiSArcSegment),
            typeof (SiCArcPanel),
            new FrameworkPropertyMetadata(SiSArcSegment.Empty, OnArcPropertyChanged));

        /// <summary>
        /// There is no change callback here, so a new position only arranges the parent again and
        /// leaves the panel's segment as it is.
        /// </summary>
        public static readonly DependencyProperty ArcPositionProperty = DependencyProperty.RegisterAttached(
            "ArcPosition",
            typeof (SiEArcPosition),
            typeof (SiCArcPanel),
            new FrameworkPropertyMetadata(SiEArcPosition.Default, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public static readonly DependencyProperty ChildrenDefaultArcPositionProperty = DependencyProperty.Register("ChildrenDefaultArcPosition", typeof (SiEArcPosition), typeof (SiCArcPanel),
                                                                                                         new FrameworkPropertyMetadata(SiEArcPosition.Default, OnArcPropertyChanged));

        /// <summary>
        /// Attached to children, and its callback asks the child's visual parent to recompute its
        /// segment.
        /// </summary>
        public static readonly DependencyProperty DesiredSweepAngleProperty = DependencyProperty.RegisterAttached(
            "DesiredSweepAngle",
            typeof (double),
            typeof (SiCArcPanel),
            new FrameworkPropertyMetadata(double.NaN, DesiredSweepAnglePropertyChanged));

        /// <summary>
        /// Fallback for children without DesiredSweepAngle. UpdateSweepAngle always applies it, but
        /// ArrangeOverride applies it only while _sweepAuto is true.
        /// </summary>
        public static readonly DependencyProperty DefaultChildSweepAngleProperty = DependencyProperty.Register(
            "DefaultChildSweepAngle",
            typeof (double),
            typeof (SiCArcPanel),
            new FrameworkPropertyMetadata(double.NaN, OnArcPropertyChanged));

        /// <summary>
        /// Holds 360 until the first UpdateActualArcSegment overwrites it.
        /// </summary>
        private static readonly DependencyPropertyKey CurrentSweepAnglePropertyKey = DependencyProperty.RegisterReadOnly("CurrentSweepAngle", typeof (double), typeof (SiCArcPanel), new PropertyMetadata(360.0));
        public static readonly DependencyProperty CurrentSweepAngleProperty = CurrentSweepAnglePropertyKey.DependencyProperty;


        /// <summary>
        /// Constructor
        /// </summary>
        public SiCArcPanel()
        {
            // Starts true, so any arrange pass before the first UpdateSweepAngle fills children's
            // missing sweeps with DefaultChildSweepAngle.
            _sweepAuto = true;
            // UpdateActualArcSegment does nothing while IsLoaded is false, so this handler
            // computes the first real segment once the panel is in the tree.
            Loaded += (sender, e) =>
            {
                UpdateActualArcSegment();
            };
        }

        /// <summary>
        /// True when the sweep is left to SiCArcGeometry.CalcArcSegment as NaN instead of the value
        /// from UpdateSweepAngle. UpdateSweepAngle sets it, and UpdateActualArcSegment and
        /// ArrangeOverride read it.
        /// </summary>
        private bool _sweepAuto;

        private static object BackgroundCoerceValueCallback(DependencyObject d, object baseValue)
        {
            if (baseValue == null)
                return Brushes.Transparent;

            return baseValue;
        }

        /// <summary>
        /// LengthConverter lets XAML write Auto, which becomes NaN, for this and the other angle
        /// properties.
        /// </summary>
        [Category("Layout")]
        [Description("Definiert den Startwinkel des Arcs.")]
        [TypeConverter(typeof(System.Windows.LengthConverter))]
        public double StartAngle
        {
            get { return (double) GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        [Category("Layout")]
        [Description("Definiert den Winkel eines Segments.")]
        [TypeConverter(typeof(System.Windows.LengthConverter))]
        public double SegmentAngle
        {
            get { return (double) GetValue(SegmentAngleProperty); }
            set { SetValue(SegmentAngleProperty, value); }
        }

        /// <summary>
        /// When NaN, UpdateSweepAngle sums the children's desired sweeps instead. When set,
        /// children without a desired sweep share whatever the other children leave of
        /// ActualArcSegment's sweep.
        /// </summary>
        [Category("Layout")]
        [Description("Definiert den Winkel über alle Segmente. Dieser hat vorrang zu SegmentAngle.")]
        [TypeConverter(typeof(System.Windows.LengthConverter))]
        public double SweepAngle
        {
            get { return (double) GetValue(SweepAngleProperty); }
            set { SetValue(SweepAngleProperty, value); }
        }

        /// <summary>
        /// Multiplies the children's desired sweeps in ArrangeOverride and is also passed to
        /// CalcArcSegment.
        /// </summary>
        [Category("Layout")]
        [Description("Definiert die Scallierung der Winkel. Ist zur Animierung vorgesehen.")]
        public double SweepScale
        {
            get { return (double) GetValue(SweepScaleProperty); }
            set { SetValue(SweepScaleProperty, value); }
        }

        /// <summary>
        /// NaN becomes 1.0 and negatives become 0.0. With a scale of 0, every child with a desired
        /// sweep gets zero width, and children without one share the whole segment.
        /// </summary>
        private static object SweepScaleCoerceValue(DependencyObject d, object value)
        {
            double sweepScale = (double) value;
            if (SiCArcGeometry.IsNaN(sweepScale))
                return 1.0;

            return sweepScale < 0 ? 0.0 : value;
        }

        [Category("Layout")]
        [Description("Definiert die Richtung des Bogens.")]
        public SweepDirection SweepDirection
        {
            get { return (SweepDirection) GetValue(SweepDirectionProperty); }
            set { SetValue(SweepDirectionProperty, value); }
        }

        /// <summary>
        /// Only passed on to SiCArcGeometry.CalcArcSegment.
        /// </summary>
        [Category("Layout")]
        [Description("Definiert den Bezug des Startwinkels.")]
        public HorizontalAlignment ArcAlignment
        {
            get { return (HorizontalAlignment) GetValue(ArcAlignmentProperty); }
            set { SetValue(ArcAlignmentProperty, value); }
        }

        [Category("Layout")]
        [Description("Definiert den äußeren Radius des Arcs.")]
        [TypeConverter(typeof(System.Windows.LengthConverter))]
        public double OutlineRadius
        {
            get { return (double) GetValue(OutlineRadiusProperty); }
            set { SetValue(OutlineRadiusProperty, value); }
        }

        [Category("Layout")]
        [Description("Definiert die Breite des Arc-Rings.")]
        [TypeConverter(typeof(System.Windows.LengthConverter))]
        public double RingWidth
        {
            get { return (double) GetValue(RingWidthProperty); }
            set { SetValue(RingWidthProperty, value); }
        }


        /// <summary>
        /// The panel's segment as last computed, which ArrangeOverride splits among the children.
        /// </summary>
        [Category("Layout")]
        [Description("Gibt aktuelles Arc-Segment zurück.")]
        public SiSArcSegment ActualArcSegment
        {
            get { return (SiSArcSegment) GetValue(ActualArcSegmentPropertyKey.DependencyProperty); }
            private set { SetValue(ActualArcSegmentPropertyKey, value); }
        }

        /// <summary>
        /// Gets the value of the ArcSegment attached property of a given Element.
        /// </summary>
        /// <param name="control">Element from which the property value is read.</param>
        /// <returns>The ArcSegment property value for the given Element.</returns>
        [Category("Layout")]
        [Description("Layoutinformationen bezogen auf den ArcPanel.")]
        [AttachedPropertyBrowsableForChildren]
        [Browsable(false)]
        [DisplayName("ArcSegment")]
        public static SiSArcSegment GetArcSegment(UIElement control)
        {
            return (SiSArcSegment) control.GetValue(ArcSegmentProperty);
        }

        /// <summary>
        /// Sets the value of the ArcSegment attached property to a given Element.
        /// </summary>
        /// <param name="control">Element to which the attached property is written.</param>
        /// <param name="segment">The needed ArcSegment, value.</param>
        public static void SetArcSegment(UIElement control, SiSArcSegment segment)
        {
            control.SetValue(ArcSegmentProperty, segment);
        }

        [AttachedPropertyBrowsableForChildren]
        [DisplayName("ArcPosition")]
        [Category("Layout")]
        [Description("Gibt an ob der Mittelpunkt des Children im Mittelpunkt oder auf dem Kreisbogen des Parent ist.")]
        public static SiEArcPosition GetArcPosition(DependencyObject obj)
        {
            return (SiEArcPosition) obj.GetValue(ArcPositionProperty);
        }

        public static void SetArcPosition(DependencyObject obj, SiEArcPosition value)
        {
            obj.SetValue(ArcPositionProperty, value);
        }

        [Category("Layout")]
        [Description("Die Standard-Positionierung der Kind-Elemente auf den Kreisbogen radial.")]
        public SiEArcPosition ChildrenDefaultArcPosition
        {
            get { return (SiEArcPosition) GetValue(ChildrenDefaultArcPositionProperty); }
            set { SetValue(ChildrenDefaultArcPositionProperty, value); }
        }

        [Category("Layout")]
        [AttachedPropertyBrowsableForChildren]
        [Description("Gibt den gewünschten Sweep-Winkel an.")]
        [DisplayName("DesiredSweepAngle")]
        [TypeConverter(typeof(System.Windows.LengthConverter))]
        public static double GetDesiredSweepAngle(DependencyObject obj)
        {
            return (double) obj.GetValue(DesiredSweepAngleProperty);
        }

        public static void SetDesiredSweepAngle(DependencyObject obj, double value)
        {
            obj.SetValue(DesiredSweepAngleProperty, value);
        }

        /// <summary>
        /// Uses the visual parent, so the update reaches an arc only when the child is one of its
        /// direct visual children.
        /// </summary>
        private static void DesiredSweepAnglePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SiIArc parent = VisualTreeHelper.GetParent(sender) as SiIArc;
            if (parent != null)
            {
                parent.UpdateActualArcSegment();
            }
        }

        [Category("Layout")]
        [Description("Gibt den gewünschten Default-Sweep-Winkel an.")]
        [TypeConverter(typeof(System.Windows.LengthConverter))]
        public double DefaultChildSweepAngle
        {
            get { return (double) GetValue(DefaultChildSweepAngleProperty); }
            set { SetValue(DefaultChildSweepAngleProperty, value); }
        }

        /// <summary>
        /// Mirrors ActualArcSegment.SweepAngle as a plain double.
        /// </summary>
        public double CurrentSweepAngle
        {
            get { return (double) GetValue(CurrentSweepAnglePropertyKey.DependencyProperty); }
            private set { SetValue(CurrentSweepAnglePropertyKey, value); }
        }

        /// <summary>
        /// Also handles the ArcSegment attached property. When a parent writes a child's ArcSegment
        /// during arrange, a child that implements SiIArc recomputes its own segment from it.
        /// </summary>
        private static void OnArcPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SiIArc siArc = sender as SiIArc;
            if (siArc != null)
                siArc.UpdateActualArcSegment();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // A new size can change the radii CalcArcSegment derives from RenderSize.
            UpdateActualArcSegment();
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            // Adding or removing a child changes the summed desired sweeps in UpdateSweepAngle.
            UpdateActualArcSegment();
        }

        /// <summary>
        /// Works in two passes: the first sums the desired sweeps and counts children without one,
        /// and the second hands out consecutive slices of ActualArcSegment and arranges every
        /// child.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            UIElementCollection childCollection = InternalChildren;

            // With no children the panel reports a zero size rather than finalSize.
            if (childCollection.Count == 0) return new Size(0, 0);

            SiSArcSegment parentSeg = ActualArcSegment;

            //Obtém informações de estado dos elementos filhos
            int disabledCount = 0;
            int childCount = childCollection.Count;
            double totalSweep = 0;
            for (int i = 0; i < childCount; i++)
            {
                UIElement uie = childCollection[i];
                if (uie == null) continue;
                if (uie.Visibility == Visibility.Collapsed) continue;
                // This pass checks the ArcPosition set directly on the child, while the placement
                // loop below checks the value resolved by GetArcPositionInternal.
                if (GetArcPosition(uie) == SiEArcPosition.Ignore) continue;

                // A child still NaN after the optional default counts toward disabledCount and
                // later shares the remaining angle.
                double curSwaepAngle = GetDesiredSweepAngleInternal(uie, _sweepAuto);
                if (!SiCArcGeometry.IsNaN(curSwaepAngle))
                {
                    totalSweep += curSwaepAngle;
                }
                else
                    ++disabledCount;
            }

            //Skalierung gegebenfalls berechnen
            var sweepScale = SweepScale;
            // Only the summed desired sweeps are scaled; the remainder shared below is not.
            totalSweep *= sweepScale;


            //Die Winkel für die Elementen-Segmente errechnen
            double parentSweepAngle = parentSeg.SweepAngle;
            // Example: a parent sweep of 180, two children asking 30 each at scale 1, and one
            // child without a request give (180 - 60) / 1 = 120 for that child.
            double childSweepAngle = disabledCount > 0 ? (parentSweepAngle - totalSweep) / disabledCount : 0;
            if (disabledCount > 0) totalSweep = parentSweepAngle;


            //Dieses steht für Arc-Mode
            double arcStartAngle = parentSeg.StartAngle;

            //jetzt die Informationen zusammensetzen
            for (int i = 0; i < childCount; i++)
            {
                UIElement uie = childCollection[i];
                if (uie == null)
                    continue;

                // SiSArcSegment is a struct, so this copies the panel's radii and only the angles
                // are replaced. Collapsed or Ignore children are arranged with the panel's whole
                // segment and keep their previous ArcSegment.
                SiSArcSegment childSeg = parentSeg;
                if (uie.Visibility != Visibility.Collapsed && GetArcPositionInternal(this, uie) != SiEArcPosition.Ignore)
                {
                    // NaN times the scale stays NaN, which selects the shared remainder on the
                    // next line.
                    double curSwaepAngle = GetDesiredSweepAngleInternal(uie, _sweepAuto) * sweepScale;
                    if (SiCArcGeometry.IsNaN(curSwaepAngle)) curSwaepAngle = childSweepAngle;

                    // Slices follow each other. With a start of 0 and sweeps of 30, 30 and 120,
                    // the children cover 0–30, 30–60 and 60–180.
                    childSeg.StartAngle = arcStartAngle;
                    childSeg.SweepAngle = curSwaepAngle;
                    arcStartAngle += curSwaepAngle;

                    // Writing the attached segment fires OnArcPropertyChanged on the child, which
                    // is how a nested arc panel learns its slice.
                    SetArcSegment(uie, childSeg);
                }

                
                //arrange children
                ArrangChild(this, finalSize, uie, childSeg);
            }

            return finalSize;
        }

        /// <summary>
        /// Resolves Default in order: the attached value, then the child's own DefaultArcPosition
        /// if it is an SiIArc, then the panel's ChildrenDefaultArcPosition. The result can still be
        /// Default.
        /// </summary>
        private static SiEArcPosition GetArcPositionInternal(FrameworkElement parent, UIElement uie)
        {
            SiEArcPosition arcPos = GetArcPosition(uie);
            if (arcPos == SiEArcPosition.Default)
            {
                SiIArc arc = uie as SiIArc;
                if (arc != null)
                    arcPos = arc.DefaultArcPosition;
            }

            if (arcPos == SiEArcPosition.Default)
            {
                SiCArcPanel siArcPanel = parent as SiCArcPanel;
                if (siArcPanel != null)
                    arcPos = siArcPanel.ChildrenDefaultArcPosition;
            }

            return arcPos;
        }

        internal static void ArrangChild(FrameworkElement parent, Size finalSize, UIElement child, SiSArcSegment childSeg)
        {
            // Every child starts with a rectangle the size of the whole panel at the origin.
            Rect final = new Rect(finalSize);

            SiEArcPosition arcPos = GetArcPositionInternal(parent, child);
            // Arc and Default are placed alike, and any other position keeps the full rectangle.
            if (arcPos == SiEArcPosition.Arc || arcPos == SiEArcPosition.Default)
            {
                FrameworkElement feChild = child as FrameworkElement;
                bool doCenterX = true;
                bool doCenterY = true;

                if (feChild != null)
                {
                    // Only axes the child centers on are shifted; for example, a stretched child
                    // keeps filling that axis.
                    doCenterX = feChild.HorizontalAlignment == HorizontalAlignment.Center;
                    doCenterY = feChild.VerticalAlignment == VerticalAlignment.Center;
                }

                if (doCenterX || doCenterY)
                {
                    // The point is measured from the circle's center. Shifting a panel-sized
                    // rectangle by it puts a centered child at the panel center plus p: for p =
                    // (53, 53) in a 300×300 panel, the child's center lands at (203, 203).
                    Point p = childSeg.GetArcCenterPoint(new Point());
                    if (doCenterX)
                        final.X = p.X;

                    if (doCenterY)
                        final.Y = p.Y;
                }
            }

            child.Arrange(final);
        }

        public bool IsSubElement(DependencyObject child)
        {
            return SiCVisualTreeTools.IsChildOf(this, child);
        }

        /// <summary>
        /// A nested arc with Default position resolves to Center and so gets the full rectangle,
        /// where it draws its own slice.
        /// </summary>
        public SiEArcPosition DefaultArcPosition => SiEArcPosition.Center;

        public void UpdateActualArcSegment()
        {
            // Before loading this is skipped, and the Loaded handler catches up.
            if (IsLoaded)
            {
                // Must run before CalcArcSegment, because it sets the _sweepAuto read in the next
                // statement.
                var sweepAngle = UpdateSweepAngle();

                // The base segment is the one an enclosing arc panel attached to this panel, or
                // Empty if none did.
                SiSArcSegment ptr = SiCArcGeometry.CalcArcSegment(GetArcSegment(this), RenderSize,
                    OutlineRadius, RingWidth,
                    StartAngle, _sweepAuto ? double.NaN : sweepAngle, SweepScale, ArcAlignment
                    );

                CurrentSweepAngle = ptr.SweepAngle;
                ActualArcSegment = ptr;

                // ActualArcSegment's AffectsArrange only fires on a change, so this arranges again
                // even when the segment is unchanged.
                InvalidateArrange();
            }
        }

        /// <summary>
        /// Picks the panel's sweep in degrees. An explicit SweepAngle wins; otherwise the
        /// children's desired sweeps are summed, and if that fails the attached segment's sweep is
        /// used. Example: child requests 90 and 90 plus a DefaultChildSweepAngle of 45 for a third
        /// child give 225, which becomes -225 when counterclockwise.
        /// </summary>
        private double UpdateSweepAngle()
        {
            double sweepAngle = SweepAngle;
            if (double.IsNaN(sweepAngle))
            {
                sweepAngle = 0;
                UIElementCollection internalChildren = InternalChildren;
                // Counts every non-null child regardless of Visibility or ArcPosition, unlike
                // ArrangeOverride.
                for (int num = 0; num < internalChildren.Count; num++)
                {
                    UIElement uie = internalChildren[num];
                    if (uie != null)
                    {
                        sweepAngle += GetDesiredSweepAngleInternal(uie, true);
                        // Stops at the first child that has neither a desired sweep nor a default,
                        // since the sum is then NaN.
                        if (double.IsNaN(sweepAngle))
                        {
                            break;
                        }
                    }
                }

                // Assigns _sweepAuto inside the condition: it becomes true exactly when the
                // children could not supply a sum.
                if (_sweepAuto = double.IsNaN(sweepAngle))
                {
                    sweepAngle = GetArcSegment(this).SweepAngle;
                }
            }

            bool nan = double.IsNaN(sweepAngle);
            // The nan flag is taken before this replacement, so the 360 here does not reach the
            // caller when the sweep was NaN.
            if (nan || double.IsPositiveInfinity(sweepAngle))
            {
                sweepAngle = 360;
            }
            else if (double.IsNegativeInfinity(sweepAngle))
            {
                sweepAngle = -360;
            }
            else
            {
                // Only a finite sweep clears _sweepAuto.
                _sweepAuto = false;
            }

            // Clamps to one full turn; for example, 400 becomes 360 and -500 becomes -360.
            if (sweepAngle > 360)
            {
                sweepAngle = 360;
            }
            else if (sweepAngle < -360)
            {
                sweepAngle = -360;
            }

            if (SweepDirection == SweepDirection.Counterclockwise)
                sweepAngle = -sweepAngle;
            // NaN tells UpdateActualArcSegment nothing usable was found.
            return nan ? double.NaN : sweepAngle;
        }


        /// <summary>
        /// Returns the child's DesiredSweepAngle, and with useDefault it substitutes
        /// DefaultChildSweepAngle for NaN, which can itself be NaN.
        /// </summary>
        private double GetDesiredSweepAngleInternal(UIElement uie, bool useDefault)
        {
            double ret = GetDesiredSweepAngle(uie);

            if (useDefault && double.IsNaN(ret))
            {
                ret = DefaultChildSweepAngle;
            }

            return ret;
        }
    }
}
