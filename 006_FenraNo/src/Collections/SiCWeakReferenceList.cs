/*
 * Keeps a set of class instances through weak references, so being listed here does not keep an
 * object alive for the garbage collector. Membership is by reference identity. Contains, Remove,
 * Count, LivingItems and enumeration each also drop entries whose target has been collected, so
 * the inner list shrinks during reads rather than when collection happens.
 */
using System;
using System.Collections.Generic;

namespace FenraNo.Collections
{
	public class SiCWeakReferenceList<T> : ICollection<T> where T : class
	{
		private readonly List<WeakReference> _weakList;

		public SiCWeakReferenceList()
		{
			_weakList = new List<WeakReference>();
		}

		public SiCWeakReferenceList(int capacity)
		{
			_weakList = new List<WeakReference>(capacity);
		}

		/// <summary>
		/// Rejects duplicates: Contains first runs its pruning scan, then the item is appended only
		/// if no live entry refers to the same instance, and false is returned for a duplicate.
		/// </summary>
		public bool Add(T item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			if (Contains(item))
				return false;
			else
			{
				_weakList.Add(new WeakReference(item));
				return true;
			}
		}

		void ICollection<T>.Add(T item)
		{
			Add(item);
		}

		public bool Remove(T item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			bool result = false;
			// Walks backwards so RemoveAt does not shift entries still to be visited; dead entries
			// are dropped on the way, and every entry pointing at the item is removed.
			for (int i = _weakList.Count - 1; i >= 0; i--)
			{
				T o = (T)_weakList[i].Target;
				if (o == null)
					_weakList.RemoveAt(i);
				else if (o == item)
				{
					_weakList.RemoveAt(i);
					result = true;
				}
			}
			return result;
		}

		public bool Contains(T item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			bool result = false;
			for (int i = _weakList.Count - 1; i >= 0; i--)
			{
				T o = (T)_weakList[i].Target;
				if (o == null)
					_weakList.RemoveAt(i);
				else if (o == item)
					result = true;
			}
			return result;
		}

		public T[] LivingItems
		{
			get
			{
				int count = _weakList.Count;
				T[] result = new T[count];
				// Fills result from its end while walking backwards, so live items keep their list
				// order and count ends as the number of dead slots; five entries with two
				// collected leave the items in slots 2 to 4 and count at 2.
				for (int i = count - 1; i >= 0; i--)
				{
					T o = (T)_weakList[i].Target;
					if (o != null)
						result[--count] = o;
					else
						_weakList.RemoveAt(i);
				}
				// Shrink
				if (count > 0)
				{
					// Copies only the filled tail, in that example the three items from slot 2
					// onward.
					T[] shrinkedResult = new T[result.Length - count];
					Array.Copy(result, count, shrinkedResult, 0, shrinkedResult.Length);
					return shrinkedResult;
				}
				return result;
			}
		}

		public void Clear()
		{
			_weakList.Clear();
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			if (array == null)
				throw new ArgumentNullException("array");
			if (arrayIndex < 0)
				throw new ArgumentOutOfRangeException("arrayIndex");
			int count = Count;
			if (count > array.Length - arrayIndex)
				throw new ArgumentOutOfRangeException("array");
			for (int i = 0; i < count; i++)
			{
				array[arrayIndex + i] = (T)_weakList[i].Target;
			}
		}

		public int Count
		{
			get
			{
				int count = _weakList.Count;
				// Pruning first makes the figure count only targets still alive at this moment.
				for (int i = count - 1; i >= 0; i--)
				{
					T o = (T)_weakList[i].Target;
					if (o == null)
						_weakList.RemoveAt(i);
				}
				return _weakList.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			for (int i = 0; i < _weakList.Count; i++)
			{
				T o = (T)_weakList[i].Target;
				if (o == null)
					_weakList.RemoveAt(i--);
				else
					yield return o;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
