// Stands in for the effects renderer of another product (see SiCEffectsHelper.cs).
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media;

namespace SiEffects.Behavior
{
    /// <summary>
    /// Draws its sources, each where it lies relative to the layer, through a visual brush.
    /// Setting ForceRefresh to true redraws once and resets it.
    /// </summary>
    public class SiCEffectLayer : FrameworkElement
    {
        public static readonly DependencyProperty SourcesProperty = DependencyProperty.Register(
            "Sources", typeof(ObservableCollection<SiEffects.SiCEffectSource>), typeof(SiCEffectLayer),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnSourcesChanged));

        public static readonly DependencyProperty ForceRefreshProperty = DependencyProperty.Register(
            "ForceRefresh", typeof(bool), typeof(SiCEffectLayer), new FrameworkPropertyMetadata(false, OnForceRefreshChanged));

        public SiCEffectLayer()
        {
            SetCurrentValue(SourcesProperty, new ObservableCollection<SiEffects.SiCEffectSource>());
        }

        public ObservableCollection<SiEffects.SiCEffectSource> Sources
        {
            get { return (ObservableCollection<SiEffects.SiCEffectSource>)GetValue(SourcesProperty); }
            set { SetValue(SourcesProperty, value); }
        }

        public bool ForceRefresh
        {
            get { return (bool)GetValue(ForceRefreshProperty); }
            set { SetValue(ForceRefreshProperty, value); }
        }

        private static void OnSourcesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SiCEffectLayer layer = (SiCEffectLayer)d;
            INotifyCollectionChanged oldSources = e.OldValue as INotifyCollectionChanged;
            INotifyCollectionChanged newSources = e.NewValue as INotifyCollectionChanged;
            if (oldSources != null)
                oldSources.CollectionChanged -= layer.Sources_CollectionChanged;
            if (newSources != null)
                newSources.CollectionChanged += layer.Sources_CollectionChanged;
        }

        private void Sources_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InvalidateVisual();
        }

        private static void OnForceRefreshChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                SiCEffectLayer layer = (SiCEffectLayer)d;
                layer.InvalidateVisual();
                layer.SetCurrentValue(ForceRefreshProperty, false);
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (Sources == null)
                return;

            foreach (SiEffects.SiCEffectSource source in Sources)
            {
                FrameworkElement element = source != null ? source.SourceFrameworkElement : null;
                if (element == null || !element.IsVisible || PresentationSource.FromVisual(element) == null || PresentationSource.FromVisual(this) == null)
                    continue;

                Point topLeft = PointFromScreen(element.PointToScreen(new Point()));
                Rect bounds = new Rect(topLeft, new Size(element.ActualWidth, element.ActualHeight));
                drawingContext.PushOpacity(source.Opacity);
                drawingContext.DrawRectangle(new VisualBrush(element), null, bounds);
                drawingContext.Pop();
            }
        }
    }
}
