using System.Windows;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 窗体基类：菜单浮动窗体等由它派生，沿用系统窗体的样式
    /// </summary>
    public class HsWindow : Window
    {
    }
}
