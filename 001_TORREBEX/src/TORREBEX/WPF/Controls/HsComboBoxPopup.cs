using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 下拉框的弹窗：打开时内容从 AnimationStartHeight 滑到 AnimationEndHeight，并发出 OnOpenNotify
    /// </summary>
    public class HsComboBoxPopup : Popup
    {
        /// <summary>
        /// 打开动画开始时内容的纵向偏移（向下弹出时为负的弹窗高度，向上弹出时为正的弹窗高度）
        /// </summary>
        public double AnimationStartHeight { get; set; }

        /// <summary>
        /// 打开动画结束时内容的纵向偏移
        /// </summary>
        public double AnimationEndHeight { get; set; }

        /// <summary>
        /// 弹窗打开后发生
        /// </summary>
        public event RoutedEventHandler OnOpenNotify;

        /// <summary>
        /// 打开时播放滑入动画并通知
        /// </summary>
        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);

            // The placement callback has set the two heights by now; the content slides from the
            // start offset to the end offset.
            UIElement content = Child;
            if (content != null)
            {
                TranslateTransform slide = new TranslateTransform();
                content.RenderTransform = slide;
                slide.BeginAnimation(TranslateTransform.YProperty, new DoubleAnimation(AnimationStartHeight, AnimationEndHeight, new Duration(TimeSpan.FromMilliseconds(150))));
            }

            OnOpenNotify?.Invoke(this, new RoutedEventArgs());
        }
    }
}
