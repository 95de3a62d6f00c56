using System.Linq.Expressions;
using System.Windows.Controls;
using ObservableModels;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// ValidationRuleCollection
    /// </summary>
    public class ValidationRuleCollection : System.Collections.ObjectModel.Collection<ValidationRule>
    {
        /// <summary>
        /// 指示是否替换原有的绑定验证
        /// </summary>
        public bool IsReplaceBindingValidation { get; set; }
    }
}
