/*
 * One entry in a column filter list: the value shown, the string it is matched by, and a checked
 * flag that raises PropertyChanged so bound check boxes and the list stay in step.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 筛选条件。
    /// </summary>
    public class FilterCondition : INotifyPropertyChanged
    {
        /// <summary>
        /// 显示的值。
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// 筛选的值。
        /// </summary>
        public string StrValue { get; set; }

        bool ischecked;
        /// <summary>
        /// 是否被选中。
        /// </summary>
        public bool IsChecked
        {
            get { return ischecked; }
            set
            {
                // Returning early on an equal value means PropertyChanged fires only on a real
                // change, so two-way bindings that write the same value back do not raise it
                // again.
                if (ischecked == value)
                    return;

                ischecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // PropertyChanged is null while nothing is subscribed, so raising it unguarded would
            // throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
