/*
 * Abstract non-generic comparer base that holds a sort direction and property name as settable
 * state, leaving Compare and GetSourceObjects to subclasses.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace FenraNo
{
    public abstract class SiCComparatorBase : IComparer
    {
        public abstract int Compare(Object x, Object y);

        protected abstract object[] GetSourceObjects(Object x, Object y);

        /// <summary>
        /// Defaults to Ascending, the enum's zero value, until set.
        /// </summary>
        public ListSortDirection SortDirection { get; set; }

        public string PropertyName { get; set; }
    }
}
