/*
 * Turns the Visual found by the base class's lookup into a VisualBrush that paints it, sized to
 * the element's rendered size. Each binding update builds a new brush in ProccessVisual and hooks
 * the element's SizeChanged. Later resizes go through fe_SizeChanged to SetViewRect, which resizes
 * the brush currently held in Result.
 */
using System.Windows;
using System.Windows.Media;

namespace FenraNo.BackgroundEffect
{
   public class SiCVisualBrushExtension : SiCVisualBindingExtensionBase<VisualBrush>
   {
      #region Constructors

      public SiCVisualBrushExtension()
         : base()
      {
      }

      public SiCVisualBrushExtension(string name)
         : base(name)
      {
      }

      #endregion Constructors
      #region Overridables
      protected override VisualBrush ProccessVisual(Visual visual)
      {
         VisualBrush vb = null;
         // Returns null when the extension is unbound or no Visual was found; the base class then
         // retries on LayoutUpdated.
         if (TargetObject != null && visual != null)
         {
            vb = new VisualBrush(visual);
            FrameworkElement fe = visual as FrameworkElement;
            if (fe != null)
            {
               vb.ViewportUnits = BrushMappingMode.Absolute;
               vb.Viewport = new Rect(fe.RenderSize);
               // Removing the handler first keeps a single subscription when the same element is
               // processed again on a later update.
               fe.SizeChanged -= fe_SizeChanged;
               fe.SizeChanged += fe_SizeChanged;
            }
         }
         return vb;
      }

      #endregion Overridables
      #region Event Handler

      void fe_SizeChanged(object sender, SizeChangedEventArgs e)
      {
         SetViewRect(sender as FrameworkElement);
      }

      #endregion Event Handler
      #region intern helpers

      private void SetViewRect(FrameworkElement fe)
      {
         // Result holds the brush last returned by ProccessVisual, which sets the initial viewport
         // itself; this updates it on later size changes.
         VisualBrush vb = Result;
         if (vb != null)
         {
            Size size = fe.RenderSize;
            vb.ViewportUnits = BrushMappingMode.Absolute;
            vb.Viewport = new Rect(size);
         }
      }

      #endregion intern helpres
   }
}
