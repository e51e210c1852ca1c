/*
 * Adds items to the list produced by the base extension. When Item is enumerable, each of its
 * elements is added; otherwise Item itself is added. Because a string is enumerable, an Item of
 * "ab" adds the characters 'a' and 'b'.
 */
using System;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Collections;
using System.Windows;

namespace FenraNo.Markup
{
    public class SiCListCopyExtension : SiCAdapterExtension<DependencyObject, IList>
    {
        public object Item
        {
            get;
            set;
        }

        public SiCListCopyExtension()
        {
        }

        public SiCListCopyExtension(object item)
        {
            Item = item;
        }

        protected override object BindProperty(DependencyObject targetObject, DependencyProperty targetProperty, IServiceProvider serviceProvider)
        {
            object  list = base.BindProperty(targetObject, targetProperty, serviceProvider);
            IList l = list as IList;
            // When the base result is not an IList, it is returned unchanged and nothing is added.
            if (l != null)
            {
                if (Item is IEnumerable)
                {
                    foreach (object o in (IEnumerable)Item)
                        l.Add(o);
                }
                else
                    l.Add(Item);
            }
            return list;
        }
    }
}
