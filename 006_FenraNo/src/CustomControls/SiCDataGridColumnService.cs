using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Service Klasse für Logik und Eigenschaften der SiCDataGridColumn
    /// </summary>
    public static class SiCDataGridColumnService
    {
        /// <summary>
        /// DependencyProperty, die einzelne Zellen einer Column "stylen" zu können
        /// Wenn hier eine Column True gesetzt wird, wird das "verdunkeln" vom Style der 
        /// ausgewählten gezeigt. Das heißt der Style der ausgewählten Zelle wird bei einem
        /// solchen Aufruf unwirksam 
        /// Bsp. "Colorschema"
        /// </summary>
        public static readonly DependencyProperty PreventVisualSelectionProperty =
            DependencyProperty.RegisterAttached("PreventVisualSelection", typeof(bool), typeof(SiCDataGridColumnService), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gibt an, ob die Columnsortierung vom selbst geschrieben stand kommen soll.
        /// </summary>
        public static readonly DependencyProperty IsSortedByViewModelProperty =
            DependencyProperty.RegisterAttached("IsSortedByViewModel", typeof(bool), typeof(SiCDataGridColumnService), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gibt an an welches Command gesendet wird. Das Command wird in der DataGridColumn aufgerufen, wenn SortedByViewModel gesetzt ist.
        /// </summary>
        public static readonly DependencyProperty SortCommandProperty =
            DependencyProperty.RegisterAttached("SortCommand", typeof(ICommand), typeof(SiCDataGridColumnService));


        /// <summary>
        /// Gibt einen Wert zurück, der festlegt, ob die Selektion einer Zelle innerhalb der Column visuell untermalt werden soll.
        /// </summary>
        /// <param name="obj">Die DataGridColumn auf dem die Eigenschaft gesetzt wurde</param>
        [System.ComponentModel.Description("Gibt einen Wert zurück, der festlegt, ob die Selektion einer Zelle innerhalb der Column visuell untermalt werden soll.")]
        [System.ComponentModel.Category("Evvovik")]
        [AttachedPropertyBrowsableForType(typeof(DataGridColumn))]
        public static bool GetPreventVisualSelection(DataGridColumn obj)
        {
            // Only the value is stored here; applying it to the cell style is left to the
            // templates and styles that read it.
            return (bool)obj.GetValue(PreventVisualSelectionProperty);
        }

        /// <summary>
        /// Setzt einen Wert, der festlegt, ob die Selektion einer Zelle innerhalb der Column visuell untermalt werden soll.
        /// </summary>
        /// <param name="obj">Die DataGridColumn auf dem die Eigenschaft gesetzt wurde</param>
        /// <param name="value">Neuer Wert der Property</param>
        public static void SetPreventVisualSelection(DataGridColumn obj, bool value)
        {
            obj.SetValue(PreventVisualSelectionProperty, value);
        }

        /// <summary>
        /// Gibt einen Wert zurück der festlegt, ob die Sortierung vom ViewModel selbst übernommen werden soll. Dann muss ein command an diese Column gebunden werden und IsSorted = false.
        /// </summary>
        /// <param name="obj">Die DataGridColumn auf dem die Eigenschaft gesetzt wurde</param>
        [System.ComponentModel.Description("Gibt einen Wert zurück, der festlegt, ob die Sortierung vom ViewModel selbst übernommen werden soll.")]
        [System.ComponentModel.Category("Evvovik")]
        [AttachedPropertyBrowsableForType(typeof(DataGridColumn))]
        public static bool GetIsSortedByViewModel(DataGridColumn obj)
        {
            // This flag is only stored here; nothing in this class invokes SortCommand or
            // suppresses the built-in sorting.
            return (bool)obj.GetValue(IsSortedByViewModelProperty);
        }

        /// <summary>
        /// Setzt einen Wert zurück der festlegt, ob die Sortierung vom ViewModel selbst übernommen werden soll. Dann muss ein command an diese Column gebunden werden und IsSorted = false.
        /// </summary>
        /// <param name="obj">Die DataGridColumn auf dem die Eigenschaft gesetzt wurde</param>
        /// <param name="value">Wert der Property</param>
        public static void SetIsSortedByViewModel(DataGridColumn obj, bool value)
        {
            obj.SetValue(IsSortedByViewModelProperty, value);
        }


        /// <summary>
        /// Gibt das Command zurück, welches aufgerufen wird, sobald Wert IsSortedByViewModel gesetzt ist.
        /// </summary>
        /// <param name="obj">Die DataGridColumn auf dem die Eigenschaft gesetzt wurde</param>
        [System.ComponentModel.Description("Gibt ein Command zurück, welches ausgelöst wird, wenn die Sortierung gänzlich im ViewModel geschehen soll also, wenn IsSortedByViewModel True ist.")]
        [System.ComponentModel.Category("Evvovik")]
        [AttachedPropertyBrowsableForType(typeof(DataGridColumn))]
        public static ICommand GetSortCommand(DataGridColumn obj)
        {
            // There is no default value, so this returns null until a command is set.
            return (ICommand)obj.GetValue(SortCommandProperty);
        }

        /// <summary>
        /// Legt einen Command an diese Column für die Sortierung fest, welches aufgerufen wird, sobald Wert IsSortedByViewModel gesetzt ist.
        /// </summary>
        /// <param name="obj">Die DataGridColumn auf dem die Eigenschaft gesetzt wurde</param>
        /// <param name="value">Wert der Property</param>
        public static void SetSortCommand(DataGridColumn obj, ICommand value)
        {
            obj.SetValue(SortCommandProperty, value);
        }

    }

}
