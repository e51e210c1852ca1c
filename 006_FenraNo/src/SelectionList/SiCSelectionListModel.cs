/*
 * Keeps a collection of item models in step with incoming data records. Derived classes create and
 * look up the model for each record. The base class adds, updates, removes and clears models,
 * calling per-item and per-range hooks afterwards. IsAnyItemVisible is recomputed whenever the
 * items collection, the list's visibility or an item property changes, and it notifies only when
 * its value flips. The three-parameter variant fixes the item type to SiISelectionListItem.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using FenraNo.Data;

namespace FenraNo.SelectionList
{
	/// <summary>
	///     SelectionList model for SelectionListItemModels
	/// </summary>
	public abstract class SiCSelectionListModel< TKey, TItem, TItemData, TSelectionListType > :
	Base.SiCSelectableItemsNotifyObject< TKey, TItem >, SiISelectionList< TItemData, TSelectionListType >
		where TItem : SiISelectionListItem
		where TSelectionListType : struct
	{
		#region ISelectionList Members

		#region Fields and Properties

		private TSelectionListType _selectionListType;

		/// <summary>
		///     Is any item of the selection list visible
		/// </summary>
		private bool _isAnyItemVisible;

		#endregion Fields and Properties

		#region Methods

		protected abstract TItem CreateItemModel( TItemData info );

		protected abstract TItem GetItemModel( TItemData info );

		#endregion Methods

		public virtual void AddItem( TItemData info )
		{
			// The model joins Items before Update fills it, so collection-change handlers see it
			// before its data is applied. AddRange updates each model before adding it.
			var model = CreateItemModel( info );
			Items.Add( model );
			model.Update( info );
			OnItemAdded( info );
		}

		public void AddRange( IList list )
		{
			// All models are built and updated first, then added in one AddRange call. OnItemAdded
			// runs for each record only after all are added, then OnItemRangeAdded runs once.
			// Every list element must be a TItemData, or the foreach cast throws.
			var addedInfo = new List< TItem >();
			foreach ( TItemData data in list )
			{
				var model = CreateItemModel( data );
				model.Update( data );
				addedInfo.Add( model );
			}
			Items.AddRange( addedInfo );

			foreach ( TItemData data in list )
			{
				OnItemAdded( data );
			}
			OnItemRangeAdded( list );
		}

		protected virtual void OnItemRangeAdded( IList list )
		{
		}

		protected virtual void OnItemAdded( TItemData info )
		{
		}

		public virtual bool UpdateItem( TItemData info )
		{
			// For an unknown record, no hook runs. A warning is logged only when development
			// logging is enabled, and false is returned.
			var model = GetItemModel( info );
			if ( model != null )
			{
				model.Update( info );
				OnItemUpdated( info );
			}
			else
			{
				if ( Diagnostics.SiCLogger.IsDevelopmentLoggingEnabled )
				{
					Diagnostics.SiCLogger.LogWithObjectMembers( Diagnostics.SiELogLevel.Warning, "UpdateItem: Cannot find item in SelectionList", info );
				}
			}
			return model != null;
		}

		public void UpdateRange( IList list )
		{
			// Per-item results are ignored, so OnItemRangeUpdated fires even if some records were
			// not found.
			foreach ( TItemData info in list )
			{
				UpdateItem( info );
			}
			OnItemRangeUpdated( list );
		}

		protected virtual void OnItemRangeUpdated( IList list )
		{
		}

		protected virtual void OnItemUpdated( TItemData info )
		{
		}

		public virtual bool RemoveItem( TItemData info )
		{
			// OnItemRemoved is called whether or not a model was found. The result reports whether
			// a removal happened.
			var model = GetItemModel( info );
			bool result = Items.Remove( model );
			OnItemRemoved( info );
			return result;
		}

		public void RemoveRange( IList list )
		{
			foreach ( TItemData info in list )
			{
				RemoveItem( info );
			}
			OnItemRangeRemoved( list );
		}

		protected virtual void OnItemRangeRemoved( IList list )
		{
		}

		protected virtual void OnItemRemoved( TItemData info )
		{
		}

		public virtual void ClearItems()
		{
			Items.Clear();
			OnItemsCleared();
		}

		protected virtual void OnItemsCleared()
		{
		}

		public TSelectionListType SelectionListType
		{
			get
			{
				return _selectionListType;
			}
			set
			{
				// Equals on the struct suppresses the notification when the value is unchanged.
				if ( !_selectionListType.Equals( value ) )
				{
					_selectionListType = value;
					OnPropertyChanged( "SelectionListType" );
				}
			}
		}

		public virtual bool ShowOnCrystalLayer()
		{
			return false;
		}

		public virtual System.Type ContainerType
		{
			get
			{
				return null;
			}
		}

		#endregion //ISelectionList Members

		public virtual object GetSelectedItem()
		{
			return null;
		}

		protected override void OnItemsChanged( NotifyCollectionChangedEventArgs e )
		{
			base.OnItemsChanged( e );
			IsAnyItemVisible = CheckItemsVisible();
		}

		protected override void OnIsVisibleChanged( System.EventArgs eventArgs )
		{
			base.OnIsVisibleChanged( eventArgs );
			IsAnyItemVisible = CheckItemsVisible();
		}

		protected override void OnItemPropertyChanged( Base.SiIChildObject item, string propertyName )
		{
			base.OnItemPropertyChanged( item, propertyName );
			IsAnyItemVisible = CheckItemsVisible();
		}

		private bool CheckItemsVisible()
		{
			var items = Items;
			if ( IsVisible == true && items.Count > 0 )
			{
				// Scans from last to first and returns at the first visible item. The result is
				// false when the list itself is not visible or has no items.
				for ( int i = items.Count - 1; i >= 0; i-- )
				{
					if ( items[ i ].IsVisible )
						return true;
				}
			}
			return false;
		}

		public bool IsAnyItemVisible
		{
			get
			{
				return _isAnyItemVisible;
			}
			// Notifies only on an actual change, through OnIsAnyItemVisible. An override of that
			// method that skips base suppresses the PropertyChanged notification.
			private set
			{
				if ( _isAnyItemVisible != value )
				{
					_isAnyItemVisible = value;
					OnIsAnyItemVisible( System.EventArgs.Empty );
				}
			}
		}

		protected virtual void OnIsAnyItemVisible( System.EventArgs eventArgs )
		{
			OnPropertyChanged( "IsAnyItemVisible" );
		}
	}

	public abstract class SiCSelectionListModel< TKey, TItemData, TSelectionListType > : SiCSelectionListModel< TKey, SiISelectionListItem, TItemData, TSelectionListType >
		where TSelectionListType : struct
	{
	}
}
