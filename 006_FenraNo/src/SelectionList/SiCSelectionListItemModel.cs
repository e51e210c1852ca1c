/*
 * Abstract base that routes SiISelectionListItem.Update to a protected internal abstract method,
 * which subclasses implement.
 */
namespace FenraNo.SelectionList
{
	/// <summary>
	///     Generic SelectionListItem
	/// </summary>
	public abstract class SiCSelectionListItemModel : Base.SiCSelectableItemNotifyObject, SiISelectionListItem
	{
		#region SiCSelectionListItemModel Members

		protected internal abstract void Update( object info );

		#endregion SiCSelectionListItemModel Members

		void SiISelectionListItem.Update( object info )
		{
			Update( info );
		}
	}
}
