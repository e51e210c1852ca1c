// Stands in for the effects renderer of another product (namespaces SiEffects and
// SiEffects.Behavior). A plain
// stand-in: the effect layers draw their sources through visual brushes, the crystal blur uses
// WPF's BlurEffect.
using System.Reflection;
using System.Windows;

namespace SiEffects
{
    /// <summary>
    /// System helpers of the effects library.
    /// </summary>
    public static class SiCEffectsHelper
    {
        private static Vector? s_systemDpiFactors;

        /// <summary>
        /// System DPI divided by 96, per axis; (1, 1) when the system DPI cannot be read.
        /// </summary>
        public static Vector SystemDpiFactors
        {
            get
            {
                if (s_systemDpiFactors == null)
                    s_systemDpiFactors = new Vector(ReadDpi("DpiX") / 96.0, ReadDpi("Dpi") / 96.0);
                return s_systemDpiFactors.Value;
            }
        }

        private static double ReadDpi(string propertyName)
        {
            PropertyInfo property = typeof(SystemParameters).GetProperty(propertyName, BindingFlags.NonPublic | BindingFlags.Static);
            object value = property != null ? property.GetValue(null, null) : null;
            return value is int && (int)value > 0 ? (int)value : 96.0;
        }
    }
}
