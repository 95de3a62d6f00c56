using System.Windows;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 行替换后事件的处理方法
    /// </summary>
    public delegate void RowReplacedEventHandle(object sender, RowReplacedEventArgs e);

    /// <summary>
    /// Event data raised after a row swap, carrying the moved Content object and the index it ended
    /// up at.
    /// </summary>
    public class RowReplacedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// 获取替换 DataGridRow 所对应的 HsListViewItem 的 Content 对象。
        /// </summary>
        public object SrcItem { get; internal set; }


        /// <summary>
        /// 获取替换 DataGridRow 的 HsListViewItem 的 Content 对象 的 被替换的 DataGridRow 对应的 Content 对象 所处的 新 索引。
        /// </summary>
        public int NewIndex { get; internal set; }

    }
}
