/*
 * Adds a typed key that also serves as ItemKey.
 */
using FenraNo.Data;

namespace FenraNo.Base
{
	public abstract class SiCSelectableItemsNotifyObject< TGuiElementKey, TItem > : SiCSelectableItemsNotifyObject< TItem >
	where TItem : SiIChildObject, SiISelectable
	{
		#region SiIItemObject
		private TGuiElementKey _guiElementKey;

		public TGuiElementKey GuiElementKey
		{
			get
			{
				return _guiElementKey;
			}
			set
			{
				// object.Equals copes with null on either side; both names are raised because
				// ItemKey returns this same field.
				if (!object.Equals(_guiElementKey, value))
				{
					_guiElementKey = value;
					OnPropertyChanged("GuiElementKey");
					OnPropertyChanged("ItemKey");
				}
			}
		}

		public override object ItemKey
		{
			get
			{
				return _guiElementKey;
			}
		}
		#endregion
	}
}
