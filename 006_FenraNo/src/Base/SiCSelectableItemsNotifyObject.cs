/*
 * Keeps SelectedItems in step with the children. Any property change bubbling up from a TItem adds
 * that item when its IsSelected is true and removes it otherwise. Removals or a reset of Items
 * drop the affected entries. The node's own IsSelected is a separate flag.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using FenraNo.Data;

namespace FenraNo.Base
{
	public abstract class SiCSelectableItemsNotifyObject< TItem > : SiCItemsNotifyObject< TItem >, SiISelection< TItem >, SiISelectable
	where TItem : SiIChildObject, SiISelectable
	{
		#region SiISelectable
		private bool _isSelected;

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				if (_isSelected != value)
				{
					_isSelected = value;
					OnIsSelectedChanged(System.EventArgs.Empty);
				}
			}
		}
		#endregion

		#region SiISelection
		private readonly ObservableCollection<TItem> _selectedItems = new ObservableCollection<TItem>();

		public ObservableCollection<TItem> SelectedItems
		{
			get { return _selectedItems; }
		}
		#endregion

		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			base.OnItemsChanged(e);
			// Add and Move are ignored, so an item added while already selected joins
			// SelectedItems only when it next reports a property change; for Replace only the old
			// items are removed.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Reset:
					_selectedItems.Clear();
					break;
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
					if (e.OldItems != null)
					{
						foreach (var oldItem in e.OldItems)
						{
							if (oldItem is TItem)
							{
								_selectedItems.Remove((TItem)oldItem);
							}
						}
					}
					break;
			}
		}

		protected override void OnItemPropertyChanged(SiIChildObject item, string propertyName)
		{
			base.OnItemPropertyChanged(item, propertyName);
			// Runs for every property name, not just IsSelected; the Contains check keeps each
			// item in the list at most once.
			if (item is TItem)
			{
				var selectableItem = (TItem)item;
				if (selectableItem.IsSelected)
				{
					if (!_selectedItems.Contains(selectableItem))
					{
						_selectedItems.Add(selectableItem);
					}
				}
				else
				{
					_selectedItems.Remove(selectableItem);
				}
			}
		}

		protected virtual void OnIsSelectedChanged(System.EventArgs e)
		{
			OnPropertyChanged(SiCSelectableItemNotifyObject.IsSelectedPropertyName);
		}

		protected virtual void OnSelectedItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged(SiCSelectableItemNotifyObject.IsSelectedPropertyName);
		}

	}
}
