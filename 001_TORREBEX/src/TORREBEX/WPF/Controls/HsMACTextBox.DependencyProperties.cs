/*
 * Registers the dependency properties behind the MAC address control: border brushes and a shadow
 * colour, label layout values, validation flags and error text, and the address itself. Text,
 * IsStartTextValidation and IsTextToUpper bind two-way by default. Text and IsStartTextValidation
 * share the OnPropertyChanged callback, which keeps Text and the six group boxes in step and
 * starts validation. Most values are plain styling inputs. Sizes, font size and corner radius pass
 * through CoercionCallbacks on every set.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Coercion;

namespace TORREBEX.WPF.Controls
{
    public partial class HsMACTextBox : Control
    {
        #region Dependency Properties

        /// <summary>
        /// 获得焦点边框画刷依赖属性
        /// </summary>
        public static readonly DependencyProperty BorderFocusBrushProperty = DependencyProperty.Register("BorderFocusBrush", typeof(SolidColorBrush), typeof(HsMACTextBox),
            new UIPropertyMetadata((new SolidColorBrush())));


        /// <summary>
        /// A Color value rather than a Brush like its neighbours, so it is set with a colour, not a
        /// brush object.
        /// </summary>
        public static readonly DependencyProperty BorderDropShadowColorProperty = DependencyProperty.Register("BorderDropShadowColor", typeof(Color), typeof(HsMACTextBox),
            new UIPropertyMetadata(new Color()));


        /// <summary>
        /// As with BorderFocusBrush, the default SolidColorBrush is built once at registration and
        /// shared by every instance that leaves the property unset.
        /// </summary>
        public static readonly DependencyProperty BorderMouseOverBrushProperty = DependencyProperty.Register("BorderMouseOverBrush", typeof(SolidColorBrush), typeof(HsMACTextBox),
            new UIPropertyMetadata(new SolidColorBrush()));


        /// <summary>
        /// A plain bool that defaults to true, exposed through the BorderShadowVisibility wrapper.
        /// </summary>
        public static readonly DependencyProperty BorderShadowVisibilityProperty = DependencyProperty.Register("BorderShadowVisibility", typeof(Boolean), typeof(HsMACTextBox),
            new PropertyMetadata(true));

        public static readonly DependencyProperty ShowValidationBorderProperty = DependencyProperty.Register("ShowValidationBorder", typeof(bool), typeof(HsMACTextBox),
        new PropertyMetadata(true));

        /// <summary>
        /// Public and writable. StartTextValidation sets it, and OnPropertyChanged clears it
        /// whenever Text becomes non-empty.
        /// </summary>
        public static readonly DependencyProperty HasValidationErrorProperty = DependencyProperty.Register("HasValidationError", typeof(bool), typeof(HsMACTextBox), new PropertyMetadata(false));

        /// <summary>
        /// Read-only registration: only this key can write the value, which the protected
        /// ValidationError setter uses, while readers go through the key's DependencyProperty.
        /// </summary>
        public static readonly DependencyPropertyKey ValidationErrorProperty = DependencyProperty.RegisterReadOnly("ValidationError", typeof(string), typeof(HsMACTextBox), new PropertyMetadata(null));

        /// <summary>
        /// 标签内容属性
        /// </summary>
        public static readonly DependencyProperty LabelContentProperty = DependencyProperty.Register("LabelContent", typeof(string), typeof(HsMACTextBox),
            new UIPropertyMetadata(""));


        /// <summary>
        /// NaN is the WPF convention for an unset length. Every set passes through
        /// CoercionCallbacks.CoerceDoubleValue, as it does for HostHeight and LabelContainerWidth.
        /// </summary>
        public static readonly DependencyProperty HostWidthProperty = DependencyProperty.Register("HostWidth", typeof(double), typeof(HsMACTextBox),
            new UIPropertyMetadata(double.NaN, null, new CoerceValueCallback(CoercionCallbacks.CoerceDoubleValue)));


        public static readonly DependencyProperty HostHeightProperty = DependencyProperty.Register("HostHeight", typeof(double), typeof(HsMACTextBox),
            new UIPropertyMetadata(double.NaN, null, new CoerceValueCallback(CoercionCallbacks.CoerceDoubleValue)));


        public static readonly DependencyProperty LabelContainerWidthProperty = DependencyProperty.Register("LabelContainerWidth", typeof(double), typeof(HsMACTextBox),
            new UIPropertyMetadata(double.NaN, null, new CoerceValueCallback(CoercionCallbacks.CoerceDoubleValue)));


        public static readonly DependencyProperty LabelFontBrushProperty = DependencyProperty.Register("LabelFontBrush", typeof(Brush), typeof(HsMACTextBox),
            new UIPropertyMetadata(null));


        public static readonly DependencyProperty LabelHorizontalAlignmentProperty = DependencyProperty.Register("LabelHorizontalAlignment", typeof(HorizontalAlignment), typeof(HsMACTextBox),
            new UIPropertyMetadata(HorizontalAlignment.Left));


        public static readonly DependencyProperty LabelVerticalAlignmentProperty = DependencyProperty.Register("LabelVerticalAlignment", typeof(VerticalAlignment), typeof(HsMACTextBox),
            new UIPropertyMetadata(VerticalAlignment.Center));


        /// <summary>
        /// Starts at the system message font size, and every assignment goes through
        /// CoercionCallbacks.CoerceMessageFontSize before it is stored.
        /// </summary>
        public static readonly DependencyProperty LabelFontSizeProperty = DependencyProperty.Register("LabelFontSize", typeof(double), typeof(HsMACTextBox),
            new UIPropertyMetadata(SystemFonts.MessageFontSize, null, new CoerceValueCallback(CoercionCallbacks.CoerceMessageFontSize)));


        public static readonly DependencyProperty LabelContentMarginProperty = DependencyProperty.Register("LabelContentMargin", typeof(Thickness), typeof(HsMACTextBox),
            new UIPropertyMetadata(new Thickness(0)));


        /// <summary>
        /// Registered under the name IsFocused on this type and surfaced as IsControlFocused. The
        /// group boxes' GotFocus and LostFocus handlers set it, so it tracks focus across the six
        /// groups rather than the control's own focus.
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty = DependencyProperty.Register("IsFocused", typeof(bool), typeof(HsMACTextBox),
            new UIPropertyMetadata(false));


        /// <summary>
        /// 文本属性
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(HsMACTextBox),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPropertyChanged));


        /// <summary>
        /// StartTextValidation sets this to true when a check fails and never sets it back to
        /// false.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(HsMACTextBox),
        new PropertyMetadata(false));

        /// <summary>
        /// Backing field for the Validation property, hidden from debugger variable windows. It is
        /// a plain field, so a custom validator can't be supplied by binding.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IMACTextBoxValidation validation;

        /// <summary>
        /// Acts as a trigger. OnPropertyChanged validates when this turns true and then queues a
        /// reset to false, which the default two-way binding carries back to its source.
        /// </summary>
        public static readonly DependencyProperty IsStartTextValidationProperty = DependencyProperty.Register("IsStartTextValidation", typeof(bool), typeof(HsMACTextBox), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPropertyChanged));

        /// <summary>
        /// 左侧文本超长后面部分使用略缩号覆盖
        /// </summary>
        public static readonly DependencyProperty LabelTextTrimmingProperty = HsTextBox.LabelTextTrimmingProperty.AddOwner(typeof(HsMACTextBox), new FrameworkPropertyMetadata(TextTrimming.CharacterEllipsis, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Every value goes through CoercionCallbacks.CoerceCornerRadius. The default is square
        /// corners.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(HsMACTextBox), new UIPropertyMetadata(new CornerRadius(0), null, new CoerceValueCallback(CoercionCallbacks.CoerceCornerRadius)));

        /// <summary>
        /// When true, txt_TextChanged upper-cases each group as it is typed. When false, lower-case
        /// a to f stay as entered.
        /// </summary>
        public static readonly DependencyProperty IsTextToUpperProperty = DependencyProperty.Register("IsTextToUpper", typeof(bool), typeof(HsMACTextBox), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        #endregion
    }
}
