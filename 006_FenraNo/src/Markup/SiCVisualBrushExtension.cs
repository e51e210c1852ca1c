/*
 * Builds a VisualBrush that paints a XAML element looked up by Name, with Stretch set to None. If
 * the name cannot be resolved yet, it hands back a fixup token in place of a brush. When
 * RenderSize is requested, a nested helper subscribes to LayoutUpdated, so the brush's Viewbox
 * tracks the target element's render size and its Viewport tracks the source visual's render size,
 * both in absolute units. A single helper per brush serves both subscriptions and is stored on the
 * brush through an attached property.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xaml;

namespace FenraNo.Markup
{
    /// <summary>
    /// MarkupExtension für VisualBrush mit Name
    /// 
    /// Adds the possibility to use the RenderSize of the target and of the source for the Viewbox and Viewport of the Brush
    /// </summary>
    [ContentProperty("Name")]
    public class SiCVisualBrushExtension : MarkupExtension
    {
        private string _name;
        /// <summary>
        /// Default enum value unless set in XAML; only SiERectSource.RenderSize switches on the
        /// layout tracking in ProvideValue.
        /// </summary>
        private SiERectSource _viewboxRectSource;
        private SiERectSource _viewportRectSource;

        public SiCVisualBrushExtension()
        {
        }

        public SiCVisualBrushExtension(string name)
        {
            Name = name;
        }

        [ConstructorArgument("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public SiERectSource ViewboxRectSource
        {
            get { return _viewboxRectSource; }
            set { _viewboxRectSource = value; }
        }

        public SiERectSource ViewportRectSource
        {
            get { return _viewportRectSource; }
            set { _viewportRectSource = value; }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            // Name resolution needs the XAML parser's resolver, so the extension only works during
            // XAML loading.
            var resolver = serviceProvider.GetService(typeof (IXamlNameResolver)) as IXamlNameResolver;
            if (resolver == null)
            {
                throw new InvalidOperationException("Missing NameResolver");
            }

            if (string.IsNullOrEmpty(Name))
            {
                throw new InvalidOperationException("Must have name");
            }

            var obj = resolver.Resolve(Name);
            // A null result means the element is declared later in the markup; the fixup token
            // lets the XAML object writer defer this value until the name becomes resolvable.
            if (obj == null)
                return resolver.GetFixupToken(new[] {Name}, true);

            var visual = SiCVisualTreeTools.GetVisualOf(obj) as Visual;
            if (visual == null)
            {
                throw new InvalidOperationException("Named Object is not a Visual");
            }

            // Stretch None keeps the visual at its natural size instead of scaling it to fill the
            // tile.
            var brush = new VisualBrush(visual)
                            {
                                Stretch = Stretch.None
                            };

            SiCVisualBrushExtension.SiCTileBrushHelper helper = null;

            if (ViewboxRectSource == SiERectSource.RenderSize)
            {

                // The target is the object whose property receives this brush; its render size
                // becomes the Viewbox.
                var provideValueTarget = serviceProvider.GetService(typeof (IProvideValueTarget)) as IProvideValueTarget;
                if (provideValueTarget == null || provideValueTarget.TargetObject == null)
                {
                    throw new NullReferenceException("No Target Object");
                }

                var targetUie = SiCVisualTreeTools.GetVisualOf(provideValueTarget) as UIElement;
                if (targetUie != null)
                {
                    helper = new SiCTileBrushHelper(brush);
                    helper.RegisterViewBoxChanged(targetUie, ViewboxRectSource);
                    // Absolute units make the Viewbox a pixel rectangle instead of a 0..1
                    // fraction, so a 200x100 target shows the source region (0,0,200,100).
                    brush.ViewboxUnits = BrushMappingMode.Absolute;
                }
            }

            if (ViewportRectSource == SiERectSource.RenderSize)
            {
                var sourceUie = visual as UIElement;
                if (sourceUie != null)
                {
                    // Reuses the helper from the Viewbox branch so one helper serves both
                    // registrations.
                    if (helper == null) helper = new SiCTileBrushHelper(brush);
                    helper.RegisterViewPortChanges(sourceUie, ViewportRectSource);
                    brush.ViewportUnits = BrushMappingMode.Absolute;
                }
            }

            return brush;
        }

        private class SiCTileBrushHelper
        {
            private readonly TileBrush _brush;
            private UIElement _targetUie;
            private UIElement _sourceUie;

            /// <summary>
            /// Lets the brush hold a reference to its helper as a property value.
            /// </summary>
            private static readonly DependencyProperty TileBrushHelperProperty =
                DependencyProperty.RegisterAttached("TileBrushHelper", typeof(SiCVisualBrushExtension.SiCTileBrushHelper), typeof(SiCVisualBrushExtension.SiCTileBrushHelper),
                                                    new FrameworkPropertyMetadata(null));

            private static SiCTileBrushHelper GetTileBrushHelper(TileBrush obj)
            {
                return (SiCTileBrushHelper) obj.GetValue(TileBrushHelperProperty);
            }

            private static void SetTileBrushHelper(TileBrush obj, SiCVisualBrushExtension.SiCTileBrushHelper value)
            {
                obj.SetValue(TileBrushHelperProperty, value);
            }

            public SiCTileBrushHelper(TileBrush brush)
            {
                _brush = brush;
                SetTileBrushHelper(brush, this);
            }

            internal void RegisterViewBoxChanged(UIElement uie, SiERectSource viewboxRectSource)
            {
                _targetUie = uie;
                // The handler runs after every layout pass, so Viewbox follows later size changes,
                // not just the first layout.
                uie.LayoutUpdated += OnTargetLayoutUpdated;
            }

            internal void RegisterViewPortChanges(UIElement uie, SiERectSource viewportRectSource)
            {
                _sourceUie = uie;
                uie.LayoutUpdated += OnSourceLayoutUpdated;
            }

            private void OnTargetLayoutUpdated(object sender, EventArgs e)
            {
                // Rect(Size) is anchored at (0,0), so only width and height carry over from
                // RenderSize.
                var rect = new Rect(_targetUie.RenderSize);
                _brush.Viewbox = rect;
            }

            private void OnSourceLayoutUpdated(object sender, EventArgs e)
            {
                var rect = new Rect(_sourceUie.RenderSize);
                // Absolute Viewport equal to the source size makes each tile match the source
                // element, e.g. 150x40 gives (0,0,150,40).
                _brush.Viewport = rect;
            }
        }
    }
}
