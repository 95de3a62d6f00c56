using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 筛选提交事件的处理方法
    /// </summary>
    public delegate void FilterCommittingEventHandle(object sender, FilterCommittingEventArgs e);

    /// <summary>
    /// Event data raised before a column filter is applied. Handlers may set Cancel to stop it and
    /// may change whether blank or non-blank values are included.
    /// </summary>
    public class FilterCommittingEventArgs : RoutedEventArgs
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
        /// 获取筛选项中选中的条件和对应的条件值。
        /// </summary>
        public Dictionary<string, IEnumerable<object>> ConditionObjs { get; internal set; }
        /// <summary>
        /// 获取或设置是否筛选选择筛选空值。
        /// </summary>
        public bool BlanksCommitted { get; set; }
        /// <summary>
        /// 获取或设置是否筛选选择筛选非空值。
        /// </summary>
        public bool NonBlanksCommitted { get; set; }
        /// <summary>
        /// 获取或设置是否取消筛选应用。
        /// </summary>
        public bool Cancel { get; set; }
    }
}
