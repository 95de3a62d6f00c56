/*
 * Two mode values with no behaviour; Normal is 0, so an unset field or default() holds Normal.
 */
namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 密码框的输入模式
    /// </summary>
    public enum SecureTextBoxMode
    {
        Normal,
        Reinforce
    }
}
