using System.Collections.Generic;
using System.ComponentModel;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 下拉框勾选模式中的一项：包装数据源中的一个对象，记录它的勾选状态、主键、各列的值和排序号
    /// </summary>
    public class CheckableItem : INotifyPropertyChanged
    {
        #region 字段

        /// <summary>
        /// 是否勾选
        /// </summary>
        private bool isChecked;

        /// <summary>
        /// 勾选状态改变时是否不发通知
        /// </summary>
        private bool suppressNotify;

        /// <summary>
        /// 勾选状态是否暂不接受修改（通知处理中）
        /// </summary>
        private bool isCheckedLocked;

        /// <summary>
        /// 勾选的先后序号
        /// </summary>
        private int sortIndex;

        #endregion

        /// <summary>
        /// 属性值改变时发生
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region 属性

        /// <summary>
        /// 数据源中的对象
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// 主键：第一个列值（设置了 Key 时为主键列的值）
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 在数据源中的序号（从1开始）
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 列在 DisplayColumnNames 中的位置，排列显示列的值时使用
        /// </summary>
        public int order { get; set; }

        /// <summary>
        /// 参与匹配的各列值（搜索列或显示列），主键列的值在最前
        /// </summary>
        public List<string> JoinedKeyValues { get; set; }

        /// <summary>
        /// 列名到列值
        /// </summary>
        public Dictionary<string, string> PrimaryKeyMember { get; set; }

        /// <summary>
        /// 按 DisplayColumnNames 的顺序排列的显示列值（未设置 Key 时）
        /// </summary>
        public List<string> DisplayOrder { get; set; }

        /// <summary>
        /// Key 中列出的各主键列的值
        /// </summary>
        public List<string> OrderedKeyValues { get; set; }

        /// <summary>
        /// 输入筛选时是否显示
        /// </summary>
        public bool IsVisible { get; set; } = true;

        /// <summary>
        /// 是否勾选：值改变时通知 "IsChecked"，通知处理完之前不接受再次修改
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // A change made while the item's own change is being handled is ignored, so a
                // handler cannot flip the item it is handling.
                if (isCheckedLocked || isChecked == value)
                    return;

                isChecked = value;
                if (suppressNotify)
                    return;

                isCheckedLocked = true;
                OnPropertyChanged("IsChecked");
                isCheckedLocked = false;
            }
        }

        /// <summary>
        /// 用于输入匹配的文本：参与匹配的各列值以空格连接
        /// </summary>
        public string Text
        {
            get { return JoinedKeyValues == null ? Key : string.Join(" ", JoinedKeyValues); }
        }

        /// <summary>
        /// 按数据源顺序排序时的序号
        /// </summary>
        public int Sort
        {
            get { return Index; }
        }

        /// <summary>
        /// 按勾选先后排序时的序号
        /// </summary>
        public int SortIndex
        {
            get { return sortIndex; }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 设置勾选的先后序号
        /// </summary>
        public void SetSortIndex(int index)
        {
            sortIndex = index;
        }

        /// <summary>
        /// 是否可以加入选中项（未勾选时）
        /// </summary>
        public bool AllowAdd()
        {
            return !isChecked;
        }

        /// <summary>
        /// 是否有子项：下拉框的项没有子项
        /// </summary>
        public bool CheckHaveClidren()
        {
            return false;
        }

        /// <summary>
        /// 设置勾选状态是否暂不接受修改；传 false 时放开
        /// </summary>
        public void DoNotEditIsCheckedDirctly(bool value)
        {
            isCheckedLocked = value;
        }

        /// <summary>
        /// 设置勾选状态改变时是否不发通知
        /// </summary>
        public void SetSuppressNotify(bool value)
        {
            suppressNotify = value;
        }

        /// <summary>
        /// 列名到列值
        /// </summary>
        public Dictionary<string, string> GetColumnValues()
        {
            return PrimaryKeyMember;
        }

        /// <summary>
        /// 按显示顺序排列的显示列值
        /// </summary>
        public IEnumerable<string> GetEntryName()
        {
            return DisplayOrder;
        }

        /// <summary>
        /// 主键列的值
        /// </summary>
        public List<string> GetPropertyTexts()
        {
            return OrderedKeyValues;
        }

        /// <summary>
        /// 发出属性改变通知
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
