using System;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 不带参数的命令：总是可以执行
    /// </summary>
    public class RelayCommand : Command
    {
        public RelayCommand(Action execute)
            : base(parameter => execute())
        {
        }
    }

    /// <summary>
    /// 带参数的命令：参数按 T 传给执行方法，总是可以执行
    /// </summary>
    public class RelayCommand<T> : Command
    {
        public RelayCommand(Action<T> execute)
            : base(parameter => execute((T)parameter))
        {
        }
    }
}
