using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
	/// <summary>
	/// HsTabControl的基类。
	/// </summary>
	public class BaseHsTabControl : TabControl
	{
	}
}
