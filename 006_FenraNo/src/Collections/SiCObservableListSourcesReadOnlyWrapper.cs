/*
 * Presents the lists of several IListSource objects as one read-only list, in source order. It
 * subscribes to the source collection and to each source's list that raises CollectionChanged, and
 * passes any such event on as Reset, since no index into the joined list is worked out. Count, the
 * indexer and IndexOf walk the sources afresh on every call instead of caching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace FenraNo.Collections
{
	/// <summary>
	/// Read-only list of the items of all list sources, in source order. It follows the sources:
	/// any change of the sources or of their lists raises Reset.
	/// </summary>
	public class SiCObservableListSourcesReadOnlyWrapper<TItem, TListSource> : IList<TItem>, INotifyCollectionChanged
		where TListSource : IListSource
	{
		private readonly ObservableCollection<TListSource> _listSources;
		private readonly List<INotifyCollectionChanged> _observedLists = new List<INotifyCollectionChanged>();

		public SiCObservableListSourcesReadOnlyWrapper(ObservableCollection<TListSource> listSources)
		{
			if (listSources == null)
				throw new ArgumentNullException("listSources");
			_listSources = listSources;
			_listSources.CollectionChanged += OnListSourcesChanged;
			ObserveLists();
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		private void OnListSourcesChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// The observed lists are rebuilt before Reset is raised, so listeners reading the new
			// contents already have an added source's list observed and a removed one dropped.
			ObserveLists();
			OnListChanged(sender, e);
		}

		private void ObserveLists()
		{
			// Unhooking every previously observed list first keeps a list from being subscribed
			// twice when ObserveLists runs again; a list that doesn't raise CollectionChanged is
			// still read but never observed.
			foreach (var list in _observedLists)
				list.CollectionChanged -= OnListChanged;
			_observedLists.Clear();
			foreach (TListSource listSource in _listSources)
			{
				var list = listSource.GetList() as INotifyCollectionChanged;
				if (list != null)
				{
					list.CollectionChanged += OnListChanged;
					_observedLists.Add(list);
				}
			}
		}

		private void OnListChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			var handler = CollectionChanged;
			if (handler != null)
				handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public IEnumerator<TItem> GetEnumerator()
		{
			foreach (TListSource listSource in _listSources)
			{
				foreach (TItem item in listSource.GetList())
					yield return item;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int Count
		{
			get
			{
				int count = 0;
				foreach (TListSource listSource in _listSources)
					count += listSource.GetList().Count;
				return count;
			}
		}

		public TItem this[int index]
		{
			get
			{
				// The index is reduced by each list's count until it falls inside one. Example:
				// lists of 3 and 2 items, index 4: 4 is not below 3, so it becomes 1, and the
				// second list's item 1 is returned. A negative or too large index throws.
				if (index >= 0)
				{
					foreach (TListSource listSource in _listSources)
					{
						IList list = listSource.GetList();
						if (index < list.Count)
							return (TItem)list[index];
						index -= list.Count;
					}
				}
				throw new ArgumentOutOfRangeException("index");
			}
			set { throw new NotSupportedException(); }
		}

		public int IndexOf(TItem item)
		{
			int index = 0;
			foreach (TItem listItem in this)
			{
				if (Equals(listItem, item))
					return index;
				index++;
			}
			return -1;
		}

		public bool Contains(TItem item)
		{
			return IndexOf(item) >= 0;
		}

		public void CopyTo(TItem[] array, int arrayIndex)
		{
			foreach (TItem item in this)
				array[arrayIndex++] = item;
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		public void Insert(int index, TItem item)
		{
			throw new NotSupportedException();
		}

		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		public void Add(TItem item)
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		public bool Remove(TItem item)
		{
			throw new NotSupportedException();
		}
	}
}
