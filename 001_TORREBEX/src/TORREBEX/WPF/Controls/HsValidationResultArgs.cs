/*
 * Defines the handler delegate and the routed-event arguments that report a validation outcome:
 * the read-only collection of ValidationError items and the UpdateSourceTrigger at which the rules
 * ran. Both properties have internal setters, so only code in the same assembly fills them in.
 */
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 验证结果事件的处理方法
    /// </summary>
    public delegate void HsValidationResultEventHandle(object sender, HsValidationResultArgs e);

    /// <summary>
    /// 验证结果事件参数
    /// </summary>
    public class HsValidationResultArgs : RoutedEventArgs
    {
        /// <summary>
        /// 没有通过验证时返回True
        /// </summary>
        public bool HasErrors
        {
            // Derived from the error count, so an empty collection gives false and one or more
            // errors give true.
            get { return this.ValidationErrors.Count > 0; }
        }

        /// <summary>
        /// 表示验证失败的错误项集合
        /// </summary>
        public ReadOnlyObservableCollection<ValidationError> ValidationErrors { get; internal set; }
        /// <summary>
        /// 验证规则触发的时机
        /// </summary>
        public UpdateSourceTrigger ValidationTrigger { get; internal set; }
    }
}
