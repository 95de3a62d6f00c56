namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 列表项鼠标事件交给命令的参数：原始事件参数和发出事件的元素所带的标记
    /// </summary>
    public class ItemMouseEventArgs
    {
        public ItemMouseEventArgs(object eventArgs, object tag)
        {
            EventArgs = eventArgs;
            Tag = tag;
        }

        /// <summary>
        /// 原始的事件参数（鼠标事件为 MouseEventArgs）
        /// </summary>
        public object EventArgs { get; private set; }

        /// <summary>
        /// 模板中用 EventCommand.CommandParameter 指定的标记
        /// </summary>
        public object Tag { get; private set; }
    }
}
