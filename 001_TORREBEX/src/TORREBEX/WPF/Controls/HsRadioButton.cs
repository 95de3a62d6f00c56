/*
 * Defines a RadioButton subclass whose look is driven by styling properties: brushes for the
 * checked dot and its background, border brushes for focus and mouse-over, a drop-shadow color
 * with an on/off switch, the content flow direction, and the sizes of the outer toggle and the
 * checked dot. Each property is a dependency property whose CLR wrapper only calls GetValue or
 * SetValue, so bindings, styles and code all see the same stored value. The four size properties
 * pass every assigned value through CoercionCallbacks.CoerceCommonSize before it is stored. The
 * constructor points DefaultStyleKey at this type so that a style keyed to it is applied.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using Coercion;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 新风格 RadioButton.。
    /// </summary>
    public class HsRadioButton : RadioButton
    {
        #region 依赖属性
        /// <summary>
        /// 选中时圆心的画刷
        /// </summary>
        public static readonly DependencyProperty CheckedBrushProperty = DependencyProperty.Register("CheckedBrush"
            , typeof(SolidColorBrush), typeof(HsRadioButton),
            new UIPropertyMetadata(new SolidColorBrush()));
        /// <summary>
        /// 选中时圆心背景画刷
        /// </summary>
        public static readonly DependencyProperty CheckedBackgroundBrushProperty = DependencyProperty.Register("CheckedBackgroundBrush"
            , typeof(SolidColorBrush), typeof(HsRadioButton),
            new UIPropertyMetadata(new SolidColorBrush()));
        /// <summary>
        /// 边框聚焦画刷
        /// </summary>
        public static readonly DependencyProperty BorderFocusBrushProperty = DependencyProperty.Register("BorderFocusBrush"
            , typeof(SolidColorBrush), typeof(HsRadioButton),
            new UIPropertyMetadata(new SolidColorBrush()));
        /// <summary>
        /// 边框鼠标指向画刷
        /// </summary>
        public static readonly DependencyProperty BorderMouseOverBrushProperty = DependencyProperty.Register("BorderMouseOverBrush"
            , typeof(SolidColorBrush), typeof(HsRadioButton),
            new UIPropertyMetadata(new SolidColorBrush()));
        /// <summary>
        /// 鼠标光晕可视性依赖属性
        /// </summary>
        public static readonly DependencyProperty BorderShadowVisibilityProperty = DependencyProperty.Register("BorderShadowVisibility", typeof(bool), typeof(HsRadioButton), new PropertyMetadata(true));
        /// <summary>
        /// 边框鼠标光晕画刷
        /// </summary>
        public static readonly DependencyProperty BorderDropShadowColorProperty = DependencyProperty.Register("BorderDropShadowColor"
            , typeof(Color), typeof(HsRadioButton),
            new UIPropertyMetadata(new Color()));
        /// <summary>
        /// 内容水平对齐方向依赖属性
        /// </summary>
        public static readonly DependencyProperty ContentDirectionProperty = DependencyProperty.RegisterAttached(
        "ContentDirection", typeof(FlowDirection), typeof(HsRadioButton), new PropertyMetadata(FlowDirection.LeftToRight));
        /// <summary>
        /// 按钮大小依赖属性
        /// </summary>
        public static readonly DependencyProperty ToggleWidthProperty = DependencyProperty.RegisterAttached(
        "ToggleWidth", typeof(double), typeof(HsRadioButton), new PropertyMetadata(16.0, null, new CoerceValueCallback(CoercionCallbacks.CoerceCommonSize)));
        /// <summary>
        /// 按钮大小依赖属性
        /// </summary>
        public static readonly DependencyProperty ToggleHeightProperty = DependencyProperty.RegisterAttached(
        "ToggleHeight", typeof(double), typeof(HsRadioButton), new PropertyMetadata(16.0, null, new CoerceValueCallback(CoercionCallbacks.CoerceCommonSize)));

        /// <summary>
        /// 选中时圆心大小依赖属性
        /// </summary>
        public static readonly DependencyProperty CheckedToggleWidthProperty = DependencyProperty.RegisterAttached(
        "CheckedToggleWidth", typeof(double), typeof(HsRadioButton), new PropertyMetadata(5.33, null, new CoerceValueCallback(CoercionCallbacks.CoerceCommonSize)));
        /// <summary>
        /// 选中时圆心大小依赖属性
        /// </summary>
        public static readonly DependencyProperty CheckedToggleHeightProperty = DependencyProperty.RegisterAttached(
        "CheckedToggleHeight", typeof(double), typeof(HsRadioButton), new PropertyMetadata(5.33, null, new CoerceValueCallback(CoercionCallbacks.CoerceCommonSize)));
        #endregion

        #region CLR属性包装
        /// <summary>
        /// 获取或设置选中时圆心的画刷。
        /// </summary>
        [Description("获取或设置选中时圆心的画刷。")]
        public SolidColorBrush CheckedBrush
        {
            // The cast assumes the stored value is a SolidColorBrush; when no value is set, this
            // returns the single brush instance created in the metadata, which every HsRadioButton
            // without its own value shares.
            get { return (SolidColorBrush)this.GetValue(HsRadioButton.CheckedBrushProperty); }
            // Goes through the dependency property system, so a local value set here takes
            // precedence over values supplied by styles and style triggers.
            set { this.SetValue(HsRadioButton.CheckedBrushProperty, value); }
        }
        /// <summary>
        /// 获取或设置选中时圆心的背景画刷。
        /// </summary>
        [Description("获取或设置选中时圆心的背景画刷。")]
        public SolidColorBrush CheckedBackgroundBrush
        {
            // Same pattern as CheckedBrush: when nothing is set, it falls back to the one brush
            // created in the metadata.
            get { return (SolidColorBrush)this.GetValue(HsRadioButton.CheckedBackgroundBrushProperty); }
            set { this.SetValue(HsRadioButton.CheckedBackgroundBrushProperty, value); }
        }
        /// <summary>
        /// 获取或设置获得焦点时控件的边框背景的画刷。
        /// </summary>
        [Description("获取或设置获得焦点时控件的边框背景的画刷。")]
        public SolidColorBrush BorderFocusBrush
        {
            // Nothing in this class reads this value, so its effect depends entirely on the style
            // or template applied to the control.
            get { return (SolidColorBrush)this.GetValue(HsRadioButton.BorderFocusBrushProperty); }
            set { this.SetValue(HsRadioButton.BorderFocusBrushProperty, value); }
        }
        /// <summary>
        /// 获取或设置鼠标悬停时控件的边框背景的画刷。
        /// </summary>
        [Description("获取或设置鼠标悬停时控件的边框背景的画刷。")]
        public SolidColorBrush BorderMouseOverBrush
        {
            // Like BorderFocusBrush, this only matters through styling; the class has no
            // mouse-over handling of its own.
            get { return (SolidColorBrush)this.GetValue(HsRadioButton.BorderMouseOverBrushProperty); }
            set { this.SetValue(HsRadioButton.BorderMouseOverBrushProperty, value); }
        }
        /// <summary>
        /// 获取或设置是否启用获取焦点时的光晕效果
        /// </summary>
        [Description("获取或设置是否启用获取焦点时的光晕效果。")]
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool BorderShadowVisibility
        {
            // Defaults to true, and the result is unboxed as bool. Passing a non-bool object to
            // SetValue for this property is rejected because of the type it was registered with.
            get { return (bool)GetValue(BorderShadowVisibilityProperty); }
            set { SetValue(BorderShadowVisibilityProperty, value); }
        }
        /// <summary>
        /// 获取或设置边框光晕的画刷。
        /// </summary>
        [Description("获取或设置边框光晕的画刷。")]
        [Browsable(true)]
        public Color BorderDropShadowColor
        {
            // Color is a struct, so the getter returns a copy; changing a channel on the result
            // does not update the control, and a whole new Color has to be assigned instead.
            get { return (Color)this.GetValue(HsRadioButton.BorderDropShadowColorProperty); }
            set { this.SetValue(HsRadioButton.BorderDropShadowColorProperty, value); }
        }
        /// <summary>
        /// 获取或设置内容水平的对齐方向。
        /// </summary>
        [Description("获取或设置内容水平的对齐方向。")]
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public FlowDirection ContentDirection
        {
            // Registered with RegisterAttached but read here on the control itself, and it
            // defaults to LeftToRight. It is a separate property from
            // FrameworkElement.FlowDirection, so how it places the content is up to the template.
            get { return (FlowDirection)GetValue(ContentDirectionProperty); }
            set { SetValue(ContentDirectionProperty, value); }
        }
        /// <summary>
        /// 获取或设置勾选框的宽度。
        /// </summary>
        [Description("获取或设置勾选框的宽度。")]
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public double ToggleWidth
        {
            // Default 16.0. Because of the coerce callback, the value read back can differ from
            // the value assigned, and it is coerced again whenever CoerceValue is called for this
            // property.
            get { return (double)this.GetValue(ToggleWidthProperty); }
            set { this.SetValue(ToggleWidthProperty, value); }
        }
        /// <summary>
        /// 获取或设置勾选框的高度。
        /// </summary>
        [Description("获取或设置勾选框的高度。")]
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public double ToggleHeight
        {
            // Same default and coercion as ToggleWidth; width and height are coerced
            // independently, so setting one leaves the other at its own value.
            get { return (double)this.GetValue(ToggleHeightProperty); }
            set { this.SetValue(ToggleHeightProperty, value); }
        }
        /// <summary>
        /// 获取或设置选中时圆心宽度。
        /// </summary>
        [Description("获取或设置选中时圆心宽度。")]
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public double CheckedToggleWidth
        {
            // Default 5.33 for both checked-dot dimensions; it is not tied to ToggleWidth, so
            // resizing the toggle does not resize the dot.
            get { return (double)this.GetValue(CheckedToggleWidthProperty); }
            set { this.SetValue(CheckedToggleWidthProperty, value); }
        }
             /// <summary>
        /// 获取或设置选中时圆心高度。
        /// </summary>
        [Description("获取或设置选中时圆心高度。")]
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        public double CheckedToggleHeight
        {
            // Coerced by the same callback as the other three sizes.
            get { return (double)this.GetValue(CheckedToggleHeightProperty); }
            set { this.SetValue(CheckedToggleHeightProperty, value); }
        }
 
        #endregion

        #region 构造方法
        /// <summary>
        /// 初始化RadioButton 的默认样式.
        /// </summary>
        public HsRadioButton()
            : base()
        {
            // Without this, WPF would look up RadioButton's theme style instead of one keyed to
            // HsRadioButton, and none of the properties above would be used by any default
            // template.
            this.DefaultStyleKey = typeof(HsRadioButton);
        }

        #endregion
    }
}
