/*
 * Defines the routed event arguments and handler delegate for a tool icon click. A handler can
 * cancel the popup and name the columns whose filtering is disabled.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 工具图标点击事件的处理方法
    /// </summary>
    public delegate void ToolIconClickEventHandle(object sender, ToolIconClickEventArgs e);

    public class ToolIconClickEventArgs : RoutedEventArgs
    {

        /// <summary>
        /// 获取或设置是否取消弹出框的弹出。
        /// </summary>
        public bool CancelPopupDisplay { get; set; }

        /// <summary>
        /// 获取或设置禁止筛选的列。
        /// </summary>
        public IEnumerable<DataGridColumn> DisableCheckColumns { get; set; }
    }
}
