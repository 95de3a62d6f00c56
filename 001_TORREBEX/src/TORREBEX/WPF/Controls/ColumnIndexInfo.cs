using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 列表加载时记下的一列：列在 Columns 中的序号和列本身（按显示次序排成表）
    /// </summary>
    internal class ColumnIndexInfo
    {
        /// <summary>
        /// 列在 Columns 中的序号
        /// </summary>
        public int ColumnIndex { get; set; }

        /// <summary>
        /// 列
        /// </summary>
        public DataGridColumn Column { get; set; }
    }
}
