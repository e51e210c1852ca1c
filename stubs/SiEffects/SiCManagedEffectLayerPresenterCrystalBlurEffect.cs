// Stands in for the effects renderer of another product (see SiCEffectsHelper.cs).
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace SiEffects.Behavior
{
    /// <summary>
    /// Managed effect layer drawn blurred.
    /// </summary>
    public class SiCManagedEffectLayerPresenterCrystalBlurEffect : SiCManagedEffectLayerPresenter
    {
        private static bool? s_isCrystalBlurEffectEnabled;

        /// <summary>
        /// True when the graphics hardware renders effects (render tier 2); settable to force it.
        /// </summary>
        public static bool? IsCrystalBlurEffectEnabled
        {
            get
            {
                if (s_isCrystalBlurEffectEnabled == null)
                    s_isCrystalBlurEffectEnabled = (RenderCapability.Tier >> 16) >= 2;
                return s_isCrystalBlurEffectEnabled;
            }
            set { s_isCrystalBlurEffectEnabled = value; }
        }

        public SiCManagedEffectLayerPresenterCrystalBlurEffect()
        {
            Effect = new BlurEffect { Radius = 20, KernelType = KernelType.Gaussian };
        }
    }
}
