/*
 * Adds a lazily created child collection to the notifying base. Collection changes go to the
 * OnItemsChanged hook so subclasses can react, and child property changes arrive through the
 * inherited bubbling path.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FenraNo.Collection;
using FenraNo.Data;

namespace FenraNo.Base
{
	public abstract class SiCItemsNotifyObject< TItem > : SiCItemNotifyObject, SiIItemsObject
	where TItem : SiIChildObject
	{
		private SiCObservableCollection<TItem> _items;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SiCObservableCollection<TItem> Items
		{
			get
			{
				// The collection is created on first read, so the handler is attached once and
				// Items is announced only then.
				if (_items == null)
				{
					_items = new SiCItemCollection<TItem>(this);
					_items.CollectionChanged += (sender, e) => OnItemsChanged(e);
					OnPropertyChanged("Items");
				}
				return _items;
			}
		}

		protected virtual void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
		}

		protected override void OnItemPropertyChanged(SiIChildObject item, string propertyName)
		{
			base.OnItemPropertyChanged(item, propertyName);
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
		}

		IEnumerable SiIItemsObject.Items
		{
			get
			{
				return Items;
			}
		}
	}
}
