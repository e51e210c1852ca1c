using FenraNo.Base;
using FenraNo.Data;

namespace FenraNo.SelectionList
{
	/// <summary>
	/// An item of a selection list; Update takes over the values of its info object.
	/// </summary>
	public interface SiISelectionListItem : SiIChildObject, SiISelectable
	{
		void Update(object info);
	}

	public interface SiISelectionList<TItemData, TSelectionListType>
	{
	}
}
