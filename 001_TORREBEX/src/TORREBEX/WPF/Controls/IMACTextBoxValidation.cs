using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// MAC地址框的验证
    /// </summary>
    public interface IMACTextBoxValidation
    {
        /// <summary>
        /// 验证输入的MAC地址
        /// </summary>
        ValidationResult Validate(string value);
    }
}
