/*
 * Computes the bounds of a visual's content area in the coordinates of another visual. A
 * descendant marked with the IsVisualContentArea attached property defines the content area.
 * Without such a descendant, the source itself is used.
 */
using System.Windows;
using System.Windows.Media;

namespace FenraNo.Position
{
    /// <summary>
    /// Provides access to visual content area of a visual
    /// </summary>
    public static class SiCContentArea
    {
        /// <summary>
        /// Gets visual the rendering bounds of the content area of visual
        /// </summary>
        public static Rect GetVisualContentBounds( Visual source, Visual target )
        {
            #region get first children with IsVisualContentArea attached property

            Visual contentArea = source;
            // The first marked descendant in the order GetChildrenRecursive yields is used, and
            // the search stops there.
            foreach ( DependencyObject obj in SiCVisualTreeTools.GetChildrenRecursive( source ) )
            {
                if ( GetIsVisualContentArea( obj ) )
                {
                    contentArea = obj as Visual;
                    break;
                }
            }

            #endregion get first children with IsVisualContentArea attached property

            // Bounds are measured in the content area's own space and then transformed into the
            // target's space. TransformToAncestor throws if the target is not an ancestor of the
            // content area.
            var rect = SiCWpfTools.GetContentBounds( contentArea );

            // A null target means the bounds are returned relative to the source.
            if ( target == null )
                target = source;

            // Transform rect to target
            if ( contentArea != target )
                rect = contentArea.TransformToAncestor( target ).TransformBounds( rect );

            return rect;
        }

        /// <summary>
        /// Attached boolean, false by default. Setting it to true on a descendant marks that
        /// descendant as the content area.
        /// </summary>
        public readonly static DependencyProperty IsVisualContentAreaProperty =
            DependencyProperty.RegisterAttached( "IsVisualContentArea", typeof( bool ), typeof( SiCContentArea ), new FrameworkPropertyMetadata( false ) );

        public static bool GetIsVisualContentArea( DependencyObject obj )
        {
            return (bool)obj.GetValue( IsVisualContentAreaProperty );
        }

        public static void SetIsVisualContentArea( DependencyObject obj, bool value )
        {
            obj.SetValue( IsVisualContentAreaProperty, value );
        }
    }
}
