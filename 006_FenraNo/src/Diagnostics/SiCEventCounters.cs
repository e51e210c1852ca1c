/*
 * Displays a list of items in WPF, wrapping each item in a SiCEventCountersItem container unless
 * it already is one; both controls take their default look from a style keyed on their own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenraNo.Diagnostics
{
	public class SiCEventCounters : ItemsControl
	{
		static SiCEventCounters()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCEventCounters), new FrameworkPropertyMetadata(typeof(SiCEventCounters)));
		}

		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			return (item is SiCEventCountersItem);
		}

		protected override DependencyObject GetContainerForItemOverride()
		{
			return new SiCEventCountersItem();
		}
	}


	public class SiCEventCountersItem : Control
	{
		static SiCEventCountersItem()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCEventCountersItem), new FrameworkPropertyMetadata(typeof(SiCEventCountersItem)));
		}
	}
}
