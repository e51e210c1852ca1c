/*
 * Extension helpers for tracking collection items and making sorted copies. RegisterItemHelper
 * first calls added for every existing item. If the collection raises change notifications, it
 * returns an ItemHelper that keeps calling added and removed until disposed; for any other
 * collection it returns null, so callers must check before disposing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;

namespace FenraNo.Collections
{
  /// <summary>
  ///     Helper-Klasse für Collections
  /// </summary>
  public static class SiCCollectionHelper
  {
    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "FenraNo.Collections.ItemHelper<T>..ctor(System.Collections.Generic.IEnumerable<T>,System.Action<T>,System.Action<T>,System.Action,System.Boolean)")]
    public static IDisposable RegisterItemHelper<T>(this IEnumerable<T> list, Action<T> added, Action<T> removed,
    Action resetted = null, bool doAddedOnReset = true)
    {
      if (list == null)
        throw new ArgumentNullException("list");

      if (added != null)
      {
        foreach (T item in list)
          added(item);
      }

      if (list is INotifyCollectionChanged)
        return new ItemHelper<T>(list, added, removed, resetted, doAddedOnReset);
      return null;
    }

    class ItemHelper<T> : IDisposable
    {
      IEnumerable<T> _list;
      Action<T> _added;
      Action<T> _removed;
      Action _resetted;
      readonly bool _doAddedOnReset;

      public ItemHelper(IEnumerable<T> list, Action<T> added, Action<T> removed, Action resetted, bool doAddedOnReset)
      {
        _list = list;
        _added = added;
        _removed = removed;
        _resetted = resetted;
        _doAddedOnReset = doAddedOnReset;
        ((INotifyCollectionChanged)list).CollectionChanged += OnCollectionChanged;
      }

      void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
        // Reset carries no old items, so removed is not called for the cleared items; resetted
        // runs instead, then added for every item now in the list when doAddedOnReset is true.
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
          if (_resetted != null) _resetted();
          if (_doAddedOnReset && _added != null)
          {
            foreach (T item in _list)
            {
              _added(item);
            }
          }
        }
        else
        {
          // Replace calls removed for the old item, then added for the new one; Move carries the
          // item in both lists, so it is removed and added again.
          if (_removed != null && e.OldItems != null && e.OldItems.Count > 0)
          {
            foreach (var obj in e.OldItems)
            {
              T item = (T)obj;
              _removed(item);
            }
          }
          if (_added != null && e.NewItems != null && e.NewItems.Count > 0)
          {
            foreach (var obj in e.NewItems)
            {
              T item = (T)obj;
              _added(item);
            }
          }
        }
      }

      #region IDisposable Support

      /// <summary>
      /// Unsubscribes, calls removed for each remaining item and drops the references; a second
      /// call finds _list null and does nothing.
      /// </summary>
      public void Dispose()
      {
        if (_list != null)
        {
          ((INotifyCollectionChanged)_list).CollectionChanged -= OnCollectionChanged;
          if (_removed != null)
          {
            foreach (T item in _list)
              _removed(item);
          }
          _list = null;
          _added = null;
          _removed = null;
          _resetted = null;
        }
      }

      #endregion
    }

    public static IList<T> ToSortedList<T>(this IEnumerable<T> list, IComparer<T> comparer)
    {
      // The source order is left untouched, and a null comparer sorts with Comparer<T>.Default.
      List<T> sortedList = new List<T>(list);
      sortedList.Sort(comparer);
      return sortedList;
    }
  }
}
