/*
 * Keeps each item's parent in step with its membership: an insert or a replacement sets the owner
 * as the new item's parent once the base collection holds it, and a removal clears the parent
 * afterwards.
 */
using FenraNo.Base;
using FenraNo.Data;

namespace FenraNo.Collection
{
	/// <summary>
	/// Items of a model: an item put in becomes the owner's child, an item taken out is released
	/// from it.
	/// </summary>
	public class SiCItemCollection<T> : SiCObservableCollection<T> where T : SiIChildObject
	{
		private readonly SiIItemsObject _owner;

		public SiCItemCollection(SiIItemsObject owner)
		{
			_owner = owner;
		}

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			SetParent(item, _owner);
		}

		protected override void SetItem(int index, T item)
		{
			T oldItem = this[index];
			base.SetItem(index, item);
			SetParent(oldItem, null);
			SetParent(item, _owner);
		}

		protected override void RemoveItem(int index)
		{
			T oldItem = this[index];
			base.RemoveItem(index);
			SetParent(oldItem, null);
		}

		protected override void ClearItems()
		{
			// The items are copied first because after base.ClearItems they can no longer be
			// reached to be released.
			var oldItems = new T[Count];
			CopyTo(oldItems, 0);
			base.ClearItems();
			foreach (T oldItem in oldItems)
				SetParent(oldItem, null);
		}

		private void SetParent(T item, SiIItemsObject parent)
		{
			var child = item as SiIChildObjectInternal;
			// Items that don't implement SiIChildObjectInternal get no parent. A parent is cleared
			// only while it is still this owner, so an item already placed in another owner keeps
			// that owner.
			if (child != null && (parent != null || ReferenceEquals(child.ParentInternal, _owner)))
				child.ParentInternal = parent;
		}
	}
}
