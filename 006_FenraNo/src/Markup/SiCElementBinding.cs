using System;
using System.Windows;

namespace FenraNo.Markup
{
    /// <summary>
    /// Follows an element by name, as seen from a source element, and reports each change of the
    /// element found. The name is resolved again whenever the source is loaded, because names
    /// inside templates and later parts of the XAML exist only then. EElementBindingSource.Default,
    /// the only source, looks the name up in the name scopes from the source upwards.
    /// </summary>
    public class SiCElementBinding<T> where T : class
    {
        private readonly WeakReference _source;
        private readonly string _elementName;
        private readonly EventHandler<SiCObjectChangedEventArgs<T>> _elementChanged;
        private T _element;

        public SiCElementBinding(DependencyObject source, string elementName, EElementBindingSource bindingSource, EventHandler<SiCObjectChangedEventArgs<T>> elementChanged)
        {
            _source = new WeakReference(source);
            _elementName = elementName;
            _elementChanged = elementChanged;

            FrameworkElement fe = source as FrameworkElement;
            FrameworkContentElement fce = source as FrameworkContentElement;
            if (fe != null)
                fe.Loaded += Source_Loaded;
            else if (fce != null)
                fce.Loaded += Source_Loaded;

            Update();
        }

        private void Source_Loaded(object sender, RoutedEventArgs e)
        {
            Update();
        }

        private void Update()
        {
            DependencyObject source = _source.Target as DependencyObject;
            T element = source != null ? SiCWpfTools.FindName(_elementName, source) as T : null;
            if (element == _element)
                return;

            _element = element;
            if (_elementChanged != null)
                _elementChanged(this, new SiCObjectChangedEventArgs<T>(element));
        }
    }
}
