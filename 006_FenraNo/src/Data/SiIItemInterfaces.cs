using System.Collections;
using System.Collections.ObjectModel;
using FenraNo.Base;

namespace FenraNo.Data
{
	public interface SiIItemObject
	{
	}

	/// <summary>
	/// A model that holds child items.
	/// </summary>
	public interface SiIItemsObject
	{
		IEnumerable Items { get; }
	}

	/// <summary>
	/// Set by the owning item collection: the parent a child forwards its property changes to.
	/// </summary>
	internal interface SiIChildObjectInternal
	{
		SiIItemsObject ParentInternal { get; set; }

		object ContainerInternal { get; set; }

		void OnItemPropertyChanged(SiIChildObject item, string propertyName);
	}

	public interface SiISelectable
	{
		bool IsSelected { get; }
	}

	public interface SiISelection<TItem>
	{
	}
}
