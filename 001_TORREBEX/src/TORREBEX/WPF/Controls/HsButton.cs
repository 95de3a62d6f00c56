using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 按钮：沿用系统按钮的样式
    /// </summary>
    public class HsButton : Button
    {
    }
}
