using System;
using System.Windows.Threading;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 延时执行：等待时间内再次请求会重新计时，到时只执行最后一次请求的动作
    /// </summary>
    internal class DelayTimerControl
    {
        private readonly DispatcherTimer timer;
        private Action delayAction;

        public DelayTimerControl()
        {
            // The timer belongs to the dispatcher of the creating (UI) thread, so the action runs
            // there.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(500);
            timer.Tick += OnTimerTick;
        }

        /// <summary>
        /// 计时器：其 Interval 即等待时间（默认 500 毫秒）
        /// </summary>
        public DispatcherTimer Timer
        {
            get { return timer; }
        }

        /// <summary>
        /// 等待时间后执行动作；之前还没执行的动作被取代
        /// </summary>
        public void RunDelayAction(Action action)
        {
            delayAction = action;
            timer.Stop();
            timer.Start();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            timer.Stop();
            if (delayAction != null)
                delayAction();
        }
    }
}
