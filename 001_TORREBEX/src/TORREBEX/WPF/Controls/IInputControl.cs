namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 可统一验证的输入控件
    /// </summary>
    public interface IInputControl
    {
        /// <summary>
        /// 是否有验证错误
        /// </summary>
        bool HasValidationError { get; }

        /// <summary>
        /// 是否显示验证边框
        /// </summary>
        bool ShowValidationBorder { get; }

        /// <summary>
        /// 开始验证
        /// </summary>
        void StartValidation();
    }
}
