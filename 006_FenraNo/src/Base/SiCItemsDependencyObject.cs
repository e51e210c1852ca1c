using System.Windows;
using FenraNo.Data;

namespace FenraNo.Base
{
	/// <summary>
	/// DependencyObject with a key and a list of items.
	/// </summary>
	public abstract class SiCItemsDependencyObject<TKey, TItem> : DependencyObject
	{
		/// <summary>
		/// Boxed once, for use as default values of bool properties.
		/// </summary>
		protected static readonly object TrueBox = true;
		protected static readonly object FalseBox = false;

		private readonly SiCObservableCollection<TItem> _items = new SiCObservableCollection<TItem>();

		public TKey GuiElementKey { get; set; }

		public SiCObservableCollection<TItem> Items
		{
			get { return _items; }
		}
	}
}
