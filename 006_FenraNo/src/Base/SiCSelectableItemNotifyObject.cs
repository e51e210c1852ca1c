/*
 * Adds a selectable flag whose change goes through OnIsSelectedChanged, which raises IsSelected
 * and so bubbles it to the parent like any other property.
 */
using System;
using FenraNo.Data;

namespace FenraNo.Base
{
	public abstract class SiCSelectableItemNotifyObject : SiCItemNotifyObject, SiISelectable
	{
		public const string IsSelectedPropertyName = "IsSelected";
		private bool _isSelected;


		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (_isSelected != value)
				{
					_isSelected = value;
					OnIsSelectedChanged(EventArgs.Empty);
				}
			}
		}

		protected virtual void OnIsSelectedChanged(EventArgs e)
		{
			OnPropertyChanged(IsSelectedPropertyName);
		}
	}
}
