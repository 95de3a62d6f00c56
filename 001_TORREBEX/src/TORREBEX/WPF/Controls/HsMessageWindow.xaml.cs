/*
 * Hosts a collection of message controls in a window, places the window from a display rectangle,
 * and fades it out before it closes. Reposition runs on load and whenever DisplayOrigin changes.
 * The first close is cancelled, opacity animates to zero, and the animation's completion closes
 * the window for real.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// Interaction logic for HsMessageWindow.xaml
    /// </summary>
    public partial class HsMessageWindow
    {
        #region Dependency Properties
        public static readonly DependencyProperty HsMessageControlsProperty = DependencyProperty.Register(
                "HsMessageControls",
                typeof(ObservableCollection<HsMessageControl>),
                typeof(HsMessageWindow),
                new PropertyMetadata((PropertyChangedCallback)null));

        public ObservableCollection<HsMessageControl> HsMessageControls
        {
            get { return (ObservableCollection<HsMessageControl>)GetValue(HsMessageControlsProperty); }
            set { SetValue(HsMessageControlsProperty, value); }
        }

        /// <summary>
        /// A null value makes Reposition fall back to SystemParameters.WorkArea; every change calls
        /// OriginChanged, which repositions at once.
        /// </summary>
        public static readonly DependencyProperty DisplayOriginProperty = DependencyProperty.Register(
                                "DisplayOrigin",
                                typeof(Rect?),
                                typeof(HsMessageWindow),
                                new PropertyMetadata(null, OriginChanged));

        public Rect? DisplayOrigin
        {
            get { return (Rect?)GetValue(DisplayOriginProperty); }
            set { SetValue(DisplayOriginProperty, value); }
        }

        private static void OriginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (HsMessageWindow)d;
            window.Reposition();
        }

        #endregion Dependency Properties

        #region Constructor
        public HsMessageWindow()
        {
            InitializeComponent();
            // Each window gets its own collection here because the property's metadata gives no
            // default.
            HsMessageControls = new ObservableCollection<HsMessageControl>();
            Loaded += OnLoaded;
            Closing += OnClosing;
        }
        #endregion

        #region Events
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Reposition();
        }

        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Removing the handler first lets the Close issued by the finished animation go
            // through instead of being cancelled again in a loop.
            Closing -= OnClosing;

            e.Cancel = true;
            // Animates to zero over a quarter second, starting from the current opacity.
            var animation = new System.Windows.Media.Animation.DoubleAnimation(0, TimeSpan.FromSeconds(0.25));
            animation.Completed += (s, a) => Close();

            this.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        #endregion Events

        #region Methods

        public void Reposition()
        {
            // For example, with Right 1920, Bottom 1040 and Width 400, Left becomes 760 and Top
            // 520.
            var workingArea = (DisplayOrigin == null ? SystemParameters.WorkArea : DisplayOrigin.Value);
            this.Left = ((workingArea.Right - this.Width) / 2);
            this.Top = workingArea.Bottom / 2;
        }

       #endregion Methods
    }
}
