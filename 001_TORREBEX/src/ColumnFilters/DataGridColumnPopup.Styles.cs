/*
 * Groups the parts of one column's filter popup (the header it belongs to, the popup, the item
 * list, the select-all element, the submit button, a check box and a search box) so code that
 * opens or fills the popup can pass them around as one object. Every property is a plain settable
 * reference with no logic of its own.
 */
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using TORREBEX.WPF.Controls;

namespace ColumnFilters
{
    /// <summary>
    /// 按列筛选弹层框的各部件。
    /// </summary>
    internal class ColumnFilterPanel
    {
        public DataGridColumnHeader ColumnHeader { get; set; }

        public Popup Popup { get; set; }

        public ItemsControl List { get; set; }

        public FrameworkElement CheckAll { get; set; }

        public FrameworkElement SubmitButton { get; set; }

        public HsCheckBox CheckBox { get; set; }

        public HsTextBox SearchBox { get; set; }
    }
}
