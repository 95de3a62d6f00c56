using System.Windows;
using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
	/// <summary>
	/// 更多按钮：以下拉列表列出标题栏放不下的TabItem，选中一项即切换到该TabItem。
	/// </summary>
	public class HsSplitButton : ComboBox
	{
		static HsSplitButton()
		{
			// Points the default style lookup at this type, so the theme style keyed by
			// HsSplitButton applies instead of the ComboBox one.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(HsSplitButton), new FrameworkPropertyMetadata(typeof(HsSplitButton)));
		}
	}
}
