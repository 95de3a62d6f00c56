using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 密码框的验证
    /// </summary>
    public interface ISecureTextBoxValidation
    {
        /// <summary>
        /// 验证输入的密码
        /// </summary>
        ValidationResult Validate(string value);
    }
}
