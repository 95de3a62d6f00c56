/*
 * Renders a context menu whose template holds two arrow paths, one shown when the menu opens below
 * its target and one when it opens above. OnApplyTemplate fetches the items presenter and both
 * paths by part name, and OnRenderSizeChanged clips the presenter to the corner radius. OnOpened
 * defers the real work to MakeOpenedAction at Render priority, so the popup's screen position
 * exists before it is measured. That method chooses the arrow and drop shadow, and for Bottom
 * placement it centres the menu under the target and moves the arrow when the popup has been
 * shifted. base.OnOpened runs afterwards in a finally block.
 */
namespace TORREBEX.WPF.Controls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Shapes;
    
    /// <summary>
    /// 带三角形箭头的右键菜单
    /// </summary>
    public class HsContextMenu : ContextMenu
    {
        /// <summary>
        /// 模板的内框
        /// </summary>
        #pragma warning disable
        private ItemsPresenter contentPresenter;
        #pragma warning restore

        /// <summary>
        /// 描述是否显示三角形
        /// </summary>
        public static readonly DependencyProperty IsPolygonVisibleProperty =
            DependencyProperty.Register("IsPolygonVisible", 
                                        typeof(Visibility), 
                                        typeof(HsContextMenu), 
                                        new PropertyMetadata(Visibility.Visible));
                                        
        /// <summary>
        /// 圆角效果
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", 
                                        typeof(CornerRadius), 
                                        typeof(HsContextMenu), 
                                        new PropertyMetadata(new CornerRadius(3)));
        
        /// <summary>
        /// 如果为真时，显示三角形在下， 显示在下是下正三角形，如果显示在上是上倒三角形
        /// </summary>
        private bool isBottom = true;
        
        /// <summary>
        /// 底部的的有圆角正三角形
        /// </summary>
        private Path bottomPath = null;
        
        /// <summary>
        /// 顶部的有圆角倒三角形
        /// </summary>
        private Path topPath = null;
        
        /// <summary>
        /// 描述使用向下偏移的量
        /// </summary>
        public static readonly DependencyProperty BottomOffsetProperty = 
            DependencyProperty.Register("BottomOffset", 
                                        typeof(int), 
                                        typeof(HsContextMenu),
                                        new PropertyMetadata(0));
        
        /// <summary>
        /// 描述项鼠标移上去前景色
        /// </summary>
        public static readonly DependencyProperty ItemMouseOverForegroundProperty = 
            DependencyProperty.Register("ItemMouseOverForeground", 
                                        typeof(SolidColorBrush), 
                                        typeof(HsContextMenu),
                                        new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// 描述项鼠标移上去背景色
        /// </summary>
        public static readonly DependencyProperty ItemMouseOverBackgroundProperty = 
            DependencyProperty.Register("ItemMouseOverBackground", 
                                        typeof(SolidColorBrush), 
                                        typeof(HsContextMenu),
                                        new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// 表示菜单框架的外边距
        /// </summary>
        public static readonly DependencyProperty ItemMarginProperty = 
            DependencyProperty.Register("ItemMargin", 
                                        typeof(Thickness),
                                        typeof(HsContextMenu), 
                                        new PropertyMetadata(new Thickness(0, -1, 0, -1)));

        /// <summary>
        /// 初始化菜单元素
        /// </summary>
        static HsContextMenu()
        {
            // Makes WPF look up the theme style keyed by HsContextMenu instead of the ContextMenu
            // style; without it the named template parts are not found and the arrows never
            // appear.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HsContextMenu), 
                                                                      new FrameworkPropertyMetadata(typeof(HsContextMenu)));
        }

        /// <summary>
        /// 获取或设置是否显示三角形
        /// </summary>
        /// <value>显示三角形的可见性</value>
        [Description("是否显示三角形")]
        public Visibility IsPolygonVisible
        {
            get
            {
                return (Visibility)GetValue(IsPolygonVisibleProperty);
            }
            
            set
            {
                SetValue(IsPolygonVisibleProperty, value);
            }
        }
        
        /// <summary>
        /// 获取或设置圆角属性
        /// </summary>
        /// <value>圆角属性</value>
        [Description("圆角属性")]
        public CornerRadius CornerRadius
        {
            get
            {
                return (CornerRadius)GetValue(CornerRadiusProperty);
            }
            
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }
        
        /// <summary>
        /// 获取是否是底部，由此决定上下箭头
        /// </summary>
        public bool IsBottom
        {
            get
            {
                // Read-only; it is set only by MakeOpenedAction, so before the first open it
                // reports true.
                return this.isBottom;
            }
        }
        
        /// <summary>
        /// 获取或设置向下偏移量
        /// </summary>
        /// <value>向下偏移量</value>
        [Description("向下偏移量")]
        public int BottomOffset
        {
            get
            {
                return (int)GetValue(BottomOffsetProperty);
            }
            
            set
            {
                SetValue(BottomOffsetProperty, value);
            }
        }
        
        /// <summary>
        /// 获取或设置会获取前景色
        /// </summary>
        [Description("项鼠标移上去前景色")]
        public SolidColorBrush ItemMouseOverForeground
        {
            get
            {
                return (SolidColorBrush)GetValue(ItemMouseOverForegroundProperty);
            }
            
            set
            {
                SetValue(ItemMouseOverForegroundProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置会获取背景色
        /// </summary>
        [Description("项鼠标移上去背景色")]
        public SolidColorBrush ItemMouseOverBackground
        {
            get
            {
                return (SolidColorBrush)GetValue(ItemMouseOverBackgroundProperty);
            }
            
            set
            {
                SetValue(ItemMouseOverBackgroundProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置菜单框的外边距
        /// </summary>
        [Description("菜单框的外边距")]
        public Thickness ItemMargin
        {
            get
            {
                return (Thickness)GetValue(ItemMarginProperty);
            }
            
            set
            {
                SetValue(ItemMarginProperty, value);
            }
        }

        /// <summary>
        /// 重载大小改变方法
        /// </summary>
        /// <param name="sizeInfo">Size info.</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // The clip is rebuilt on every size change because it is a fixed rectangle matching
            // the presenter's actual size at that moment.
            base.OnRenderSizeChanged(sizeInfo);
            if (this.contentPresenter != null)
            {
                // Only the top-left corner radius is used, and it becomes both the X and Y radius
                // of the clip.
                double radius = this.CornerRadius.TopLeft;
                if (this.CornerRadius.TopLeft > 2)
                {
                    radius = this.CornerRadius.TopLeft;
                }
                // The clip rounds all four corners of the items area by the same radius, so item
                // content is cut to the menu's rounded shape.
                RectangleGeometry clip = new RectangleGeometry(
                                         new Rect(0.0, 0.0, this.contentPresenter.ActualWidth, this.contentPresenter.ActualHeight), 
                                         radius, 
                                         radius);
                this.contentPresenter.Clip = clip;
            }
        }
        
        /// <summary>
        /// 重载应用模板事件处理
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // GetTemplateChild returns null when the template has no part with that name; then
            // clipping and arrow handling are skipped.
            this.contentPresenter = this.GetTemplateChild("ItemsPresenter") as ItemsPresenter;
            // senjaro is the path shown when the menu sits below its target; chenabro is the one
            // shown when it sits above.
            this.bottomPath = this.GetTemplateChild("senjaro") as Path;
            this.topPath = this.GetTemplateChild("chenabro") as Path;
        }

        /// <summary>
        /// 重载打开事件处理
        /// </summary>
        /// <param name="e">事件参数</param>
        protected override void OnOpened(RoutedEventArgs e)
        {
            // Render priority runs the action after layout, once the popup has been placed, so
            // TranslatePoint and PointToScreen return real positions; e is passed on and is later
            // given to base.OnOpened.
            this.Dispatcher.BeginInvoke(
                new System.Action
                (
                    () =>
                    {
                        this.MakeOpenedAction(e);
                    }
                ), System.Windows.Threading.DispatcherPriority.Render);
        }

        #pragma warning disable
        /// <summary>
        /// 打开菜单时需要执行的操作必须在Dispatcher线程中执行，否则不能正确获取全局坐标
        /// </summary>
        /// <param name="args">打开事件的参数</param>
        private void MakeOpenedAction(RoutedEventArgs args)
        {
            try
            {
                // Both paths are required; with a template missing either one, only base.OnOpened
                // runs.
                if (this.bottomPath == null || this.topPath == null)
                {
                    return;
                }
                
                // 显示箭头功能
                if (this.IsPolygonVisible != Visibility.Visible)
                {
                    // Any value other than Visible, Hidden or Collapsed, is copied to both paths,
                    // and placement offsets are left unchanged.
                    this.bottomPath.Visibility = this.IsPolygonVisible;
                    this.topPath.Visibility = this.IsPolygonVisible;
                    return;
                }
                           
                // Source is this menu in the usual case; when it is not an HsContextMenu nothing
                // is adjusted.
                HsContextMenu source = args.Source as HsContextMenu;
                if (source == null)
                {
                    return; 
                }
                    
                if (source.PlacementTarget == null)
                {   
                    return;
                }

                // The menu origin in target coordinates: a positive Y means the popup opened below
                // the target, for example Y = 25 for a target 25 high with the menu directly under
                // it.
                Point point = source.TranslatePoint(new Point(), source.PlacementTarget);
                // Opening below shows the bottom-side arrow and turns the drop shadow on; any
                // other position, including Y = 0, shows the top arrow with no shadow.
                if (point.Y > 0)
                {
                    this.bottomPath.Visibility = Visibility.Visible;
                    this.topPath.Visibility = Visibility.Collapsed;
                    this.isBottom = true;   
                    source.HasDropShadow = true;
                }
                else
                {
                    this.bottomPath.Visibility = Visibility.Collapsed;
                    this.topPath.Visibility = Visibility.Visible;
                    this.isBottom = false; 
                    source.HasDropShadow = false;
                }
                
                // PlacementMode.MousePoint，在该模式下不需微调
                if (source.Placement == PlacementMode.MousePoint)
                {
                    // MousePoint placement keeps the offsets WPF chose and leaves the arrow
                    // margins as they are.
                    return;
                }
 
                // PlacementMode.Bottom
                if (source.Placement == PlacementMode.Bottom)
                {            
                    // 根据箭头的方向，调节偏移值
                    if (this.IsBottom)
                    {
                        // Below the target the menu is pulled up by 10 pixels less BottomOffset,
                        // for example BottomOffset 4 gives VerticalOffset -6; above the target the
                        // sign is reversed.
                        source.VerticalOffset = -10 + this.BottomOffset;
                    }
                    else
                    {
                        source.VerticalOffset = 10 - this.BottomOffset;
                    }
                    
                    // 计算水平偏移
                    source.HorizontalOffset = 
                        (source.PlacementTarget.RenderSize.Width - source.ActualWidth) / 2;
                    
                    // HorizontalOffset above centres the menu on the target, for example (100 -
                    // 160) / 2 = -30 for a 100-wide target and a 160-wide menu. The menu position
                    // is read again because setting the offsets can move the popup.
                    Point pt1 = source.PlacementTarget.PointToScreen(new Point());   
                    point = source.TranslatePoint(new Point(), source.PlacementTarget);
                    // If the target's screen X is less than the size of the horizontal shift, the
                    // popup may have been pushed back by the screen's left edge, so the arrow
                    // check below always runs.
                    if (pt1.X < System.Math.Abs(source.HorizontalOffset))
                    {
                    }
                    else if (point.X == 0 || point.X == -14)
                    {
                        // Otherwise an X of 0 or -14 relative to the target ends the adjustment
                        // and keeps the current arrow margins.
                        return;
                    }
                    
                    // 根据三角形的中心点来 箭头的位置，如果发现不在一起，则把三角形的rectangle的Margin做相应调整
                    double contextMenuActualWidth = source.ActualWidth;
                    double targetWidth = source.PlacementTarget.RenderSize.Width;
                    // Expected menu X, rounded by adding 0.5 and truncating toward zero: (100 -
                    // 160) / 2 + 0.5 = -29.5 becomes -29.
                    int pX1 = (int)((targetWidth - contextMenuActualWidth) / 2 + 0.5);                   
                    // Difference between the actual and expected X; a menu pushed to X = 0 gives 0
                    // - (-29) = 29.
                    int pX2 = (int)(point.X + 0.5) - pX1;
                    // Differences of up to 2 pixels count as centred and reset the arrow margins
                    // to zero.
                    if (System.Math.Abs(pX2) > 2)
                    {
                        // The arrow's left margin is minus twice the difference, so a difference
                        // of 29 gives -58.
                        int ii = -pX2 * 2;
                        if (ii > 0)
                        {
                            // Clamps the margin so its size stays within the menu width less twice
                            // the bottom-left radius; for a 160-wide menu with radius 3 the limit
                            // is 154, and a larger value becomes 160 - 6 - 3 = 151.
                            if (System.Math.Abs(ii) > contextMenuActualWidth - this.CornerRadius.BottomLeft * 2)
                            {
                                // The clamped size is one further radius smaller than the limit it
                                // is checked against.
                                ii = (int)(contextMenuActualWidth - this.CornerRadius.BottomLeft * 2 - this.CornerRadius.BottomLeft);
                            }
                        }
                        else
                        {
                            if (System.Math.Abs(ii) > contextMenuActualWidth - this.CornerRadius.BottomLeft * 2)
                            {
                                ii = -(int)(contextMenuActualWidth - this.CornerRadius.BottomLeft * 2 - this.CornerRadius.BottomLeft);
                            }
                        }
                        
                        // Both paths get the same margin, so the arrow stays aligned whichever one
                        // is visible.
                        this.bottomPath.Margin = new Thickness(ii, 0, 0, 0);
                        this.topPath.Margin = new Thickness(ii, 0, 0, 0);
                    }
                    else
                    {
                        this.bottomPath.Margin = new Thickness(0);
                        this.topPath.Margin = new Thickness(0);
                    }
                }
            }
            finally
            {   
                // 一定要调用父类的方法
                base.OnOpened(args);
            }
        }
        #pragma warning restore
    }
}
