/*
 * Holds one column choice for a column list: the DataGridColumn it stands for, the header to show,
 * and check and enable flags.
 */
using System.Windows.Controls;
using ObservableModels;

namespace ColumnHeaders
{
    /// <summary>
    /// 列选项。
    /// </summary>
    internal class ColumnHeaderItem : ObservableBase
    {
        /// <summary>
        /// IsChecked and IsEnabled go through the base class's GetProperty/SetProperty by
        /// expression, while Header and Column are plain auto-properties.
        /// </summary>
        public bool IsChecked
        {
            get { return this.GetProperty(() => IsChecked); }
            set { this.SetProperty(() => IsChecked, value); }
        }

        public bool IsEnabled
        {
            get { return this.GetProperty(() => IsEnabled); }
            set { this.SetProperty(() => IsEnabled, value); }
        }

        public object Header { get; set; }

        public DataGridColumn Column { get; set; }
    }
}
