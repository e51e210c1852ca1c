using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;
using System.Collections;

namespace FenraNo
{
    public static class SiCItemsSourceHelper
    {
        /// <summary>
        /// AttachedProperty, Wird zum Gruppieren und Sortieren von ItemsSouces verwendet.
        /// </summary>
        public static readonly DependencyProperty GroupNameArrayProperty =
            DependencyProperty.RegisterAttached("GroupNameArray", typeof(String[]), typeof(SiCItemsSourceHelper),
            new FrameworkPropertyMetadata(null, GroupNameArrayPropertyChanged));

        /// <summary>
        /// Retrieves the GroupName Array from a specified object.
        /// </summary>
        /// <param name="obj">The object from which to retrieve the GroupName Array</param>
        /// <returns>The GroupName Array</returns>
        public static String[] GetGroupNameArray(DependencyObject obj)
        {
            return (String[])obj.GetValue(GroupNameArrayProperty);
        }

        /// <summary>
        /// Sets the GroupName Array from a specified object.
        /// </summary>
        /// <param name="obj">The object from which to set the GroupName Array</param>
        /// <param name="value">The GroupName</param>
        public static void SetGroupNameArray(DependencyObject obj, String[] value)
        {
            obj.SetValue(GroupNameArrayProperty, value);
        }

        private static void GroupNameArrayPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
        }

        /// <summary>
        /// Retrieves the GroupName from a specified object.
        /// </summary>
        /// <param name="obj">The object from which to retrieve the GroupName</param>
        /// <param name="level">The Level</param>
        /// <returns>The GroupName</returns>
        public static String GetGroupName(DependencyObject obj, int level)
        {
            // Negative levels are rejected. A level beyond the array returns null rather than
            // throwing.
            if (level < 0)
                throw new ArgumentOutOfRangeException("level", level, "level must >= 0");
            String[] arr = GetGroupNameArray(obj) ?? new String[0];
            if (level < arr.Length)
                return arr[level];
            else
                return null;
        }

        /// <summary>
        /// Sets the GroupName from a specified object.
        /// </summary>
        /// <param name="obj">The object from which to set the GroupName</param>
        /// <param name="value">The GroupName</param>
        public static void SetGroupName(DependencyObject obj, int level, String value)
        {
            if (level < 0)
                throw new ArgumentOutOfRangeException("level", level, "level must >= 0");
            String[] arr = GetGroupNameArray(obj) ?? new String[0];
            if (level < arr.Length) // no need to expand array
            {
                if (arr[level] == value)
                    return;
            }
            else // arr must be expanded
            {
                if (value == null) // with null no need for expansion
                    return; // nothing to do

            }
            // A new array is always created, so the property sees a new value. For example, with
            // ["a","b"] and level 4 set to "A", the result is ["a","b",null,null,"A"].
            String[] newNames = new String[Math.Max(level + 1, arr.Length)];
            Array.Copy(arr, newNames, arr.Length);
            newNames[level] = value;
            SetGroupNameArray(obj, newNames);
        }

        /// <summary>
        /// creates a new CollectionView with Grouping and Sorting
        /// </summary>
        /// <param name="source">datasource</param>
        /// <param name="groupComparer">GroupComparer Interface which determines the groups an grouporder</param>
        /// <param name="sortComparer">Comparer used for sorting inside a group. If null groupComaparer is used.</param>
        /// <returns></returns>
        public static ICollectionView CreateCollectionView(IList source, SiIGroupComparer groupComparer = null, IComparer sortComparer = null)
        {
            // Grouping is applied only with a group comparer. Without a sort comparer, the group
            // description also does the sorting.
            ListCollectionView res = new ListCollectionView(source);
            SiCGroupDescription groupDescription = null;
            if (groupComparer != null)
                res.GroupDescriptions.Add(groupDescription = new SiCGroupDescription(source, groupComparer));
            if (sortComparer == null && groupDescription != null)
                res.CustomSort = groupDescription;
            else
                res.CustomSort = sortComparer;
            return res;
        }

        private class SiCGroupDescription : GroupDescription, IComparer
        {
            private IList source;
            private SiIGroupComparer groupComparer;
            private int maxLevel;
            private int groupNumber = 0;

            public SiCGroupDescription(IList source, SiIGroupComparer groupComparer)
            {
                this.source = source;
                this.groupComparer = groupComparer;
            }

            /// <summary>
            /// maxLevel records the deepest level requested, and Compare uses it.
            /// </summary>
            public override object GroupNameFromItem(Object item, Int32 level, System.Globalization.CultureInfo culture)
            {
                if (level > maxLevel)
                    maxLevel = level;
                DependencyObject element = item as DependencyObject;
                if (element != null)
                {
                    string s = SiCItemsSourceHelper.GetGroupName(element, level);
                    // Borrows the name of any other item that the comparer can compare at this
                    // level (a non-null result), so related items end up in the same group.
                    if (s == null && groupComparer != null)
                    {
                        // search any item in list where a group could be determined.
                        for (int i = 0; i < source.Count; i++)
                        {
                            DependencyObject t = source[i] as DependencyObject;
                            if (t != null && element != t)
                            {
                                if (groupComparer.CompareGroupItems(element, t, level).HasValue)
                                {
                                    //Found. use the GroupName
                                    s = SiCItemsSourceHelper.GetGroupName(t, level);
                                    if (s != null)
                                    {
                                        SiCItemsSourceHelper.SetGroupName(element, level, s);
                                        return s;
                                    }
                                }

                            }
                        }
                    }
                    // Otherwise a new name unique to this description is made, e.g. AutoGroup0,
                    // then AutoGroup1. It is stored on the item so later calls reuse it.
                    if (s == null)
                        s = CreateGroupName();
                    SiCItemsSourceHelper.SetGroupName(element, level, s);
                    return s;
                }
                else
                    return null;
            }

            private string CreateGroupName()
            {
                const string autostr = "AutoGroup";
                return autostr + groupNumber++;
            }

            #region IComparer Members

            /// <summary>
            /// Compares levels 0 to maxLevel in order; the first non-zero result decides. A null
            /// result at any level yields -1. Before any grouping, maxLevel is 0, so only level 0
            /// is compared.
            /// </summary>
            public int Compare(Object x, Object y)
            {
                int r = -1;
                for (int i = 0; i <= maxLevel; i++)
                {
                    int? a = groupComparer.CompareGroupItems(x, y, i);
                    if (!a.HasValue)
                        return -1;
                    r = a.Value;
                    if (r != 0)
                        break;
                }
                return r;
            }

            #endregion
        }


    }
}
