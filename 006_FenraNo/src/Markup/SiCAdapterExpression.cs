using System.Windows;

namespace FenraNo.Markup
{
    /// <summary>
    /// Adapter expression base class
    /// </summary>
    public class SiCAdapterExpression< TObject >
    {
        /// <summary>
        /// TargetObject of adapter
        /// </summary>
        protected TObject TargetObject { get; private set; }

        /// <summary>
        /// TargetProperty of adapter
        /// </summary>
        protected DependencyProperty TargetProperty { get; private set; }

        /// <summary>
        /// Constructor with targetObject and targetProperty
        /// </summary>
        protected SiCAdapterExpression( TObject targetObject, DependencyProperty targetProperty )
        {
            // This pair names the property that derived expressions write. It is fixed for the
            // lifetime of the expression.
            TargetObject = targetObject;
            TargetProperty = targetProperty;
        }
    }
}
