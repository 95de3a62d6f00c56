using System.Windows;
using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 复选框：勾选框的大小可以设置
    /// </summary>
    public class HsCheckBox : CheckBox
    {
        /// <summary>
        /// 勾选框大小依赖属性
        /// </summary>
        public static readonly DependencyProperty CheckBoxSizeProperty = DependencyProperty.Register("CheckBoxSize", typeof(Size), typeof(HsCheckBox), new FrameworkPropertyMetadata(new Size(18d, 18d), FrameworkPropertyMetadataOptions.Inherits));

        static HsCheckBox()
        {
            // This makes the theme style keyed to HsCheckBox apply, rather than the CheckBox
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsCheckBox), new FrameworkPropertyMetadata(typeof(HsCheckBox)));
        }

        /// <summary>
        /// 获取或设置勾选框的大小。
        /// </summary>
        public Size CheckBoxSize
        {
            get { return (Size)GetValue(CheckBoxSizeProperty); }
            set { SetValue(CheckBoxSizeProperty, value); }
        }
    }
}
