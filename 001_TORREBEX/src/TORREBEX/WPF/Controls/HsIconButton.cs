/*
 * Draws an icon on a WPF button by finding a Canvas resource by key, wrapping it in a VisualBrush
 * and using that as the opacity mask of a Grid from the template, so the Grid's fill shows through
 * in the icon's shape. The key is read from ResourceKey, and both its change callback and template
 * application lead into SetResourceReference. The lookup tries the element's resources first, then
 * the application's resources, then a fallback key, and collapses the Grid if none of them
 * resolve. The Grid is first sized from Width, MinWidth or the largest Path in the canvas, and is
 * then resized to the button whenever the render size changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System;
using System.ComponentModel;

namespace TORREBEX.WPF.Controls
{
    /// <summary> 有ICON的按钮 </summary>
    [TemplatePart(Name = "Part_IconContent", Type = typeof(Grid))]
    public class HsIconButton : Button
    {
        #region Member

        /// <summary>
        /// Set in OnApplyTemplate and null before that, so icon updates made earlier are skipped.
        /// After that it is never null, because GetTemplateChild&lt;T&gt; substitutes a new
        /// detached Grid when the template part is missing.
        /// </summary>
        private Grid m_iconContent;


        /// <summary>
        /// Resource key tried when the requested key resolves to nothing in either resource lookup.
        /// </summary>
        private string _iconDefaultKey = "img_null";

        #endregion

        #region private

        private static void OnResourceKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HsIconButton obj = d as HsIconButton;
            if (obj == null)
                return;
            // Changes made before initialization are ignored here because OnApplyTemplate applies
            // the current ResourceKey once the template exists.
            if (!obj.IsInitialized)
                return;

            if (e.Property.Equals(ResourceKeyProperty))
            {
                string newValue = (string)e.NewValue;
                obj.ApplyResourceKey(newValue);
            }
        }


        /// <summary> 添加代码到应用程序模板 </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            m_iconContent = GetTemplateChild<Grid>("Part_IconContent");
            // Re-applies the current key, since earlier changes were skipped while m_iconContent
            // was still null.
            ApplyResourceKey(this.ResourceKey);
        }

        /// <summary> 当大小改变时同步图标区域的大小 </summary>
        /// <param name="sizeInfo">大小修改信息</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            if (m_iconContent == null)
                return;
            // This overrides the size chosen in SetResourceReference, so after layout the icon
            // area always matches the button's full render size.
            m_iconContent.Width = sizeInfo.NewSize.Width;
            m_iconContent.Height = sizeInfo.NewSize.Height;
        }

        internal void ApplyResourceKey(string key)
        {
            SetResourceReference(key);
        }


        private void SetResourceReference(string value)
        {
            if (m_iconContent == null)
                return;
            // An empty or whitespace key hides the icon and removes the mask, which also clears
            // any icon shown before.
            if (string.IsNullOrWhiteSpace(value))
            {
                this.m_iconContent.Visibility = Visibility.Collapsed;
                this.m_iconContent.OpacityMask = null;
                return;
            }

            object objVisualBrush = TryFindResource(value);
            if (objVisualBrush == null)
            {
                objVisualBrush = Application.Current.Resources[value];
            }
            //找不到key则使用默认值
            if (objVisualBrush == null)
            {
                objVisualBrush = TryFindResource(_iconDefaultKey);
            }
            // Reached only when the key and the fallback key both fail. The existing OpacityMask
            // is left as it was and only the Grid is collapsed.
            if (objVisualBrush == null)
            {
                this.m_iconContent.Visibility = Visibility.Collapsed;
                return;
            }

            // A resource that is not a Canvas, or a Canvas with no children, returns without
            // touching visibility, mask or size.
            if (!(objVisualBrush is Canvas))
                return;

            Canvas visualBrush = objVisualBrush as Canvas;
            if (visualBrush.Children.Count == 0)
                return;

            // Uniform stretch scales the canvas to fit the Grid while keeping its aspect ratio, so
            // the mask does not distort when the Grid is resized later.
            VisualBrush brush = new VisualBrush(visualBrush)
            {
                Stretch = Stretch.Uniform
            };
            m_iconContent.OpacityMask = brush;
            Size size = GetViewboxSize(visualBrush);
            // Width is chosen in this order: an explicit positive Width, then a positive MinWidth,
            // then the widest Path. For example, with Width NaN, MinWidth 0 and Paths 16 and 24
            // wide, the Grid gets 24. Height follows the same order below.
            if (double.IsNaN(this.Width) == false && this.Width > 0)
                m_iconContent.Width = this.Width;
            else if (double.IsNaN(this.MinWidth) == false && this.MinWidth > 0)
                m_iconContent.Width = this.MinWidth;
            else
                m_iconContent.Width = size.Width;

            if (double.IsNaN(this.Height) == false && this.Height > 0)
                m_iconContent.Height = this.Height;
            else if (double.IsNaN(this.MinHeight) == false && this.MinHeight > 0)
                m_iconContent.Height = this.MinHeight;
            else
                m_iconContent.Height = size.Height;

            m_iconContent.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Takes the largest Width and the largest Height separately across Path children and
        /// ignores any other child. Paths 16x32 and 24x20 give 24x32. A Path with no explicit size
        /// has NaN, and because NaN &gt;= x is false it never raises the maximum. A canvas with no
        /// sized Paths yields 0x0.
        /// </summary>
        private Size GetViewboxSize(Canvas visualBrush)
        {
            double maxWidth = 0, maxHeight = 0;
            foreach (object content in visualBrush.Children)
            {
                Path path = content as Path;
                if (path == null)
                    continue;
                if (path.Width >= maxWidth) maxWidth = path.Width;
                if (path.Height >= maxHeight) maxHeight = path.Height;
            }
            return new Size(maxWidth, maxHeight);
        }

        private T GetTemplateChild<T>(string name) where T : FrameworkElement, new()
        {
            T element = GetTemplateChild(name) as T;
            if (element == null)
            {
                // The substitute Grid is not in the visual tree, so icon updates run without error
                // but nothing is drawn.
                element = new T();
            }
            return element;
        }

        #endregion

        #region static

        /// <summary>  指示按钮显示图标的 Key值  依赖属性</summary>
        public static readonly DependencyProperty ResourceKeyProperty =
            DependencyProperty.Register(
                "ResourceKey",
                typeof(string),
                typeof(HsIconButton),
                new FrameworkPropertyMetadata(
                    string.Empty,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnResourceKeyChanged));

        /// <summary> 鼠标悬停前景 依赖属性</summary>
        public static readonly DependencyProperty MouseOverForegroundProperty =
            DependencyProperty.Register("MouseOverForeground", typeof(SolidColorBrush), typeof(HsIconButton), new PropertyMetadata(null));

        /// <summary> icon内容  依赖属性</summary>
        public static readonly DependencyProperty IconContentProperty =
            DependencyProperty.Register("IconContent",
                typeof(Visual),
                typeof(HsIconButton),
                new FrameworkPropertyMetadata((Visual)null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary> 被按压时的前景色 依赖属性</summary>
        public static readonly DependencyProperty PressedForegroundBrushProperty =
            DependencyProperty.Register("PressedForegroundBrush", typeof(SolidColorBrush), typeof(HsIconButton), new PropertyMetadata(null));

        /// <summary>  禁用时前景色  依赖属性</summary>
        public static readonly DependencyProperty ForegroundDisabledBrushProperty =
            DependencyProperty.Register("ForegroundDisabledBrush", typeof(SolidColorBrush), typeof(HsIconButton), new PropertyMetadata(null));

        static HsIconButton()
        {
            // Makes the control look up its default style keyed by its own type instead of
            // inheriting Button's style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HsIconButton),
                 new FrameworkPropertyMetadata(typeof(HsIconButton)));
        }

        #endregion

        #region Property

        /// <summary> 注册图标的key值 依赖属性, 图标保存在本地资源文件中.  </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置Icon资源的key值。")]
        public string ResourceKey
        {
            // XAML and bindings set the dependency property directly without calling this setter,
            // so any reaction to a change must stay in OnResourceKeyChanged.
            get { return (string)GetValue(ResourceKeyProperty); }
            set { SetValue(ResourceKeyProperty, value); }
        }

        /// <summary> 鼠标悬停时前景的画刷  依赖属性 </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置鼠标悬停时前景的画刷。")]
        public SolidColorBrush MouseOverForeground
        {
            // Only stores the brush. This class registers no change callback for it, unlike
            // ResourceKey.
            get { return (SolidColorBrush)GetValue(MouseOverForegroundProperty); }
            set { SetValue(MouseOverForegroundProperty, value); }
        }

        /// <summary> 图标的内容   依赖属性 </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置icon内容。")]
        public Visual IconContent
        {
            // AffectsRender triggers a re-render when the value changes, but this class has no
            // other logic for the value.
            get { return (Visual)GetValue(IconContentProperty); }
            set { SetValue(IconContentProperty, value); }
        }

        /// <summary> 被按压时前景的画刷  依赖属性 </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置鼠标按下时前景前景的画刷。")]
        public SolidColorBrush PressedForegroundBrush
        {
            get { return (SolidColorBrush)GetValue(PressedForegroundBrushProperty); }
            set { SetValue(PressedForegroundBrushProperty, value); }
        }

        /// <summary> 禁用时前景画刷 依赖属性 </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置禁用时前景的画刷。")]
        public SolidColorBrush ForegroundDisabledBrush
        {
            // Only stores the brush, and nothing in this class reacts when it changes.
            get { return (SolidColorBrush)GetValue(ForegroundDisabledBrushProperty); }
            set { SetValue(ForegroundDisabledBrushProperty, value); }
        }

        #endregion
    }
}
