/*
 * Registers the static WPF metadata of a numeric spin input: its dependency properties, routed
 * events and class-level focus handlers. Watermark, validation, trimming, lock-button and
 * original-value properties come from HsTextBox through AddOwner, so both controls share one
 * property identity and, where Inherits is set, an ancestor's value flows into either. Value is a
 * nullable decimal that binds two-way by default and is coerced by CoerceValueToRange, and Maximum
 * is coerced by CoerceToMinimum. A Culture change calls OnValueChanged with the current Value as
 * both old and new value. All static field initializers run in textual order before the static
 * constructor body.
 */
using System.Collections;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using System.ComponentModel.Design;
using Coercion;
namespace TORREBEX.WPF.Controls
{
    #region ====HsNumericUpDown====
    /// <summary>
    /// 数值增减输入控件
    /// </summary>
    public partial class HsNumericUpDown : System.Windows.Controls.Control, IInputControl, ILabelControl
    {
        #region 固定属性

        #region ---默认图标的属性
        /// <summary>
        /// 依赖属性:锁定图标依赖属性
        /// </summary>
        public static readonly DependencyProperty IsLockProperty =
            DependencyProperty.RegisterAttached("IsLock", typeof(bool), typeof(HsNumericUpDown), new UIPropertyMetadata
            (
                false, OnIsLockChanged
            ));

        /// <summary>
        /// 依赖属性:锁定按钮的显示
        /// </summary>
        public static readonly DependencyProperty LockButtonVisibilityProperty = HsTextBox.LockButtonVisibilityProperty.AddOwner(typeof(HsNumericUpDown), new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 依赖属性:按钮的对齐方式
        /// </summary>
        public static readonly DependencyProperty ButtonsAlignmentProperty = HsTextBox.ButtonsAlignmentProperty.AddOwner(typeof(HsNumericUpDown), new FrameworkPropertyMetadata(ButtonsAlignment.Right, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// 依赖属性:文本输入框水印
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty = HsTextBox.WatermarkProperty.AddOwner(typeof(HsNumericUpDown),
            new FrameworkPropertyMetadata(
                "", FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 依赖属性:文本输入框水印字体大小
        /// </summary>
        public static readonly DependencyProperty WatermarkSizeProperty = HsTextBox.WatermarkSizeProperty.AddOwner(typeof(HsNumericUpDown),
            new FrameworkPropertyMetadata(
                (double)12, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// 水印前景
        /// </summary>
        public static readonly DependencyProperty WatermarkBrushProperty =
            DependencyProperty.Register("WatermarkBrush", typeof(SolidColorBrush), typeof(HsNumericUpDown), new PropertyMetadata(null));
        #endregion ---默认图标的属性

        #region ---验证属性
        /// <summary>
        /// 依赖属性:验证规则
        /// </summary>
        public static readonly DependencyProperty ValidationRulesProperty = HsTextBox.ValidationRulesProperty.AddOwner(typeof(HsNumericUpDown),
            new FrameworkPropertyMetadata(
                null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 依赖属性:验证触发方式
        /// </summary>
        public static readonly DependencyProperty ValidationTriggerProperty = HsTextBox.ValidationTriggerProperty.AddOwner(typeof(HsNumericUpDown),
            new FrameworkPropertyMetadata(
                UpdateSourceTrigger.PropertyChanged,
                FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 无焦点时是否启动验证规则 
        /// </summary>
        public static readonly DependencyProperty IsStartValidationProperty =
            DependencyProperty.Register("IsStartValidation", typeof(bool), typeof(HsNumericUpDown), 
            new FrameworkPropertyMetadata(false,FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// 依赖属性:验证出错
        /// </summary>
        public static readonly DependencyPropertyKey HasValidationErrorProperty = DependencyProperty.RegisterReadOnly("HasValidationError", typeof(bool), typeof(HsNumericUpDown), new PropertyMetadata(false));
        /// <summary>
        /// 验证提示窗体的位置方向
        /// </summary>
        public static readonly DependencyProperty ValidationPlacementModeProperty = DependencyProperty.Register("ValidationPlacementMode", typeof(PlacementMode), typeof(HsNumericUpDown), new PropertyMetadata(PlacementMode.Right));
        #endregion ---验证属性

        #region ---默认属性
        /// <summary>
        /// 聚焦时的文本光标颜色
        /// </summary>
        public static readonly DependencyProperty CaretBrushProperty = DependencyProperty.Register("CaretBrush", typeof(Brush), typeof(HsNumericUpDown), new FrameworkPropertyMetadata(default(Brush)));
        #region 标签
        /// <summary>
        /// 依赖属性:标签
        /// </summary>
        public static readonly DependencyProperty LabelContentProperty =
            DependencyProperty.RegisterAttached("LabelContent", typeof(string), typeof(HsNumericUpDown), new UIPropertyMetadata(""));

        /// <summary>
        /// 依赖属性:标签的容器宽度
        /// 正常为标签文本宽度
        /// </summary>
        public static readonly DependencyProperty LabelContainerWidthProperty =
            DependencyProperty.Register("LabelContainerWidth", typeof(double), typeof(HsNumericUpDown),
                new UIPropertyMetadata(double.NaN, null, CoercionCallbacks.CoerceWidth));

        /// <summary>
        /// 依赖属性:标签内容Margin
        /// </summary>
        public static readonly DependencyProperty LabelContentMarginProperty =
            DependencyProperty.Register("LabelContentMargin", typeof(Thickness), typeof(HsNumericUpDown), new UIPropertyMetadata(new Thickness(0)));

        /// <summary>
        /// 依赖属性:标签内容水平方向对齐方式，默认左对齐
        /// </summary>
        public static readonly DependencyProperty LabelHorizontalAlignmentProperty =
            DependencyProperty.Register("LabelHorizontalAlignment", typeof(HorizontalAlignment), typeof(HsNumericUpDown), new UIPropertyMetadata(HorizontalAlignment.Left));
        /// <summary>
        /// 依赖属性:标签内容垂直方向对齐方式，默认居中对齐
        /// </summary>
        public static readonly DependencyProperty LabelVerticalAlignmentProperty =
            DependencyProperty.Register("LabelVerticalAlignment", typeof(VerticalAlignment), typeof(HsNumericUpDown), new UIPropertyMetadata(VerticalAlignment.Center));
        /// <summary>
        /// 依赖属性:标签内容前景
        /// </summary>
        public static readonly DependencyProperty LabelFontBrushProperty =
            DependencyProperty.Register("LabelFontBrush", typeof(Brush), typeof(HsNumericUpDown), new UIPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:标签内容字号
        /// </summary>
        public static readonly DependencyProperty LabelFontSizeProperty =
            DependencyProperty.Register("LabelFontSize", typeof(double), typeof(HsNumericUpDown),
                new UIPropertyMetadata(SystemFonts.MessageFontSize, null, CoercionCallbacks.CoerceMessageFontSize));
        #endregion
        #region 宿主
        /// <summary>
        /// 依赖属性:控件宿主宽度
        /// </summary>
        public static readonly DependencyProperty HostWidthProperty =
            DependencyProperty.Register("HostWidth", typeof(double), typeof(HsNumericUpDown),
                new UIPropertyMetadata(double.NaN, null, CoercionCallbacks.CoerceWidth));

        /// <summary>
        /// 依赖属性:控件宿主高度
        /// </summary>
        public static readonly DependencyProperty HostHeightProperty =
            DependencyProperty.Register("HostHeight", typeof(double), typeof(HsNumericUpDown),
                new UIPropertyMetadata(double.NaN, null, CoercionCallbacks.CoerceWidth));
        /// <summary>
        /// 依赖属性:延时触发值更改事件的间隔时间 500
        /// </summary>
        public static readonly DependencyProperty DelayProperty =
            DependencyProperty.Register("Delay", typeof(int), typeof(HsNumericUpDown),
                new FrameworkPropertyMetadata(500, HandleDelayChanged), IsDelayValid);
        #endregion

        /// <summary>
        /// 依赖属性:文本的对齐方式
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty =
            TextBox.TextAlignmentProperty.AddOwner(typeof(HsNumericUpDown));

        /// <summary>
        /// 依赖属性:是否加速增减
        /// </summary>
        public static readonly DependencyProperty SpeedupProperty =
            DependencyProperty.Register("Speedup", typeof(bool), typeof(HsNumericUpDown), new FrameworkPropertyMetadata(true, HandleSpeedupChanged));

        /// <summary>
        /// 依赖属性:输入框ReadOnly
        /// </summary>
        public static readonly new DependencyProperty IsReadOnlyProperty =
            TextBoxBase.IsReadOnlyProperty.AddOwner(typeof(HsNumericUpDown),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits, HandleIsReadOnlyChanged));
        /// <summary>
        /// 依赖属性:数值格式化，如"0.00"
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty =
            DependencyProperty.Register("StringFormat", typeof(string), typeof(HsNumericUpDown),
            new FrameworkPropertyMetadata(string.Empty, HandleStringFormatChanged, CoerceEmptyString));
        /// <summary>
        /// 依赖属性:启动/禁止上下左右箭头键
        /// </summary>
        public static readonly DependencyProperty InterceptArrowKeysProperty =
            DependencyProperty.Register("InterceptArrowKeys", typeof(bool), typeof(HsNumericUpDown),
                new FrameworkPropertyMetadata(true));
        /// <summary>
        /// 依赖属性:数值值
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(decimal?), typeof(HsNumericUpDown),
            new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    HandleValueChanged, CoerceValueToRange));
        /// <summary>
        /// 依赖属性:数值最小值
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(decimal), typeof(HsNumericUpDown), new FrameworkPropertyMetadata(decimal.MinValue, HandleMinimumChanged));
        /// <summary>
        /// 依赖属性:数值最大值
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(decimal), typeof(HsNumericUpDown), new FrameworkPropertyMetadata(decimal.MaxValue, HandleMaximumChanged, CoerceToMinimum));
        /// <summary>
        /// 依赖属性:数值的递增值或递减值的大小
        ///  默认值：1
        /// </summary>
        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register("Interval", typeof(decimal), typeof(HsNumericUpDown), new FrameworkPropertyMetadata(decimal.One, OnIntervalPropertyChanged));
        /// <summary>
        /// 依赖属性:启动/禁止鼠标中键滚轮
        /// </summary>
        public static readonly DependencyProperty SupportMouseWheelProperty =
            DependencyProperty.Register("SupportMouseWheel", typeof(bool), typeof(HsNumericUpDown), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// 依赖属性:启动/禁止鼠标悬停在控件上的中键滚轮
        /// </summary>
        public static readonly DependencyProperty TrackMouseWheelWhenMouseOverProperty =
            DependencyProperty.Register("TrackMouseWheelWhenMouseOver", typeof(bool), typeof(HsNumericUpDown), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// 依赖属性:增减按钮/向上增按钮/向下增按钮/全部按钮
        /// </summary>
        public static readonly DependencyProperty HideUpDownButtonsProperty =
               DependencyProperty.Register("HideUpDownButtons",
                                   typeof(HideUpDownButtons), typeof(HsNumericUpDown),
                                   new PropertyMetadata(HideUpDownButtons.None));
        /// <summary>
        /// 依赖属性:增减按钮外边距
        /// </summary>
        public static readonly DependencyProperty UpDownButtonsMarginProperty =
            DependencyProperty.Register("UpDownButtonsMargin", typeof(Thickness), typeof(HsNumericUpDown),
                                   new UIPropertyMetadata(new Thickness(0, 0, 2, 0)));
        /// <summary>
        /// 依赖属性:显示增减按钮边框
        /// </summary>
        public static readonly DependencyProperty ShowUpDownBtnsBorderProperty =
            DependencyProperty.Register("ShowUpDownBtnsBorder", typeof(bool), typeof(HsNumericUpDown),
                                   new UIPropertyMetadata(false));
        /// <summary>
        /// 依赖属性:增减按钮宽度
        /// </summary>
        public static readonly DependencyProperty UpDownButtonsWidthProperty =
            DependencyProperty.Register("UpDownButtonsWidth", typeof(double), typeof(HsNumericUpDown),
                                  new PropertyMetadata(double.NaN, null, CoerceUpDownButtonsWidth));

        /// <summary>
        /// 依赖属性:是否支持手动输入
        /// </summary>
        public static readonly DependencyProperty SupportManualInputProperty =
            DependencyProperty.Register("SupportManualInput", typeof(bool), typeof(HsNumericUpDown),
                                     new PropertyMetadata(true, OnSupportManualInputChanged));

        /// <summary>
        /// 依赖属性:区域文化信息
        /// </summary>
        public static readonly DependencyProperty CultureProperty =
                    DependencyProperty.Register("Culture", typeof(CultureInfo), typeof(HsNumericUpDown), new PropertyMetadata(null, new PropertyChangedCallback((o, e) => { HsNumericUpDown c = (HsNumericUpDown)o; c.OnValueChanged(c.Value, c.Value); })));

        /// <summary>
        /// 依赖属性:仅在获得焦点时全选文本
        /// </summary>
        public static readonly DependencyProperty SelectAllOnlyFocusProperty =
                DependencyProperty.Register("SelectAllOnlyFocus", typeof(bool), typeof(HsNumericUpDown), new PropertyMetadata(false));
        /// <summary>
        /// 依赖属性:获得焦点后全选文本
        /// </summary>
        public static readonly DependencyProperty SelectAllOnFocusProperty =
                DependencyProperty.Register("SelectAllOnFocus", typeof(bool), typeof(HsNumericUpDown), new PropertyMetadata(false));

        /// <summary>
        /// 依赖属性:输入框获得焦点后，保持SelectAll状态
        /// </summary>
        public static readonly DependencyProperty IsKeepSelectAllOnFocusProperty =
                         DependencyProperty.Register("IsKeepSelectAllOnFocus", typeof(bool), typeof(HsNumericUpDown), new PropertyMetadata(false));

        /// <summary>
        /// 依赖属性:无小数部分
        /// </summary>
        public static readonly DependencyProperty DisableDecimalsProperty =
                      DependencyProperty.Register("DisableDecimals", typeof(bool), typeof(HsNumericUpDown),
                                   new FrameworkPropertyMetadata(false, OnDisableDecimalsChanged));
        /// <summary>
        /// 依赖属性:启动/禁用负数
        /// </summary>
        public static readonly DependencyProperty DisableNegativeProperty =
            DependencyProperty.Register("DisableNegative", typeof(bool), typeof(HsNumericUpDown),
                                    new FrameworkPropertyMetadata(false));
        /// <summary>
        /// 依赖属性:显示数值对应的中文大写金额信息
        /// </summary>
        public static readonly DependencyProperty ChineseNumberVisibilityProperty =
             DependencyProperty.Register("ChineseNumberVisibility",
                                 typeof(bool), typeof(HsNumericUpDown),
                                 new PropertyMetadata(false, OnChineseNumberVisibilityChanged));
        /// <summary>
        /// 依赖属性:支持输入框获得焦点后显示变为小写金额
        /// </summary>
        public static readonly DependencyProperty ChineseNumberVisibilityOnGotFocusProperty =
           DependencyProperty.Register("ChineseNumberVisibilityOnGotFocus",
                               typeof(bool), typeof(HsNumericUpDown),
                               new PropertyMetadata(false, OnChineseNumberVisibilityChanged));
        /// <summary>
        /// Boolean flag, false by default. It uses plain FrameworkPropertyMetadata with no options
        /// and no callbacks, so it does not inherit down the element tree and does not bind two-way
        /// by default. Setting it runs nothing in this class; it has an effect only where code or a
        /// template reads it. A binding that must write back to its source has to ask for
        /// Mode=TwoWay explicitly.
        /// </summary>
        public static readonly DependencyProperty HoldUpProperty =
            DependencyProperty.Register("HoldUp",
                                typeof(bool), typeof(HsNumericUpDown),
                                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// 依赖属性:增减按钮背景
        /// </summary>
        public static readonly DependencyProperty UpDownBtnBackgroundBrushProperty =
            DependencyProperty.Register("UpDownBtnBackgroundBrush", typeof(Brush), typeof(HsNumericUpDown),
                                   new UIPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:增按钮前景
        /// </summary>
        public static readonly DependencyProperty UpBtnForegroundBrushProperty =
            DependencyProperty.Register("UpBtnForegroundBrush", typeof(Brush), typeof(HsNumericUpDown),
                                   new UIPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:减按钮前景
        /// </summary>
        public static readonly DependencyProperty DownBtnForegroundBrushProperty =
            DependencyProperty.Register("DownBtnForegroundBrush", typeof(Brush), typeof(HsNumericUpDown),
                                   new UIPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:增按钮背景鼠标悬停
        /// </summary>
        public static readonly DependencyProperty UpBtnBackgroundMouseOverBrushProperty =
            DependencyProperty.Register("UpBtnBackgroundMouseOverBrush", typeof(Brush), typeof(HsNumericUpDown),
                                   new UIPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:减按钮背景鼠标悬停
        /// </summary>
        public static readonly DependencyProperty DownBtnBackgroundMouseOverBrushProperty =
            DependencyProperty.Register("DownBtnBackgroundMouseOverBrush", typeof(Brush), typeof(HsNumericUpDown),
                                   new UIPropertyMetadata(null));

        /// <summary>
        /// 依赖属性:增按钮前景鼠标悬停
        /// </summary>
        public static readonly DependencyProperty UpBtnForegroundMouseOverBrushProperty =
            DependencyProperty.Register("UpBtnForegroundMouseOverBrush", typeof(Brush), typeof(HsNumericUpDown),
                                   new UIPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:减按钮前景鼠标悬停
        /// </summary>
        public static readonly DependencyProperty DownBtnForegroundMouseOverBrushProperty =
            DependencyProperty.Register("DownBtnForegroundMouseOverBrush", typeof(Brush), typeof(HsNumericUpDown),
                                   new UIPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:增按钮背景
        /// </summary>
        public static readonly DependencyProperty UpBtnBackgroundPressedBrushProperty =
            DependencyProperty.Register("UpBtnBackgroundPressedBrush", typeof(Brush), typeof(HsNumericUpDown),
                                   new UIPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:减按钮背景
        /// </summary>
        public static readonly DependencyProperty DownBtnBackgroundPressedBrushProperty =
            DependencyProperty.Register("DownBtnBackgroundPressedBrush", typeof(Brush), typeof(HsNumericUpDown),
                                   new UIPropertyMetadata(null));

        /// <summary>
        /// 依赖属性:增按钮前景
        /// </summary>
        public static readonly DependencyProperty UpBtnForegroundPressedBrushProperty =
            DependencyProperty.Register("UpBtnForegroundPressedBrush", typeof(Brush), typeof(HsNumericUpDown),
                                   new UIPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:减按钮前景
        /// </summary>
        public static readonly DependencyProperty DownBtnForegroundPressedBrushProperty =
            DependencyProperty.Register("DownBtnForegroundPressedBrush", typeof(Brush), typeof(HsNumericUpDown),
                                   new UIPropertyMetadata(null));

        /// <summary>
        /// 依赖属性:数值选择控件圆角
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(System.Windows.CornerRadius), typeof(HsNumericUpDown), new UIPropertyMetadata(new CornerRadius(0), null, CoercionCallbacks.CoerceCornerRadius));
        /// <summary>
        /// 依赖属性:数值输入时是否格式化显示
        /// </summary>
        public static readonly DependencyProperty SupportFormatWithInputtingProperty =
            DependencyProperty.Register("SupportFormatWithInputting",
                                typeof(bool), typeof(HsNumericUpDown),
                                new PropertyMetadata(false));
        /// <summary>
        /// 依赖属性:输入框文本长度
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(int), typeof(HsNumericUpDown),
                                new UIPropertyMetadata(0));
        /// <summary>
        /// 依赖属性:标签溢出行为
        /// </summary>
        public static readonly DependencyProperty LabelTextTrimmingProperty =
            HsTextBox.LabelTextTrimmingProperty.AddOwner(typeof(HsNumericUpDown),
            new FrameworkPropertyMetadata(
                TextTrimming.CharacterEllipsis, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// 依赖属性:减按钮内容
        /// </summary>
        public static readonly DependencyProperty DownBtnContentTemplateProperty =
            DependencyProperty.Register("DownBtnContentTemplate", typeof(DataTemplate), typeof(HsNumericUpDown),
                                   new FrameworkPropertyMetadata(null));

        /// <summary>
        /// 依赖属性:增按钮内容
        /// </summary>
        public static readonly DependencyProperty UpBtnContentTemplateProperty =
            DependencyProperty.Register("UpBtnContentTemplate", typeof(DataTemplate), typeof(HsNumericUpDown),
                                   new FrameworkPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:标签备注
        /// </summary>
        public static readonly DependencyProperty LabelRemarkProperty =
            DependencyProperty.Register("LabelRemark", typeof(string), typeof(HsNumericUpDown), new UIPropertyMetadata(""));

        /// <summary>
        /// 依赖属性:标签备注字体前景
        /// </summary>
        public static readonly DependencyProperty LabelRemarkBrushProperty =
            DependencyProperty.Register("LabelRemarkBrush", typeof(Brush), typeof(HsNumericUpDown), new UIPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:标签备注水平对齐方式，默认右对齐
        /// </summary>
        public static readonly DependencyProperty LabelRemarkHorizontalAlignmentProperty =
            DependencyProperty.Register("LabelRemarkHorizontalAlignment", typeof(HorizontalAlignment), typeof(HsNumericUpDown),
            new UIPropertyMetadata(HorizontalAlignment.Right));
        /// <summary>
        /// 依赖属性:标签备注字体垂直方向对齐方式，默认居中对齐
        /// </summary>
        public static readonly DependencyProperty LabelRemarkVerticalAlignmentProperty =
            DependencyProperty.Register("LabelRemarkVerticalAlignment", typeof(VerticalAlignment), typeof(HsNumericUpDown), new UIPropertyMetadata(VerticalAlignment.Center));
        /// <summary>
        /// 依赖属性:标签备注内容Margin
        /// </summary>
        public static readonly DependencyProperty LabelRemarkContentMarginProperty =
            DependencyProperty.Register("LabelRemarkContentMargin", typeof(Thickness), typeof(HsNumericUpDown), new UIPropertyMetadata(new Thickness(0)));
        /// <summary>
        /// 依赖属性:标签备注字体字号
        /// </summary>
        public static readonly DependencyProperty LabelRemarkFontSizeProperty =
            DependencyProperty.Register("LabelRemarkFontSize", typeof(double), typeof(HsNumericUpDown), new UIPropertyMetadata(SystemFonts.MessageFontSize, null, CoercionCallbacks.CoerceMessageFontSize));
        /// <summary>
        /// 依赖属性:标签备注字体
        /// </summary>
        public static readonly DependencyProperty LabelRemarkFontFamilyProperty =
            DependencyProperty.Register("LabelRemarkFontFamily", typeof(FontFamily), typeof(HsNumericUpDown), new UIPropertyMetadata(SystemFonts.MessageFontFamily));
        /// <summary>
        /// 依赖属性:标签备注内容溢出行为
        /// </summary>
        public static readonly DependencyProperty LabelRemarkTextTrimmingProperty =
            HsTextBox.LabelRemarkTextTrimmingProperty.AddOwner(typeof(HsNumericUpDown), new FrameworkPropertyMetadata(TextTrimming.CharacterEllipsis, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// 依赖属性:标签备注内容宽度
        /// </summary>
        public static readonly DependencyProperty LabelRemarkContainerWidthProperty =
            DependencyProperty.Register("LabelRemarkContainerWidth", typeof(double), typeof(HsNumericUpDown), new UIPropertyMetadata(double.NaN, null, CoercionCallbacks.CoerceWidth));

        /// <summary>
        /// 依赖属性:默认小数位数
        /// </summary>
        public static readonly DependencyProperty DecimalCountProperty =
            DependencyProperty.Register("DecimalCount", typeof(int), typeof(HsNumericUpDown), new FrameworkPropertyMetadata(0));

        /// <summary>
        /// 依赖属性:输入内容是否验证范围
        /// </summary>
        public static readonly DependencyProperty IsValidifyWhenInputProperty =
            DependencyProperty.Register("IsValidifyWhenInput", typeof(bool), typeof(HsNumericUpDown), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// 依赖属性:启动/禁用自动格式化值，根据小数位数获取
        /// </summary>
        public static readonly DependencyProperty IsSupportRoundingProperty =
            DependencyProperty.Register("IsSupportRounding", typeof(bool), typeof(HsNumericUpDown), new FrameworkPropertyMetadata(true));
        /// <summary>
        /// 依赖属性:控件前单位属性
        /// </summary>
        public static readonly DependencyProperty LabelUnitProperty =
            DependencyProperty.Register("LabelUnit", typeof(string), typeof(HsNumericUpDown), new UIPropertyMetadata(""));
        /// <summary>
        /// 依赖属性:控件前单位属性前景色
        /// </summary>
        public static readonly DependencyProperty LabelUnitBrushProperty =
            DependencyProperty.Register("LabelUnitBrush", typeof(Brush), typeof(HsNumericUpDown), new UIPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:控件前单位属性水平对齐方式，默认左对齐
        /// </summary>
        public static readonly DependencyProperty LabelUnitHorizontalAlignmentProperty =
            DependencyProperty.Register("LabelUnitHorizontalAlignment", typeof(HorizontalAlignment), typeof(HsNumericUpDown), new UIPropertyMetadata(HorizontalAlignment.Left));
        /// <summary>
        /// 依赖属性:控件前单位垂直方向对齐方式，默认居中对齐
        /// </summary>
        public static readonly DependencyProperty LabelUnitVerticalAlignmentProperty =
            DependencyProperty.Register("LabelUnitVerticalAlignment", typeof(VerticalAlignment), typeof(HsNumericUpDown), new UIPropertyMetadata(VerticalAlignment.Center));
        /// <summary>
        /// 依赖属性:控件前单位Margin
        /// </summary>
        public static readonly DependencyProperty LabelUnitMarginProperty =
            DependencyProperty.Register("LabelUnitMargin", typeof(Thickness), typeof(HsNumericUpDown), new UIPropertyMetadata(new Thickness(0)));
        /// <summary>
        /// 依赖属性:控件前单位字号
        /// </summary>
        public static readonly DependencyProperty LabelUnitFontSizeProperty =
            DependencyProperty.Register("LabelUnitFontSize", typeof(double), typeof(HsNumericUpDown), new UIPropertyMetadata(SystemFonts.MessageFontSize, null, CoercionCallbacks.CoerceMessageFontSize));
        /// <summary>
        /// 依赖属性:控件前单位溢出行为
        /// </summary>
        public static readonly DependencyProperty LabelUnitTextTrimmingProperty =
            DependencyProperty.Register("LabelUnitTextTrimming", typeof(TextTrimming), typeof(HsNumericUpDown), new PropertyMetadata(TextTrimming.CharacterEllipsis));
        /// <summary>
        /// 依赖属性:控件前单位容器宽度
        /// </summary>
        public static readonly DependencyProperty LabelUnitContainerWidthProperty =
            DependencyProperty.Register("LabelUnitContainerWidth", typeof(double), typeof(HsNumericUpDown), new UIPropertyMetadata(double.NaN, null, CoercionCallbacks.CoerceWidth));
        /// <summary>
        /// 依赖属性:外箱背景色
        /// </summary>
        public static readonly DependencyProperty UnitBackgroundProperty =
            DependencyProperty.Register("UnitBackground", typeof(Brush), typeof(HsNumericUpDown), new UIPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:外箱边框
        /// </summary>
        public static readonly DependencyProperty UnitBorderBrushProperty =
            DependencyProperty.Register("UnitBorderBrush", typeof(Brush), typeof(HsNumericUpDown), new UIPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:外箱边框粗细厚度
        /// </summary>
        public static readonly DependencyProperty UnitBorderThicknessProperty =
            DependencyProperty.Register("UnitBorderThickness", typeof(Thickness), typeof(HsNumericUpDown), new UIPropertyMetadata(new Thickness(0)));
        /// <summary>
        /// 依赖属性:水印内容Margin
        /// </summary>
        public static readonly DependencyProperty WatermarkMarginProperty = HsTextBox.WatermarkMarginProperty.AddOwner(typeof(HsNumericUpDown),
            new FrameworkPropertyMetadata(
                new Thickness(0), FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// 依赖属性:值是否发送变更
        /// </summary>
        public static readonly DependencyProperty HasValueChangedProperty =
            DependencyProperty.Register("HasValueChanged", typeof(bool), typeof(HsNumericUpDown), new PropertyMetadata(false));
        /// <summary>
        /// 依赖属性:原始值
        /// </summary>
        public static readonly DependencyProperty OriginalValueProperty = HsTextBox.OriginalValueProperty.AddOwner(typeof(HsNumericUpDown),
            new FrameworkPropertyMetadata(default(decimal?), FrameworkPropertyMetadataOptions.Inherits,
                new PropertyChangedCallback(OnCompareValueChanged)));

        /// <summary>
        /// 依赖属性:单位文本配置数据源
        /// </summary>
        public static readonly DependencyProperty UnitItemsSourceProperty =
            DependencyProperty.Register("UnitItemsSource", typeof(IEnumerable), typeof(HsNumericUpDown), new UIPropertyMetadata(null));
        /// <summary>
        /// 依赖属性:单位文本的显示Visiable
        /// </summary>
        public static readonly DependencyProperty UnitLabelVisibilityProperty =
            DependencyProperty.Register("UnitLabelVisibility", typeof(Visibility), typeof(HsNumericUpDown), new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// 依赖属性:单位下拉框的显示Visiable
        /// </summary>
        public static readonly DependencyProperty UnitComBoBoxlVisibilityProperty =
            DependencyProperty.Register("UnitComBoBoxlVisibility", typeof(Visibility), typeof(HsNumericUpDown), new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// 依赖属性:ComBox宽度
        /// </summary>
        public static readonly DependencyProperty UnitComBoBoxWidthProperty =
               DependencyProperty.Register("UnitComBoBoxWidth", typeof(double), typeof(HsNumericUpDown), new UIPropertyMetadata(double.NaN, null, CoercionCallbacks.CoerceWidth));

        /// <summary>
        /// 依赖属性:控件是否触发过获得焦点状态
        /// </summary>
        public static readonly DependencyProperty IsGotFocusedProperty =
            DependencyProperty.Register("IsGotFocused", typeof(bool), typeof(HsNumericUpDown), new PropertyMetadata(false));


        /// <summary>
        /// 依赖属性:是否支持复制粘贴
        /// </summary>
        public static readonly DependencyProperty IsCanCopyPasteProperty =
                     DependencyProperty.Register("IsCanCopyPaste", typeof(bool), typeof(HsNumericUpDown), new PropertyMetadata(true));
        /// <summary>
        /// 依赖属性:单位显示模式
        /// </summary>
        public static readonly DependencyProperty UnitModeProperty =
            DependencyProperty.Register("UnitMode", typeof(UnitMode), typeof(HsNumericUpDown), new PropertyMetadata(UnitMode.OutSide));
        #region ---容器最大宽度
        /// <summary>
        /// 依赖属性:标签容器最大宽度
        /// </summary>
        public static readonly DependencyProperty LabelContainerMaxWidthProperty =
            DependencyProperty.Register("LabelContainerMaxWidth", typeof(double), typeof(HsNumericUpDown),
                new UIPropertyMetadata(double.NaN, null, CoercionCallbacks.CoerceWidth));

        /// <summary>
        /// 依赖属性:图标按钮的外边框
        /// </summary>
        public static readonly DependencyProperty IconBtnMarginMarginProperty =
            DependencyProperty.Register("IconBtnMarginMargin", typeof(Thickness), typeof(HsNumericUpDown), new UIPropertyMetadata(new Thickness(2)));
        /// <summary>
        /// 依赖属性:自动重键按钮的外边框
        /// </summary>
        public static readonly DependencyProperty RepeatButtonMarginProperty =
            DependencyProperty.Register("RepeatButtonMargin", typeof(Thickness), typeof(HsNumericUpDown), new UIPropertyMetadata(new Thickness(1)));

        #endregion
        #endregion ---默认属性
        #endregion 固定属性




        #region  ---自定义事件

        /// <summary>
        /// 锁定图标改变事件
        /// </summary>
        public static readonly RoutedEvent LockChangedEvent = HsTextBox.LockChangedEvent.AddOwner(typeof(HsNumericUpDown));
        /// <summary>
        /// 验证错误事件
        /// </summary>
        public static readonly RoutedEvent ValidationResultChangedEvent = HsTextBox.ValidationResultChangedEvent.AddOwner(typeof(HsNumericUpDown));

        /// <summary>
        /// 数值增加时触发事件
        /// </summary>
        public static readonly RoutedEvent ValueIncrementedEvent =
            EventManager.RegisterRoutedEvent("ValueIncremented",
                                             RoutingStrategy.Bubble,
                                             typeof(NumericUpDownChangedRoutedEventHandler),
                                             typeof(HsNumericUpDown));

        /// <summary>
        /// 数值减少时触发事件
        /// </summary>
        public static readonly RoutedEvent ValueDecrementedEvent =
            EventManager.RegisterRoutedEvent("ValueDecremented",
                                             RoutingStrategy.Bubble,
                                             typeof(NumericUpDownChangedRoutedEventHandler),
                                             typeof(HsNumericUpDown));
        /// <summary>
        /// 延时触发值更改事件
        /// </summary>
        public static readonly RoutedEvent DelayChangedEvent =
            EventManager.RegisterRoutedEvent("DelayChanged",
                                             RoutingStrategy.Bubble,
                                             typeof(RoutedEventHandler),
                                             typeof(HsNumericUpDown));
        /// <summary>
        /// 到达数值取值范围的最大值时触发事件
        /// </summary>
        public static readonly RoutedEvent MaximumReachedEvent =
            EventManager.RegisterRoutedEvent("MaximumReached",
                                             RoutingStrategy.Bubble,
                                             typeof(RoutedEventHandler),
                                             typeof(HsNumericUpDown));
        /// <summary>
        /// 到达数值取值范围的最小值时触发事件
        /// </summary>
        public static readonly RoutedEvent MinimumReachedEvent =
            EventManager.RegisterRoutedEvent("MinimumReached",
                                             RoutingStrategy.Bubble,
                                             typeof(RoutedEventHandler),
                                             typeof(HsNumericUpDown));

        /// <summary>
        /// 数值改变时触发事件
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged",
                                             RoutingStrategy.Bubble,
                                             typeof(RoutedPropertyChangedEventHandler<decimal?>),
                                             typeof(HsNumericUpDown));
        #endregion  ---自定义事件
        #region ---属性增加和减小的方式设置
        /// <summary>
        /// This selects the stepping style, with IncreaseDecreaseType.UpDown as the default. The
        /// metadata has no change callback, so a new mode applies only where code reads the
        /// property.
        /// </summary>
        public static readonly DependencyProperty IncreaseDecreaseModeProperty =
           DependencyProperty.Register("IncreaseDecreaseMode",
                                               typeof(IncreaseDecreaseType), typeof(HsNumericUpDown),
                                               new PropertyMetadata(IncreaseDecreaseType.UpDown));
        #endregion
        #region 构造
        /// <summary>
        /// Static constructor. The CLR runs it once, before the first instance is created or any
        /// static member of the type is used, and only after every static field initializer in the
        /// class has run. That order is why the properties it overrides already exist. NoInlining
        /// stops the JIT from inlining this method. The constructor only changes metadata for this
        /// type and registers class handlers. Subclasses inherit these overrides unless they
        /// override them again, and TextBox, Control and the other owners of the same properties
        /// are left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static HsNumericUpDown()
        {
            // Makes WPF look up the default style keyed by this type instead of the key inherited
            // from Control. The theme resources must therefore supply a style, and the template
            // inside it, for HsNumericUpDown. Without this line the control would fall back to the
            // base style key and would not get its own template. A subclass that needs its own
            // default style must override this metadata again with its own type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsNumericUpDown), new FrameworkPropertyMetadata(typeof(HsNumericUpDown)));
            // Sets the default vertical content alignment to Center, for this type and its
            // subclasses only. It is a default, so a local value, a style setter or a template
            // binding on an instance still takes precedence over it.
            VerticalContentAlignmentProperty.OverrideMetadata(typeof(HsNumericUpDown), new FrameworkPropertyMetadata(VerticalAlignment.Center));
            // Sets the default horizontal content alignment to Right, again only as a default that
            // any local value or style setter overrides. The TextAlignment property borrowed from
            // TextBox is a separate dependency property, and this override does not set it.
            HorizontalContentAlignmentProperty.OverrideMetadata(typeof(HsNumericUpDown), new FrameworkPropertyMetadata(HorizontalAlignment.Right));
            // Class handler for the GotFocus routed event. GotFocus bubbles, so focus landing on
            // any element inside this control's visual tree also reaches HandleEditorFocus, with
            // this control as the sender. Class handlers run before instance handlers attached in
            // code or XAML. Because it is registered without handledEventsToo, it is not invoked
            // when an inner element has already marked the event handled.
            EventManager.RegisterClassHandler(typeof(HsNumericUpDown), GotFocusEvent, new RoutedEventHandler(HandleEditorFocus));
            // Same pattern for the bubbling LostFocus event. HandleLostFocus is reached when focus
            // leaves the control itself or any element inside it. A focus move from one inner
            // element to another element still inside this control also bubbles LostFocus up here,
            // so the handler can run even though focus stayed within the control.
            EventManager.RegisterClassHandler(typeof(HsNumericUpDown), LostFocusEvent, new RoutedEventHandler(HandleLostFocus));
        }
        #endregion




        /// <summary>
        /// Boolean option, false by default. It uses plain PropertyMetadata with no change or
        /// coerce callback, so it does not inherit and binds one-way unless a binding asks for
        /// TwoWay. Changing it at runtime does not re-run the Value coercion or any handler in this
        /// class. Its effect appears only when some code next reads it.
        /// </summary>
        public static readonly DependencyProperty IsAllowedNullableValueProperty =
            DependencyProperty.Register(
                "IsAllowedNullableValue",
                typeof (bool),
                typeof (HsNumericUpDown),
                new PropertyMetadata(false));

        /// <summary>
        /// Boolean option, false by default. Like IsAllowedNullableValue it has plain
        /// PropertyMetadata and no callbacks, so setting it neither re-coerces Value nor raises any
        /// event here. It takes effect only where code reads it.
        /// </summary>
        public static readonly DependencyProperty DoesChangeToMaxMinProperty =
            DependencyProperty.Register(
                "DoesChangeToMaxMin",
                typeof (bool),
                typeof (HsNumericUpDown),
                new PropertyMetadata(false));

        /// <summary>
        /// Static, mutable and not readonly, initialized to one. Every HsNumericUpDown in the
        /// application domain shares this single value, so an assignment made through one instance
        /// is seen by all the others. It is separate from the per-control Interval dependency
        /// property, whose default is also decimal.One. Changing one therefore leaves the other
        /// untouched, and binding or styling cannot reach this field.
        /// </summary>
        private static decimal DefaultStep = decimal.One;

        /// <summary>
        /// Static int starting at zero. There is one value for the whole application domain rather
        /// than one per control, so whatever one instance writes here every other instance reads.
        /// As a plain int in the default unchecked context, incrementing past int.MaxValue wraps to
        /// int.MinValue instead of throwing.
        /// </summary>
        private static int GlobalSpinCounter = 0;

        /// <summary>
        /// Static flag, false at startup and shared by every instance. Setting it from one control
        /// changes what all of them read until it is set back. It is a plain field rather than a
        /// dependency property, so it cannot be bound, styled or inherited, and a change raises no
        /// notification.
        /// </summary>
        private static bool IsGlobalSuppressed = false;

        /// <summary>
        /// Typed as SolidColorBrush, not Brush, so a setter or binding must supply a solid brush; a
        /// gradient or image brush fails the property's type check. The default is one
        /// SolidColorBrush created once at registration. Every control that leaves this property
        /// unset shares that same default instance, so styling a single control means assigning it
        /// a new brush rather than changing the shared default.
        /// </summary>
        public static readonly DependencyProperty BorderFocusBrushProperty = DependencyProperty.Register(
            "BorderFocusBrush", typeof (SolidColorBrush), typeof (HsNumericUpDown),
            new UIPropertyMetadata(new SolidColorBrush()));

        /// <summary>
        /// Boolean option defaulting to default(bool), which is false. It uses UIPropertyMetadata
        /// with no callbacks, so a change fires nothing in this class and takes effect only where
        /// code or a template reads the property.
        /// </summary>
        public static readonly DependencyProperty RestrictStartWithZeroProperty = DependencyProperty.Register(
            "RestrictStartWithZero", typeof (bool), typeof (HsNumericUpDown), new UIPropertyMetadata(default(bool)));

        /// <summary>
        /// Holds a Color rather than a brush, defaulting to default(Color), the zero-initialized
        /// struct. Color is a value type, so each read returns a copy, and changing a component of
        /// the returned value does not update the control. The property has to be set with a whole
        /// new Color.
        /// </summary>
        public static readonly DependencyProperty BorderDropShadowColorProperty = DependencyProperty.Register(
            "BorderDropShadowColor", typeof (Color), typeof (HsNumericUpDown), new UIPropertyMetadata(default(Color)));

        /// <summary>
        /// Typed as SolidColorBrush like BorderFocusBrush, with the same shared default: one brush
        /// instance, created at registration, serves every control that leaves this property unset.
        /// Any brush deriving from SolidColorBrush is accepted, and other Brush types fail the type
        /// check when assigned.
        /// </summary>
        public static readonly DependencyProperty BorderMouseOverBrushProperty = DependencyProperty.Register(
            "BorderMouseOverBrush", typeof (SolidColorBrush), typeof (HsNumericUpDown),
            new UIPropertyMetadata(new SolidColorBrush()));

        /// <summary>
        /// Despite its name, this is a bool, not a Visibility, and it is true by default. A binding
        /// from a Visibility source needs a converter, and assigning a Visibility value directly
        /// fails the property's type check. No callback is attached, so a change acts only through
        /// whatever reads the property.
        /// </summary>
        public static readonly DependencyProperty BorderShadowVisibilityProperty =
            DependencyProperty.Register(
                "BorderShadowVisibility",
                typeof (bool),
                typeof (HsNumericUpDown),
                new PropertyMetadata(true));

        /// <summary>
        /// Boolean switch, on by default, with plain PropertyMetadata and no callbacks. Toggling it
        /// at runtime invokes nothing in this class. Anything bound to it, such as a template
        /// trigger, sees the new value through the normal dependency property change notification.
        /// </summary>
        public static readonly DependencyProperty ShowValidationBorderProperty =
            DependencyProperty.Register(
                "ShowValidationBorder",
                typeof (bool),
                typeof (HsNumericUpDown),
                new PropertyMetadata(true));
    }
    #endregion =====HsNumericUpDown=====
}
