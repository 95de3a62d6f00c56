namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 密码框的输入编码器
    /// </summary>
    public interface ISecureTextBoxEncoder
    {
        /// <summary>
        /// 编码输入的文本
        /// </summary>
        string Encode(string text);
    }
}
