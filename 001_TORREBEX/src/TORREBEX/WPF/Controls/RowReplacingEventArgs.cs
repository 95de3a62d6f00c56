using System.Windows;
using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 行替换前事件的处理方法
    /// </summary>
    public delegate void RowReplacingEventHandle(object sender, RowReplacingEventArgs e);

    /// <summary>
    /// Event data raised before a row is swapped in the list view. Setting Cancel stops the swap;
    /// OldIndex and NewIndex are positions in the data source, and PreItem or NextItem are the
    /// neighbouring Content objects.
    /// </summary>
    public class RowReplacingEventArgs : RoutedEventArgs
    {

        /// <summary>
        /// 获取或设置 是否取消 DataGridRow 的替换。
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 获取替换 DataGridRow 所对应的 HsListViewItem 的 Content 对象。
        /// </summary>
        public object SrcItem { get; internal set; }

        /// <summary>
        /// 获取替换 DataGridRow 的下一个 HsListViewItem 的 Content 对象。
        /// </summary>
        public object NextItem { get; internal set; }

        /// <summary>
        /// 获取替换 DataGridRow 的上一个 HsListViewItem 的 Content 对象。
        /// </summary>
        public object PreItem { get; internal set; }

        /// <summary>
        /// 获取替换 DataGridRow 所对应的 HsListViewItem 的 Content 对象在数据源的 旧 索引。
        /// </summary>
        public int OldIndex { get; internal set; }

        /// <summary>
        /// 获取替换 DataGridRow 所对应的 HsListViewItem 的 Content 对象 被被替换的 DataGridRow 对应的 Content 对象 所替换的 新 索引。
        /// </summary>
        public int NewIndex { get; internal set; }
    }
}
