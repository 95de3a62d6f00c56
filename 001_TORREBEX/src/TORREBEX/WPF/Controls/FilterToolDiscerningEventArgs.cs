using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 筛选工具识别事件的处理方法
    /// </summary>
    public delegate void FilterToolDiscerningEventHandle(object sender, FilterToolDiscerningEventArgs e);

    /// <summary>
    /// Event data for choosing which filter conditions the column's filter tool offers; only
    /// FilterCondtions is settable by handlers, the column fields are filled in before raising.
    /// </summary>
    public class FilterToolDiscerningEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// 获取关联的列表头。
        /// </summary>
        public DataGridColumnHeader ColumnHeader { get; internal set; }
        /// <summary>
        /// 获取关联的列。
        /// </summary>
        public DataGridColumn Column { get; internal set; }
        /// <summary>
        /// 获取关联的列的 <see cref="DataGridColumn.Binding"/> 的字符串表示。
        /// </summary>
        public string BindingPath { get; internal set; }
        /// <summary>
        /// 获取或设置出 筛选工具 支持的条件项。
        /// </summary>
        public IEnumerable<FilterCondition> FilterCondtions { get; set; }
    }
}
