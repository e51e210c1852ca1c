using System.Windows;
using System.Windows.Controls;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// DataGrid whose rows are SiCDataGridRow.
    /// </summary>
    public class SiCDataGrid : DataGrid
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new SiCDataGridRow();
        }
    }
}
