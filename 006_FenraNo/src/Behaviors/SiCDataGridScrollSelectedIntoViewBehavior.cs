/*
 * Scrolls a SiCDataGrid to its selected item after each selection change.
 */
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Threading;
using FenraNo.CustomControls;

namespace FenraNo.Behaviors
{
	public class SiCDataGridScrollSelectedIntoViewBehavior : Behavior< SiCDataGrid >
	{
		protected override void OnAttached()
		{
			base.OnAttached();
			AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
		}

		void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SelectionChanged is routed, so the OriginalSource check skips events bubbling up
			// from nested selectors inside the grid.
			if (sender is SiCDataGrid && e.OriginalSource is SiCDataGrid)
			{
				var grid = sender as SiCDataGrid;
			    grid?.Dispatcher.BeginInvoke(
			      (System.Action)(() =>
			      {
			        // Checked again inside the deferred call because the selection may be cleared
			        // before the Loaded-priority work runs; UpdateLayout brings layout up to date
			        // before the current item is moved and the row scrolled into view.
			        if (grid.SelectedItem != null)
			        {
			          grid.UpdateLayout();
			          grid.Items.MoveCurrentTo(grid.SelectedItem);
			          grid.ScrollIntoView(grid.SelectedItem);
			        }
			      }),
			      DispatcherPriority.Loaded);
			}
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();
			AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
		}
	}
}
