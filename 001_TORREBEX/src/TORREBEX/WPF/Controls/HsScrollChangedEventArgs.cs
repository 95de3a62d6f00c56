using System.Windows;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// HsDataGrid 滚动事件（HsDataGridScrollChanged）的参数
    /// </summary>
    public class HsScrollChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// 获取或设置滚动后的水平偏移
        /// </summary>
        public double HorizontalOffset { get; set; }
    }
}
