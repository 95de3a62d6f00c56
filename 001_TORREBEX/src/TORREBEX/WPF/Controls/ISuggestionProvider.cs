using System.Collections;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 输入提示的提供者
    /// </summary>
    public interface ISuggestionProvider
    {
        /// <summary>
        /// 按输入的文本取得提示项
        /// </summary>
        IEnumerable GetSuggestions(string filter);
    }
}
