using FenraNo.CustomControls;
using FenraNo.Geometry2D;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace FenraNo
{
    /// <summary>
    /// Formats the combined geometry to a combination of <see cref="SiCGeometryGrid"/>
    /// </summary>
    public class SiCChildGeometryGridUnionConverter : MarkupExtension, IMultiValueConverter
    {
        #region MarkupExtension
        /// <summary>
        /// Provides a value for the markup extension.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>this instance.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returns itself so the converter can be used inline in XAML with no static resource.
            return this;
        }
        #endregion

        #region IMultiValueConverter
        /// <summary>
        /// Converts the specified values (parent, child values) to a value that can be consumed by the parent.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object retVal = DependencyProperty.UnsetValue;
            GeometryCollection gc = new GeometryCollection();

            // values[0] must be the parent element; any other input returns UnsetValue, so the
            // binding falls back to its default value.
            if (values != null && values[0] is UIElement)
            {
                // Collects the geometry of every SiCGeometryGrid found under the parent; grids
                // with no geometry are skipped.
                foreach (SiCGeometryGrid geometryGrid in SiCVisualTreeTools.FindChildren<SiCGeometryGrid>(values[0] as UIElement))
                {
                    if (geometryGrid != null && geometryGrid.Geometry != null)
                    {
                        gc.Add(geometryGrid.Geometry);
                    }
                }

                // With no child geometry the result stays UnsetValue, not an empty geometry.
                if (gc.Count > 0)
                {

                    retVal = SiCGeometryCombiner.GetCombinedGeometry(gc, GeometryCombineMode.Union);
                }

            }

            return retVal;
        }

        /// <summary>
        /// The method is not supported by this converter, but is required by the IMultiValueConverter converter.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding must be one-way; a two-way binding that writes back through this
            // converter throws here.
            throw new NotSupportedException();
        }
        #endregion
    }
}
