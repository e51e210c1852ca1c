using System;
using System.Windows;
using System.Windows.Markup;
using System.Reflection;

namespace FenraNo.Markup
{
    /// <summary>
    /// Helpers for markup extensions to read the object and property that their value is being
    /// assigned to.
    /// </summary>
    public static class SiCMarkupHelper
    {
        /// <summary>
        /// Gets an 'IProvidTarget' object when available.
        /// An exception is thrown is one of the 'TargetObject' or 'TargetProperty' is not set
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <param name="extension">The requester extension.</param>
        /// <param name="checkProperty">if set to <c>true</c> then the TargetProperty is check, otherwise not.</param>
        /// <returns>IProvidTarget</returns>
        public static IProvideValueTarget GetProvideValueTarget(IServiceProvider serviceProvider, object extension = null, bool checkProperty = true)
        {
            // Retrieve infos to set the resource to the right object
            var service = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
            // A missing service returns null rather than throwing.
            if (service == null) return null;

            if (service.TargetObject == null)
                throw new NullReferenceException(GetTypeName(extension) + ": TargetObject is not set");
            // SharedDp is the target inside templates and styles; there the real target is not
            // known yet, so null is returned.
            if (service.TargetObject == null || service.TargetObject.GetType().FullName == "System.Windows.SharedDp")
                return null;  // designtime context

            // checkProperty=false lets callers accept a target object without a property.
            if (checkProperty && service.TargetProperty == null)
                    throw new NullReferenceException(GetTypeName(extension) + ": TargetProperty is not set");

            return service;
        }

        /// <summary>
        /// Gets the target object and the target property as a dependent property
        /// An exception is throws is one of them are not a DependencyObject/DependencyProperty
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <param name="targetObject">The target object.</param>
        /// <param name="targetProperty">The target property.</param>
        /// <param name="extension">The requester extension.</param>
        /// <returns><c>false</c> in design mode, otherwise <c>true</c></returns>
        public static bool GetDependencyTarget(IServiceProvider serviceProvider, out DependencyObject targetObject, out DependencyProperty targetProperty, object extension = null)
        {
            // Throws on a missing TargetObject or TargetProperty, so callers get false only for
            // the template case.
            var service = GetProvideValueTarget(serviceProvider, extension);

            if (service == null) // In case of designtime context.
            {
                targetObject = null;
                targetProperty = null;

                return false;
            } 
            
            targetObject = service.TargetObject as DependencyObject;
            if (targetObject == null) throw new InvalidOperationException(GetTypeName(extension) + ": TargetObject is not a DependencyObject");

            targetProperty = service.TargetProperty as DependencyProperty;
            if (targetProperty == null) throw new InvalidOperationException(GetTypeName(extension) + ": TargetProperty is not a DependencyProperty");
            
            return true;
        }
        
        private static string GetTypeName(object extension)
        {
            // "-" marks messages when no extension was passed.
            return extension == null ? "-" : extension.GetType().FullName;
        }
        /// <summary>
        /// Gets the actual value of the target property
        /// Throw an exception if TargetObject and TargetProperty are not set
        /// </summary>
        /// <param name="extension">The requester extension.</param>
        /// <param name="serviceProvider">The service provider.</param>
        /// <param name="service">The service (internal use only).</param>
        /// <returns>The value of the TargetObject/TargetProperty</returns>
        internal static object GetPropertyValue(object extension, IServiceProvider serviceProvider, IProvideValueTarget service = null)
        {
            if (service == null)
                service = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
            if (service == null) return null;

            // Exception when one of the TargetObject or TargetProperty are not set
            if (service.TargetObject == null) throw new NullReferenceException(GetTypeName(extension) + ": TargetObject is not set");            
            // Inside templates the extension itself is returned so evaluation can repeat per
            // instance.
            if (service.TargetObject == null || service.TargetObject.GetType().FullName == "System.Windows.SharedDp")
                return extension;// Design time

            // TargetProperty can be a DependencyProperty or a PropertyInfo
            if (service.TargetProperty == null)
                throw new NullReferenceException(GetTypeName(extension) + ": TargetProperty is not set");

            // Dependency properties are read through GetValue; plain CLR properties through
            // reflection.
            if (service.TargetProperty is DependencyProperty && service.TargetObject is DependencyObject)
                return ((DependencyObject)service.TargetObject).GetValue((DependencyProperty)service.TargetProperty);
            else if (service.TargetProperty is PropertyInfo)
                return ((PropertyInfo)service.TargetProperty).GetValue(service.TargetObject, null);
            
            // A target of any other kind gives null.
            return null;
        }

        /// <summary>
        /// Gets the type of a property used as Target property
        /// </summary>
        /// <param name="property">The property info target.</param>
        /// <returns>The type of the property</returns>
        /// <exception cref="NotSupportedException">Type not supported</exception>
        internal static Type GetPropertyTypeOf(object property)
        {
            if (property == null) return null;

            if (property is DependencyProperty)
                return ((DependencyProperty)property).PropertyType;

            if (property is PropertyInfo)
                return ((PropertyInfo)property).PropertyType;

            // Only DependencyProperty and PropertyInfo are supported.
            throw new NotSupportedException(string.Format("Type {0} is not supported", property.GetType().FullName));
        }
    }
}
