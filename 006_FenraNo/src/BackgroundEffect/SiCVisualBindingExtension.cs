/*
 * Passes the Visual found by the base class's lookup through unchanged, so the target property
 * receives that element itself rather than something built from it.
 */
using System.Windows.Media;

namespace FenraNo.BackgroundEffect
{
   public class SiCVisualBindingExtension : SiCVisualBindingExtensionBase<Visual>
   {
      #region Constructors

      public SiCVisualBindingExtension()
      {
      }

      public SiCVisualBindingExtension(string name)
         : base(name)
      {
      }

      #endregion Constructors
      #region Overridables

      protected override Visual ProccessVisual(Visual visual)
      {
         return visual;
      }

      #endregion Overridables
   }
}
