using System;
using System.Runtime.Serialization;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 表示在执行Hs.QuickControls执行期间发生的异常。
    /// </summary>
    [Serializable()]
    public class HsException : Exception
    {
        #region 构造函数
        /// <summary>
        /// 构造一个新的 TORREBEX.WPF.Controls.HsException 实例。
        /// </summary>
        public HsException() { }

        /// <summary>
        /// 构造一个新的 TORREBEX.WPF.Controls.HsException 实例。
        /// </summary>
        /// <param name="message">描述当前异常的错误消息。</param>
        public HsException(string message) : base(message) { }

        /// <summary>
        /// 构造一个新的 TORREBEX.WPF.Controls.HsException 实例。
        /// </summary>
        /// <param name="message">描述当前异常的错误消息。</param>
        /// <param name="innerException">引发当前异常的那个异常。如果非空引用，则表示当前异常是在处理内部异常时引发的。</param>
        public HsException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// 构造一个新的 TORREBEX.WPF.Controls.HsException 实例。
        /// </summary>
        /// <param name="info">用于序列化的对象数据。</param>
        /// <param name="context">包含源或目标的上下文信息。</param>
        protected HsException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion

    }
}
