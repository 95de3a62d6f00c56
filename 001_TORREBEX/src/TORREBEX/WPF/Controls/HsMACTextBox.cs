/*
 * Ties the control to its default style through the static constructor. It exposes the border
 * appearance and validation state as thin wrappers over the registered properties.
 * HasValidationError is publicly writable, while ValidationError can be set only by this class or
 * a derived one through its read-only key.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace TORREBEX.WPF.Controls
{
    public partial class HsMACTextBox : Control, ILabelControl
    {
        #region 继承链----BaseClass:Control
        [MethodImpl(MethodImplOptions.NoInlining)]
        static HsMACTextBox()
        {
            // Points the theme style lookup at this type, so the style keyed to HsMACTextBox,
            // which supplies the PART_ group boxes, is used by default.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HsMACTextBox), new FrameworkPropertyMetadata(typeof(HsMACTextBox)));
        }
        #endregion


        #region Border 区域

        /// <summary>
        /// 获取或设置获得焦点时控件的边框背景的画刷。
        /// </summary>
        [Browsable(true), Description("获取或设置获得焦点时控件的边框背景的画刷。")]
        public SolidColorBrush BorderFocusBrush
        {
            // Each border brush defaults to one SolidColorBrush shared by all instances. Setting a
            // brush here replaces it for this instance only.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (SolidColorBrush)GetValue(BorderFocusBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(BorderFocusBrushProperty, value); }
        }

        /// <summary>
        /// 获取或设置边框光晕的画刷。
        /// </summary>
        [Browsable(true), Description("获取或设置边框光晕的画刷。")]
        public Color BorderDropShadowColor
        {
            // Typed as Color, so XAML or code sets it with a colour value rather than a brush.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Color)GetValue(BorderDropShadowColorProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(BorderDropShadowColorProperty, value); }
        }

        /// <summary>
        /// 获取或设置鼠标悬停时控件的边框背景的画刷。
        /// </summary>
        [Browsable(true), Description("获取或设置鼠标悬停时控件的边框背景的画刷。")]
        public SolidColorBrush BorderMouseOverBrush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (SolidColorBrush)GetValue(BorderMouseOverBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(BorderMouseOverBrushProperty, value); }
        }

        /// <summary>
        /// 获取或设置是否启用获取焦点时的光晕效果。
        /// </summary>
        [Browsable(true), Description("获取或设置是否启用获取焦点时的光晕效果。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool BorderShadowVisibility
        {
            // Despite the name, this is a bool, not a Visibility value, and it defaults to true.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(BorderShadowVisibilityProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(BorderShadowVisibilityProperty, value); }
        }

        /// <summary>
        /// 是否显示验证边框
        /// </summary>
        [Description("是否显示验证边框")]
        public bool ShowValidationBorder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(ShowValidationBorderProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ShowValidationBorderProperty, value); }
        }

        /// <summary>
        /// 获取一个值指示是否验证失败
        /// </summary>
        [Description(" 获取一个值指示是否验证失败")]
        public bool HasValidationError
        {
            // Written by StartTextValidation and cleared by the Text callback. The setter is
            // public, so outside code can write it too, but the next validation overwrites that
            // value.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(HasValidationErrorProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(HasValidationErrorProperty, value); }
        }

        /// <summary>
        /// 获取验证错误提示信息
        /// </summary>
        [Description("获取验证错误提示信息")]
        public string ValidationError
        {
            // Reads through the key's DependencyProperty, because GetValue takes the property, not
            // the key. It is set to an empty string once the checks pass.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetValue(ValidationErrorProperty.DependencyProperty); }
            // Only the key accepts writes to a read-only property, which keeps outside code from
            // setting the message.
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set { SetValue(ValidationErrorProperty, value); }
        }
        #endregion.
    }
}
