using System.Collections.Generic;
using System.Windows.Media;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Combines geometries one after the other with the same mode.
    /// </summary>
    public static class SiCGeometryCombiner
    {
        /// <summary>
        /// Null for no geometries; one geometry is returned as it is.
        /// </summary>
        public static Geometry GetCombinedGeometry(IEnumerable<Geometry> geometries, GeometryCombineMode mode)
        {
            Geometry result = null;
            foreach (Geometry geometry in geometries)
            {
                if (geometry == null)
                    continue;
                result = result == null ? geometry : new CombinedGeometry(mode, result, geometry);
            }
            return result;
        }
    }
}
