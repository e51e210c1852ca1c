// Stand-in for ComponentOwl.BetterListView (a commercial list control, not served): the members
// BrideNo uses, handed on to the WinForms ListView (columns, groups, check boxes and checked
// items, selection, sorting by the sub-items' keys, hit test).
namespace ComponentOwl.BetterListView
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    public enum BetterListViewCheckBoxes { Hidden, TwoState }

    public enum BetterListViewView { Details }

    public enum BetterListViewSortMethod { Auto }

    public enum BetterListViewColumnHeaderStyle { None, Sortable }

    public enum BetterListViewSortedColumnsRowsHighlight { ShowAlways }

    [Flags]
    public enum BetterListViewHitTestLocations { None = 0, Item = 1 }

    public delegate void BetterListViewItemCheckEventHandler(object sender, BetterListViewItemCheckEventArgs eventArgs);

    public delegate void BetterListViewItemCheckedEventHandler(object sender, BetterListViewItemCheckedEventArgs eventArgs);

    public class BetterListViewItemCheckEventArgs : EventArgs
    {
        public IEnumerable<BetterListViewItem> Items { get; internal set; }

        public CheckState NewCheckState { get; internal set; }
    }

    public class BetterListViewItemCheckedEventArgs : EventArgs
    {
    }

    public class BetterListViewHitTestInfo
    {
        public BetterListViewHitTestLocations Locations { get; internal set; }

        public BetterListViewItem ItemDisplay { get; internal set; }
    }

    public class BetterListViewSubItem : ListViewItem.ListViewSubItem
    {
        public BetterListViewSubItem(string text)
        {
            this.Text = text;
        }

        /// <summary>Sort key of the sub-item; the text when unset.</summary>
        public IComparable Key { get; set; }
    }

    public class BetterListViewSubItemCollection
    {
        private readonly ListViewItem.ListViewSubItemCollection _inner;

        internal BetterListViewSubItemCollection(ListViewItem.ListViewSubItemCollection inner)
        {
            this._inner = inner;
        }

        public ListViewItem.ListViewSubItem this[int index] => this._inner[index];

        public ListViewItem.ListViewSubItem this[string name] => this._inner.Cast<ListViewItem.ListViewSubItem>().FirstOrDefault(s => s.Name == name);

        public void AddRange(BetterListViewSubItem[] items)
        {
            foreach (BetterListViewSubItem item in items)
                this._inner.Add(item);
        }
    }

    public class BetterListViewItem : ListViewItem
    {
        public BetterListViewItem(string text) : base(text)
        {
        }

        public new BetterListViewSubItemCollection SubItems => new BetterListViewSubItemCollection(base.SubItems);
    }

    public class BetterListViewColumnHeader : ColumnHeader
    {
        public BetterListViewSortMethod SortMethod { get; set; }

        public BetterListViewColumnHeaderStyle Style { get; set; }

        public bool PreferredSortOrderAscending { get; set; } = true;
    }

    /// <summary>ListViewGroup is sealed, so the group wraps one and is kept on its Tag.</summary>
    public class BetterListViewGroup
    {
        public BetterListViewGroup(string key, string header)
        {
            this.Group = new ListViewGroup(key, header) { Tag = this };
        }

        internal ListViewGroup Group { get; }

        public ListView.ListViewItemCollection Items => this.Group.Items;
    }

    /// <summary>
    /// A typed view over one of the ListView's collections.
    /// </summary>
    public class BetterListViewItemCollection : IEnumerable<BetterListViewItem>
    {
        private readonly Func<IList> _list;
        private readonly Action<BetterListViewItem> _add;

        internal BetterListViewItemCollection(Func<IList> list, Action<BetterListViewItem> add)
        {
            this._list = list;
            this._add = add;
        }

        public int Count => this._list().Count;

        public void Add(BetterListViewItem item) => this._add(item);

        /// <summary>Selects exactly the given items (SelectedItems only).</summary>
        public void Set(IEnumerable<BetterListViewItem> items)
        {
            List<BetterListViewItem> wanted = items.ToList();
            foreach (BetterListViewItem item in this._list().Cast<BetterListViewItem>().ToList())
                item.Selected = false;
            foreach (BetterListViewItem item in wanted)
                item.Selected = true;
        }

        public IEnumerator<BetterListViewItem> GetEnumerator() => this._list().Cast<BetterListViewItem>().ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    public class BetterListViewColumnHeaderCollection : IEnumerable<BetterListViewColumnHeader>
    {
        private readonly ListView.ColumnHeaderCollection _inner;

        internal BetterListViewColumnHeaderCollection(ListView.ColumnHeaderCollection inner)
        {
            this._inner = inner;
        }

        public int Count => this._inner.Count;

        public BetterListViewColumnHeader this[int index] => (BetterListViewColumnHeader)this._inner[index];

        public BetterListViewColumnHeader Add(string text, int width)
        {
            BetterListViewColumnHeader column = new BetterListViewColumnHeader { Text = text, Width = width };
            this._inner.Add(column);
            return column;
        }

        public IEnumerator<BetterListViewColumnHeader> GetEnumerator() => this._inner.Cast<BetterListViewColumnHeader>().ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    public class BetterListViewGroupCollection
    {
        private readonly ListViewGroupCollection _inner;

        internal BetterListViewGroupCollection(ListViewGroupCollection inner)
        {
            this._inner = inner;
        }

        public BetterListViewGroup this[int index] => (BetterListViewGroup)this._inner[index].Tag;

        public void Add(BetterListViewGroup group) => this._inner.Add(group.Group);

        public int IndexOfKey(string key)
        {
            for (int i = 0; i < this._inner.Count; i++)
            {
                if (this._inner[i].Name == key)
                    return i;
            }
            return -1;
        }

        public bool ContainsKey(string key) => this.IndexOfKey(key) >= 0;
    }

    public class BetterListView : ListView, ISupportInitialize
    {
        public BetterListView()
        {
            base.View = System.Windows.Forms.View.Details;
        }

        public new event BetterListViewItemCheckEventHandler ItemCheck;

        public new event BetterListViewItemCheckedEventHandler ItemChecked;

        public new BetterListViewItemCollection Items => new BetterListViewItemCollection(() => base.Items, item => base.Items.Add(item));

        /// <summary>Add checks the item.</summary>
        public new BetterListViewItemCollection CheckedItems => new BetterListViewItemCollection(() => base.CheckedItems, item => item.Checked = true);

        public new BetterListViewItemCollection SelectedItems => new BetterListViewItemCollection(() => base.SelectedItems, item => item.Selected = true);

        public new BetterListViewColumnHeaderCollection Columns => new BetterListViewColumnHeaderCollection(base.Columns);

        public new BetterListViewGroupCollection Groups => new BetterListViewGroupCollection(base.Groups);

        public new BetterListViewCheckBoxes CheckBoxes
        {
            get => base.CheckBoxes ? BetterListViewCheckBoxes.TwoState : BetterListViewCheckBoxes.Hidden;
            set => base.CheckBoxes = value != BetterListViewCheckBoxes.Hidden;
        }

        /// <summary>
        /// Only Details exists in this stub, and the setter ignores its value and keeps Details.
        /// The real control also offers other views, such as icon and tile layouts.
        /// </summary>
        public new BetterListViewView View
        {
            get => BetterListViewView.Details;
            set => base.View = System.Windows.Forms.View.Details;
        }

        /// <summary>
        /// This property and the four below it are only stored; nothing in this stub reads them. In
        /// the real control they set the header and group fonts, the background image's placement
        /// and opacity, and the highlighting of sorted columns; here they change nothing on screen.
        /// </summary>
        public BetterListViewSortedColumnsRowsHighlight SortedColumnsRowsHighlight { get; set; }

        public Font FontColumns { get; set; }

        public Font FontGroups { get; set; }

        public ContentAlignment BackgroundImageAlignment { get; set; }

        public byte BackgroundImageOpacity { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>Removes all items, columns and groups.</summary>
        public new void Clear()
        {
            base.Clear();
            base.Groups.Clear();
        }

        /// <summary>Sorts the rows by the given column's sub-item keys (texts where no key is set).</summary>
        public void Sort(int column, bool ascending)
        {
            this.ListViewItemSorter = new KeyComparer(column, ascending);
            this.Sort();
        }

        /// <summary>Hit test at the current mouse position.</summary>
        public BetterListViewHitTestInfo HitTest()
        {
            ListViewHitTestInfo info = this.HitTest(this.PointToClient(Control.MousePosition));
            return new BetterListViewHitTestInfo
            {
                Locations = info.Item != null ? BetterListViewHitTestLocations.Item : BetterListViewHitTestLocations.None,
                ItemDisplay = info.Item as BetterListViewItem
            };
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);
            BetterListViewColumnHeader column = this.Columns[e.Column];
            if (column.Style != BetterListViewColumnHeaderStyle.Sortable)
                return;
            KeyComparer current = this.ListViewItemSorter as KeyComparer;
            bool ascending = current != null && current.Column == e.Column ? !current.Ascending : column.PreferredSortOrderAscending;
            this.Sort(e.Column, ascending);
        }

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            base.OnItemCheck(ice);
            this.ItemCheck?.Invoke(this, new BetterListViewItemCheckEventArgs
            {
                Items = new[] { (BetterListViewItem)base.Items[ice.Index] },
                NewCheckState = ice.NewValue
            });
        }

        protected override void OnItemChecked(ItemCheckedEventArgs e)
        {
            base.OnItemChecked(e);
            this.ItemChecked?.Invoke(this, new BetterListViewItemCheckedEventArgs());
        }

        private class KeyComparer : IComparer
        {
            public KeyComparer(int column, bool ascending)
            {
                this.Column = column;
                this.Ascending = ascending;
            }

            public int Column { get; }

            public bool Ascending { get; }

            public int Compare(object x, object y)
            {
                int result = Comparer.Default.Compare(KeyOf((ListViewItem)x), KeyOf((ListViewItem)y));
                return this.Ascending ? result : -result;
            }

            private object KeyOf(ListViewItem item)
            {
                if (this.Column >= item.SubItems.Count)
                    return string.Empty;
                ListViewItem.ListViewSubItem subItem = item.SubItems[this.Column];
                return (subItem as BetterListViewSubItem)?.Key ?? subItem.Text;
            }
        }
    }
}
