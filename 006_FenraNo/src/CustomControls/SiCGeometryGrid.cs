using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Grid that carries a geometry, so the geometries of several grids can be united into one
    /// shape (see SiCChildGeometryGridUnionConverter). A grid without a geometry is skipped there.
    /// </summary>
    public class SiCGeometryGrid : Grid
    {
        public static readonly DependencyProperty GeometryProperty = DependencyProperty.Register(
            "Geometry", typeof(Geometry), typeof(SiCGeometryGrid), new FrameworkPropertyMetadata(null));

        public Geometry Geometry
        {
            get { return (Geometry)GetValue(GeometryProperty); }
            set { SetValue(GeometryProperty, value); }
        }
    }
}
