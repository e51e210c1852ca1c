/*
 * Wraps a Dictionary so that bindings can follow it: each change goes through OnChanged, which
 * raises CollectionChanged with arguments describing the change and then PropertyChanged for
 * Count, Item[], Keys and Values. Reading members pass straight to the inner dictionary, and
 * CopyTo and enumeration raise nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace FenraNo.Collections
{
	/// <summary>
	/// Dictionary that reports its changes: adding and removing raise Add and Remove with the
	/// KeyValuePair, overwriting a key raises Replace, Clear raises Reset.
	/// </summary>
	public class SiCObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
	{
		private readonly Dictionary<TKey, TValue> _dictionary = new Dictionary<TKey, TValue>();

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public event PropertyChangedEventHandler PropertyChanged;

		public void Add(TKey key, TValue value)
		{
			// Dictionary.Add throws on a duplicate key before any event is raised, so listeners
			// never hear of a failed add.
			_dictionary.Add(key, value);
			OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
		}

		public bool Remove(TKey key)
		{
			TValue value;
			// A missing key returns false and raises nothing; the value is read first so that the
			// Remove event can carry the whole removed pair.
			if (!_dictionary.TryGetValue(key, out value))
				return false;
			_dictionary.Remove(key);
			OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value)));
			return true;
		}

		public TValue this[TKey key]
		{
			get { return _dictionary[key]; }
			set
			{
				TValue oldValue;
				// Example: setting d["a"] = 2 where "a" holds 1 raises Replace with the new pair
				// (a,2) and the old pair (a,1); on a missing key the setter falls through to Add
				// and raises Add instead.
				if (_dictionary.TryGetValue(key, out oldValue))
				{
					_dictionary[key] = value;
					OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, oldValue)));
				}
				else
					Add(key, value);
			}
		}

		public void Clear()
		{
			_dictionary.Clear();
			OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public bool ContainsKey(TKey key)
		{
			return _dictionary.ContainsKey(key);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return _dictionary.TryGetValue(key, out value);
		}

		public ICollection<TKey> Keys
		{
			get { return _dictionary.Keys; }
		}

		public ICollection<TValue> Values
		{
			get { return _dictionary.Values; }
		}

		public int Count
		{
			get { return _dictionary.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
		{
			return ((ICollection<KeyValuePair<TKey, TValue>>)_dictionary).Contains(item);
		}

		void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<TKey, TValue>>)_dictionary).CopyTo(array, arrayIndex);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
		{
			// Removes only when both key and value match, by the inner dictionary's value
			// comparison; a pair with the right key but another value is left in place and false
			// is returned.
			return ((ICollection<KeyValuePair<TKey, TValue>>)_dictionary).Contains(item) && Remove(item.Key);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return _dictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private void OnChanged(NotifyCollectionChangedEventArgs e)
		{
			var collectionChanged = CollectionChanged;
			if (collectionChanged != null)
				collectionChanged(this, e);
			var propertyChanged = PropertyChanged;
			if (propertyChanged != null)
			{
				// Item[] is the name WPF uses for indexer bindings, so a binding such as d[key]
				// refreshes on every change.
				propertyChanged(this, new PropertyChangedEventArgs("Count"));
				propertyChanged(this, new PropertyChangedEventArgs("Item[]"));
				propertyChanged(this, new PropertyChangedEventArgs("Keys"));
				propertyChanged(this, new PropertyChangedEventArgs("Values"));
			}
		}
	}
}
