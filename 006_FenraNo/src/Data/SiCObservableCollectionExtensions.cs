/*
 * Groups items of an observable list into keyed, bindable groups and keeps them in sync as the
 * list changes. SiCGroupingCollectionView listens to the source's CollectionChanged and keeps a
 * key-to-group dictionary and an ordered Groups collection in step. Groups are created on first
 * add and dropped once emptied, and setting Filter rebuilds everything from the source. The
 * constructor does not group items that already exist; grouping starts with the first change or
 * the first Filter assignment. SiCDelegateGroupDescription separately lets a WPF collection view
 * group by a delegate.
 */
using FenraNo.CustomControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;

namespace FenraNo.Data
{
    /// <summary>
    /// GroupDescription whose group name is produced by a delegate.
    /// </summary>
    public class SiCDelegateGroupDescription<TItem, TProperty> : GroupDescription
        where TItem : class
    {
        private Func<TItem, TProperty> _propertyGetter;
        public Func<TItem, TProperty> PropertyGetter
        {
            get { return _propertyGetter; }
            set 
            {
                _propertyGetter = value;
                // Raises the GroupDescription PropertyChanged event so that listeners see the new
                // getter.
                OnPropertyChanged(new PropertyChangedEventArgs("PropertyGetter"));
            }
        }
        public SiCDelegateGroupDescription(Func<TItem, TProperty> propertyGetter)
        {
            PropertyGetter = propertyGetter;
        }

        /// <summary>
        /// Items of type TItem are grouped by the delegate's result; any other item, or a null
        /// getter, uses the item itself as its group name.
        /// </summary>
        public override object GroupNameFromItem(object item, int level, System.Globalization.CultureInfo culture)
        {
            TItem iteminstance = item as TItem;
            if (iteminstance != null && PropertyGetter != null)
            {
                return PropertyGetter(iteminstance);
            }
            else
            {
                return item;
            }
        }
    }

    /// <summary>
    /// A key together with the items that share it.
    /// </summary>
    [DebuggerDisplay("SiCGroup[Key={Key}, Items.Count={Items.Count}]")]
    public class SiCGroup<TGroupProperty, TItem>
    {
        private TGroupProperty _key;
        public TGroupProperty Key
        {
            get { return _key; }
            private set { _key = value; }
        }

        private ObservableCollection<TItem> _items;
        public ObservableCollection<TItem> Items
        {
            get { return _items; }
        }

        public bool IsEmpty
        {
            get { return _items == null || _items.Count == 0; }
        }

        /// <summary>
        /// A supplied collection is stored as-is rather than copied; null gets a fresh empty
        /// collection, so Items is never null after construction.
        /// </summary>
        public SiCGroup(TGroupProperty key, ObservableCollection<TItem> items = null)
        {
            Key = key;

            if (items == null)
            {
                _items = new ObservableCollection<TItem>();
            }
            else
            {
                _items = items;
            }
        }
    }

    public class SiCGroupingCollectionView<TGroupProperty, TItem, TCollection>
        where TCollection : INotifyCollectionChanged, System.Collections.IList
    {
        /// <summary>
        /// The dictionary gives key lookup and _groups gives bindable order of creation.
        /// CreateAndAddEmptyGroup and RemoveGroupIfEmpty update both so they stay in sync.
        /// </summary>
        private Dictionary<TGroupProperty, SiCGroup<TGroupProperty, TItem>> _groupedItems = new Dictionary<TGroupProperty, SiCGroup<TGroupProperty, TItem>>();
        private object _groupKeysLock = new object();

        private TCollection _observedCollection;

        private Func<TItem, TGroupProperty> _groupPropertyGetter;
        public Func<TItem, TGroupProperty> GroupPropertyGetter
        {
            get { return _groupPropertyGetter; }
            private set { _groupPropertyGetter = value; }
        }

        private ObservableCollection<SiCGroup<TGroupProperty, TItem>> _groups = new ObservableCollection<SiCGroup<TGroupProperty, TItem>>();
        public ObservableCollection<SiCGroup<TGroupProperty, TItem>> Groups
        {
            get { return _groups; }
        }

        private Func<TItem, bool> _filter = null;
        public Func<TItem, bool> Filter
        {
            get { return _filter; }
            // Replacing the filter, including with null, discards every group and regroups the
            // whole source list.
            set 
            {
                _filter = value;
                HandleReset();
            }
        }

        /// <summary>
        /// Only validates and subscribes; items already in the collection stay ungrouped until a
        /// change or a Filter assignment.
        /// </summary>
        public SiCGroupingCollectionView(TCollection collectionToObserve, Func<TItem, TGroupProperty> groupPropertyGetter)
        {
            if (collectionToObserve == null)
            {
                throw new ArgumentNullException("collectionToObserve");
            }
            if (groupPropertyGetter == null)
            {
                throw new ArgumentNullException("groupPropertyGetter");
            }

            _observedCollection = collectionToObserve;

            GroupPropertyGetter = groupPropertyGetter;

            _observedCollection.CollectionChanged += m_observedCollection_CollectionChanged;
        }

        private SiCGroup<TGroupProperty, TItem> GetGroup(TGroupProperty groupKey, bool createAndAddIfNotFound)
        {
            // Dictionary keys cannot be null, so a getter that returns null for an added item
            // makes adding throw here.
            if (groupKey == null)
            {
                throw new ArgumentNullException("groupKey", "Der Gruppen-Key darf nicht <null> sein, da keine Gruppe mit diesem Key existieren kann!");
            }

            SiCGroup<TGroupProperty, TItem> result = null;

            if (!_groupedItems.TryGetValue(groupKey, out result))
            {
                if (createAndAddIfNotFound)
                {
                    result = CreateAndAddEmptyGroup(groupKey);
                }
            }

            return result;
        }

        private void m_observedCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    HandleItemsAdded(e.NewItems);
                    break;

                // Group membership does not depend on position, so moves change nothing.
                case NotifyCollectionChangedAction.Move:
                    break;

                case NotifyCollectionChangedAction.Remove:
                    HandleItemsRemoved(e.OldItems);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    HandleReset();
                    break;

                // Handled as a removal followed by an add, so the item may change group.
                case NotifyCollectionChangedAction.Replace:
                    HandleItemsRemoved(e.OldItems);
                    HandleItemsAdded(e.NewItems);
                    break;

                default:
                    break;
            }
        }

        private void HandleItemsAdded(System.Collections.IList addedItems)
        {
            if (addedItems == null)
            {
                return;
            }
            else
            {
                TGroupProperty key;
                SiCGroup<TGroupProperty, TItem> group;

                // foreach casts each element to TItem and throws if one is not a TItem.
                foreach (TItem item in addedItems)
                {
                    if (Filter != null && !Filter(item))
                    {
                        continue;
                    }

                    key = GroupPropertyGetter(item);

                    group = GetGroup(key, true);

                    group.Items.Add(item);
                }
            }
        }

        private void HandleItemsRemoved(System.Collections.IList removedItems)
        {
            if (removedItems == null)
            {
                return;
            }
            else
            {
                TGroupProperty key;
                SiCGroup<TGroupProperty, TItem> group;
                
                foreach (TItem item in removedItems)
                {
                    // The key is recomputed from the item's current state, so an item is found
                    // only in the group matching its present key.
                    key = GroupPropertyGetter(item);

                    group = GetGroup(key, false);

                    if (group != null)
                    {
                        group.Items.Remove(item);

                        // Keeps empty groups out of Groups.
                        RemoveGroupIfEmpty(group);
                    }
                }
            }
        }

        /// <summary>
        /// Clears both structures and regroups every item of the source, applying the current
        /// Filter.
        /// </summary>
        private void HandleReset()
        {
            _groupedItems.Clear();
            _groups.Clear();

            HandleItemsAdded(_observedCollection);
        }

        private SiCGroup<TGroupProperty, TItem> CreateAndAddEmptyGroup(TGroupProperty groupKey)
        {
            SiCGroup<TGroupProperty, TItem> newGroup = new SiCGroup<TGroupProperty, TItem>(groupKey, null);

            _groupedItems.Add(groupKey, newGroup);
            _groups.Add(newGroup);

            return newGroup;
        }

        /// <summary>
        /// Removes the group from both the dictionary and Groups.
        /// </summary>
        private void RemoveGroupIfEmpty(SiCGroup<TGroupProperty, TItem> group)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }

            if (group.Items == null || group.Items.Count == 0)
            {
                _groupedItems.Remove(group.Key);
                _groups.Remove(group);
            }
        }

        /// <summary>
        /// Lookup only; returns null for an unknown key and throws on a null key.
        /// </summary>
        public SiCGroup<TGroupProperty, TItem> GetGroup(TGroupProperty groupKey)
        {
            return GetGroup(groupKey, false);
        }
    }
}
