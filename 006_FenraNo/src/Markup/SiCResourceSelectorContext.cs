/*
 * Collects the resource sources visible where a markup extension is evaluated and looks keys up in
 * them. GetResourceDictionaries asks the XAML parser's ambient provider for enclosing dictionaries
 * and elements and for the Resources of styles, templates and the application. It expands styles
 * along their BasedOn chain and appends the root object. CreateResourceSelectorContext stores that
 * list, and TryFindResource walks it in order, falling back to the application resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xaml;

namespace FenraNo.Markup
{
    internal class SiCResourceSelectorContext : SiIResourceSelectorContext
    {
        /// <summary>
        /// In this message template, {0} receives the markup extension's type name and {1} the name
        /// of the missing service.
        /// </summary>
        private const string MarkupExtensionNoContext = "MarkupExtensionNoContext=Markup extension '{0}' requires '{1}' be implemented in the IServiceProvider for ProvideValue.";
        private ICollection<object> _sources;

        private SiCResourceSelectorContext()
        {
        }

        /// <summary>
        /// In the shown code this always returns true. A missing required service makes
        /// GetResourceDictionaries throw instead.
        /// </summary>
        internal static bool CreateResourceSelectorContext(IServiceProvider serviceProvider, out SiCResourceSelectorContext resourceSelectorContext, Type typeofMarkupExtension)
        {
            var result = new SiCResourceSelectorContext();
            result._sources = GetResourceDictionaries(serviceProvider, typeofMarkupExtension);
            resourceSelectorContext = result;
            return true;
        }

        /// <summary>
        /// Only the first element in the list is asked, because its own TryFindResource already
        /// searches up its tree. Later elements are skipped, but dictionaries are still checked in
        /// order.
        /// </summary>
        public object TryFindResource(object resourceId)
        {
            object value = null;
            bool found = false;
            foreach (object o in _sources)
            {
                if (o is System.Windows.FrameworkContentElement)
                {
                    if (found)
                        continue;
                    value = ((System.Windows.FrameworkContentElement)o).TryFindResource(resourceId);
                    found = true;
                }
                else if (o is FrameworkElement)
                {
                    if (found)
                        continue;
                    value = ((System.Windows.FrameworkElement)o).TryFindResource(resourceId);
                    found = true;
                }
                else if (o is IDictionary)
                {
                    IDictionary resDict = (IDictionary)o;
                    if (resDict.Contains(resourceId))
                        return resDict[resourceId];
                }
                // A non-null result from an element ends the search. A null result leaves later
                // dictionaries to be tried.
                if (value != null)
                    return value;
            }
            // Application.Current is consulted only when no element was in the list, because an
            // element's lookup already reaches the application resources. For example, a list
            // holding only dictionaries that lack the key falls through to it.
            return found ? null : Application.Current.TryFindResource(resourceId);
        }

        internal static ICollection<object> GetResourceDictionaries(IServiceProvider serviceProvider, Type typeofMarkupExtension)
        {
            IXamlSchemaContextProvider schemaContextProvider = serviceProvider.GetService(typeof(IXamlSchemaContextProvider)) as IXamlSchemaContextProvider;
            if (schemaContextProvider == null)
            {
                throw new InvalidOperationException(string.Format(MarkupExtensionNoContext, typeofMarkupExtension.Name, "IXamlSchemaContextProvider"));
            }
            IAmbientProvider ambientProvider = serviceProvider.GetService(typeof(IAmbientProvider)) as IAmbientProvider;
            if (ambientProvider == null)
            {
                throw new InvalidOperationException(string.Format(MarkupExtensionNoContext, typeofMarkupExtension.Name, "IAmbientProvider"));
            }
            XamlSchemaContext schemaContext = schemaContextProvider.SchemaContext;
            XamlType typeofStyle = schemaContext.GetXamlType(typeof(Style));
            XamlType typeofFrameworkTemplate = schemaContext.GetXamlType(typeof(FrameworkTemplate));
            XamlType typeofApplication = schemaContext.GetXamlType(typeof(Application));
            XamlType typeofContentElement = schemaContext.GetXamlType(typeof (FrameworkContentElement));
            // A null ceiling means no type stops the upward search, and true limits it to objects
            // still on the live parse stack.
            var values = ambientProvider.GetAllAmbientValues(null, true, new XamlType[] { schemaContext.GetXamlType(typeof(ResourceDictionary)), 
                                                                                          typeofContentElement,
                                                                                          schemaContext.GetXamlType(typeof(FrameworkElement))}, 
                                                                                          new XamlMember[] {   typeofStyle.GetMember("Resources"),
                                                                                                               typeofStyle.GetMember("BasedOn"),
                                                                                                               typeofFrameworkTemplate.GetMember("Resources"),
                                                                                                               typeofApplication.GetMember("Resources") });
            var ambientValues = (List<AmbientPropertyValue>)values;
            var dicList = new FenraNo.Collections.SiCWeakReferenceList<object>(ambientValues.Count);
            for (int i = 0; i < ambientValues.Count; i++)
            {
                var v = ambientValues[i];
                AddSource(dicList, v.Value);
            }
            // The root object is added after the ambient values, so it is consulted last. Without
            // an IRootObjectProvider it is simply left out.
            var rootObjectProvider = serviceProvider.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider;
            if (rootObjectProvider != null)
                AddSource(dicList, rootObjectProvider.RootObject);
            return dicList;
        }

        private static void AddSource(ICollection<object> dicList, object value)
        {
            if (value is Style)
            {
                // A Style contributes its own Resources and those of each style it is BasedOn,
                // nearest first, so a key in a derived style wins over its base.
                for (Style style = (Style)value; style != null; style = style.BasedOn)
                {
                    ResourceDictionary dic = style.Resources;
                    if (dic != null)
                        dicList.Add(dic);
                }
            }
            else
                dicList.Add(value);
        }

    }
}
