using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenraNo.Data
{
	public class SiCObservableCollection<T> : ObservableCollection<T>
	{
		/// <summary>
		/// Adds the items one by one, so each raises its own Add notification.
		/// </summary>
		public void AddRange(IEnumerable<T> items)
		{
			if (items == null)
				throw new ArgumentNullException("items");
			foreach (T item in items)
				Add(item);
		}
	}
}
