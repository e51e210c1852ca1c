using System.Windows;
using System.Windows.Data;

namespace FenraNo.Bindings
{
    /// <summary>
    /// Pushes the value of a property of the target element, also a read-only one such as
    /// ActualWidth, into the path Path of the element's DataContext. Example:
    /// TargetProperty="ActualWidth" Path="ViewWidth".
    /// </summary>
    public class SiCPushBinding : Freezable
    {
        /// <summary>
        /// Bound one way to the target element's property.
        /// </summary>
        public static readonly DependencyProperty TargetPropertyListenerProperty = DependencyProperty.Register(
            "TargetPropertyListener", typeof(object), typeof(SiCPushBinding), new UIPropertyMetadata(null, OnTargetPropertyListenerChanged));

        /// <summary>
        /// Bound one way to source to the DataContext path; receives every listener value.
        /// </summary>
        public static readonly DependencyProperty TargetPropertyMirrorProperty = DependencyProperty.Register(
            "TargetPropertyMirror", typeof(object), typeof(SiCPushBinding));

        /// <summary>
        /// Name of the target element's property whose value is pushed.
        /// </summary>
        public string TargetProperty { get; set; }

        /// <summary>
        /// Path in the target element's DataContext that receives the value.
        /// </summary>
        public string Path { get; set; }

        private static void OnTargetPropertyListenerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SiCPushBinding pushBinding = (SiCPushBinding)d;
            pushBinding.SetValue(TargetPropertyMirrorProperty, e.NewValue);
        }

        /// <summary>
        /// Connects the two bindings to targetObject. The DataContext path is followed through
        /// the element, so a new DataContext receives the value too.
        /// </summary>
        public void SetupTargetBinding(DependencyObject targetObject)
        {
            if (targetObject == null || string.IsNullOrEmpty(TargetProperty) || string.IsNullOrEmpty(Path))
                return;

            Binding listenerBinding = new Binding
            {
                Source = targetObject,
                Path = new PropertyPath(TargetProperty),
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(this, TargetPropertyListenerProperty, listenerBinding);

            Binding mirrorBinding = new Binding
            {
                Source = targetObject,
                Path = new PropertyPath("DataContext." + Path),
                Mode = BindingMode.OneWayToSource
            };
            BindingOperations.SetBinding(this, TargetPropertyMirrorProperty, mirrorBinding);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new SiCPushBinding();
        }
    }
}
