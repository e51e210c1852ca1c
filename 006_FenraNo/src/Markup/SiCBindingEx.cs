/*
 * Markup extension that holds a Binding and forwards its settable properties to it. For an
 * ordinary target it returns the binding's own result, while in the cases ProvideValue tests it
 * returns itself or the bare Binding. Connect binds a Binding to a private dependency object so
 * code can observe value changes through a callback without a visible target.
 */
namespace FenraNo.Markup
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;

    public class SiCBindingEx : MarkupExtension
    {
        /// <summary>
        /// Private carrier whose Value property receives the binding; each change of Value calls
        /// the handler given at construction, with the carrier as sender.
        /// </summary>
        private class BindingTarget : DependencyObject
        {
            private DependencyPropertyChangedEventHandler _valueChanged;

            public BindingTarget(DependencyPropertyChangedEventHandler valueChanged)
            {
                _valueChanged = valueChanged;
            }

            #region Properties

            public object Value
            {
                get
                {
                    return GetValue(ValueProperty);
                }
                set
                {
                    SetValue(ValueProperty, value);
                }
            }
            #endregion Properties

            #region DependencyProperties

            public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(BindingTarget), new FrameworkPropertyMetadata(null, ValuePropertyChanged));

            private static void ValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
            {
                BindingTarget target = (BindingTarget)sender;
                // A null handler is allowed, and changes are then ignored.
                if (target._valueChanged != null) target._valueChanged(sender, args);
            }
            #endregion DependencyProperties
        }

        /// <summary>
        /// Every forwarding property reads and writes this one instance, and derived classes reach
        /// it through the protected Binding property.
        /// </summary>
        private readonly Binding _binding = new Binding();

        public SiCBindingEx()
        {

        }

        public SiCBindingEx(string path)
        {
            Path = new PropertyPath(path);
        }

        public PropertyPath Path
        {
            get { return _binding.Path; }
            set { _binding.Path = value; }
        }

        public string ElementName
        {
            get { return _binding.ElementName; }
            set { _binding.ElementName = value; }
        }

        public virtual IValueConverter Converter
        {
            get { return _binding.Converter; }
            set { _binding.Converter = value; }
        }

        public BindingMode Mode
        {
            get { return _binding.Mode; }
            set { _binding.Mode = value; }
        }

        public object FallbackValue
        {
            get { return _binding.FallbackValue; }
            set { _binding.FallbackValue = value; }
        }

        public object Source
        {
            get { return _binding.Source; }
            set { _binding.Source = value; }
        }

        public RelativeSource RelativeSource
        {
            get { return _binding.RelativeSource; }
            set { _binding.RelativeSource = value; }
        }

        protected Binding Binding
        {
            get { return _binding; }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var valueTargetProvider = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
            // Without a value target service nothing can be bound, so the extension returns
            // itself.
            if (valueTargetProvider == null) return this;
            // A null target object, or WPF's internal shared placeholder used while templates are
            // parsed, also yields the extension itself instead of a binding result.
            if (valueTargetProvider.TargetObject == null || valueTargetProvider.TargetObject.GetType().FullName == "System.Windows.SharedDp") return this;
            // A target object without a target property is an error, reported with this
            // extension's type name.
            if (valueTargetProvider.TargetProperty == null) throw new NullReferenceException(this.GetType().FullName + ": TargetProperty is not set");

            // Targets derived from SiCCollectionViewExtensionBase receive the Binding object
            // itself, not the result of evaluating it.
            if (valueTargetProvider.TargetObject is SiCCollectionViewExtensionBase) return _binding;

            return _binding.ProvideValue(serviceProvider);
        }

        public static BindingExpressionBase Connect(Binding binding, DependencyPropertyChangedEventHandler valueChanged)
        {
            BindingTarget target = new BindingTarget(valueChanged);
            // Value starts as null, so the handler fires when the binding first yields a non-null
            // value and on each later change.
            return BindingOperations.SetBinding(target, BindingTarget.ValueProperty, binding);
        }
    }
}
