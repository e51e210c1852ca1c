using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;

namespace FenraNo.Markup
{
    /// <summary>
    /// Markup extension that hands the target object and property to BindProperty, whose result
    /// becomes the property value. Outside a TObject target (for example while a template is
    /// parsed) the extension returns itself, so WPF applies it again on the real target.
    /// </summary>
    public class SiCAdapterExtension<TObject, TValue> : MarkupExtension where TObject : class
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            IProvideValueTarget target = serviceProvider != null
                ? serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget
                : null;
            if (target == null)
                return this;

            TObject targetObject = target.TargetObject as TObject;
            DependencyProperty targetProperty = target.TargetProperty as DependencyProperty;
            if (targetObject == null || targetProperty == null)
                return this;

            return BindProperty(targetObject, targetProperty, serviceProvider);
        }

        /// <summary>
        /// The base gives a new empty value: an instance of the property type when that is a TValue
        /// class with a parameterless constructor, else of TValue, and for a list interface a new
        /// List of object.
        /// </summary>
        protected virtual object BindProperty(TObject targetObject, DependencyProperty targetProperty, IServiceProvider serviceProvider)
        {
            Type type = targetProperty.PropertyType;
            if (type.IsAbstract || type.IsInterface || !typeof(TValue).IsAssignableFrom(type))
                type = typeof(TValue);
            if (!type.IsAbstract && !type.IsInterface && type.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(type);
            if (typeof(TValue).IsAssignableFrom(typeof(List<object>)))
                return new List<object>();
            return null;
        }
    }
}
