/*
 * Defines the routed event arguments and the handler delegate for a custom filter. The arguments
 * carry the chosen conditions, keyed by each column's binding string.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 自定义筛选事件的处理方法
    /// </summary>
    public delegate void CustonFilterEventHandle(object sender, HsDataGridCustomFilterEventArgs e);

    public class HsDataGridCustomFilterEventArgs : RoutedEventArgs
    {
        public HsDataGridCustomFilterEventArgs(Dictionary<string, List<FilterCondition>> filterConditions)
        {
            // The dictionary reference is stored as given, so changes a handler makes are seen by
            // the caller's instance.
            this.FilterConditions = filterConditions;
        }

        /// <summary>
        /// 获取筛选项中选择的筛选条件。
        /// </summary>
        /// <returns>获取的筛选条件 集合。键表示列关联的绑定，值表示对应的筛选条件。</returns>
        public Dictionary<string, List<FilterCondition>> FilterConditions { get; set; }
    }
}
