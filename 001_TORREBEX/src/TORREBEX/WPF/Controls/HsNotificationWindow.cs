using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 通知窗口：无边框、置顶、不抢焦点，从上到下排列其中的通知。
    /// </summary>
    public class HsNotificationWindow : Window
    {
        #region Properties
        /// <summary>
        /// The area the window is placed in; null means the primary screen work area.
        /// </summary>
        public Rect? DisplayOrigin { get; set; }

        /// <summary>
        /// The notices shown, top to bottom, in the order they were added.
        /// </summary>
        public ObservableCollection<HsNotificationControl> HsNotificationControls { get; private set; }
        #endregion

        #region Constructor
        public HsNotificationWindow()
        {
            HsNotificationControls = new ObservableCollection<HsNotificationControl>();
            // A fixed width, so Reposition can align the right edge; the height follows the notices.
            Width = 320;
            SizeToContent = SizeToContent.Height;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            ShowActivated = false;
            Topmost = true;
            Content = new ItemsControl { ItemsSource = HsNotificationControls };
        }
        #endregion

        #region Methods
        /// <summary>
        /// Places the window in the given corner of DisplayOrigin, or of the work area when it is
        /// null.
        /// </summary>
        public void Reposition(RectType rectType)
        {
            var workingArea = DisplayOrigin ?? SystemParameters.WorkArea;
            switch (rectType)
            {
                case RectType.TopRight:
                    Left = workingArea.Right - Width;
                    Top = workingArea.Top;
                    break;
            }
        }
        #endregion
    }
}
