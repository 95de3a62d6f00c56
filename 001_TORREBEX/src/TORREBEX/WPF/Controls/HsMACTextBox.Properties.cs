/*
 * Exposes the control's public state. MacAddress reads and writes the six group boxes directly,
 * and Text is the bindable copy that txt_TextChanged and the Text callback keep equal to it. The
 * remaining members forward to registered properties, except Validation, which wraps a plain
 * field. IsControlFocused can be set only from inside the class.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;

namespace TORREBEX.WPF.Controls
{
    public partial class HsMACTextBox : Control, ILabelControl
    {
        #region Public Properties
        /// <summary>
        /// 获取控件是否具有逻辑焦点。
        /// </summary>
        [Browsable(true), Description("获取控件是否具有逻辑焦点。")]
        public bool IsControlFocused
        {
            // Reads IsFocusedProperty declared on this class, not UIElement.IsFocused. The private
            // setter is used by the group boxes' focus handlers.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(IsFocusedProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { SetValue(IsFocusedProperty, value); }
        }

        public string MacAddress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Before the template is applied there are no boxes, so the address reads as
                // empty.
                if (txtFirstMAC == null || txtSecondMAC == null || txtThirdMAC == null || txtForthMAC == null || txtFifthMAC == null || txtSixthMAC == null) return string.Empty;

                // Each group is placed where it stands, empty or not, so positions are kept. For
                // example, 'AA', 'BB' and four empty groups give 'AA:BB::::'.
                string res = string.Format("{0}:{1}:{2}:{3}:{4}:{5}",
                    txtFirstMAC.Text.Length != 0 ? txtFirstMAC.Text : "", txtSecondMAC.Text.Length != 0 ? txtSecondMAC.Text : "", txtThirdMAC.Text.Length != 0 ? txtThirdMAC.Text : "",
                    txtForthMAC.Text.Length != 0 ? txtForthMAC.Text : "", txtFifthMAC.Text.Length != 0 ? txtFifthMAC.Text : "", txtSixthMAC.Text.Length != 0 ? txtSixthMAC.Text : "");

                // All six groups empty collapses to an empty string, which StartTextValidation
                // treats as missing input.
                if (res == ":::::") return "";
                return res;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // ValidMAC accepts partial addresses, so a Text such as 'AA:::::' round-trips into
                // the boxes. A rejected value sends _initText to SetMAC instead.
                if (ValidMAC(value))
                {
                    SetMAC(value);
                }
                else
                {
                    SetMAC(_initText);
                }
            }
        }
        #endregion



        #region Common Properties.

        /// <summary>
        /// Two-way by default. Assigning it runs OnPropertyChanged, which pushes the value into the
        /// boxes through MacAddress.
        /// </summary>
        public string Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetValue(TextProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// 是否显示验证边框
        /// </summary>
        [Description("是否显示验证边框")]
        public bool IsOpen
        {
            // StartTextValidation sets this to true on a failed check and does not reset it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(IsOpenProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// 自定义验证接口
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced), Description("自定义验证接口")]
        public IMACTextBoxValidation Validation
        {
            // Once set, StartTextValidation hands the address to this validator instead of running
            // the built-in format check.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return validation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { validation = value; }
        }

        /// <summary>
        /// 设置是否立即触发自定义验证。
        /// </summary>
        [Description("设置是否立即触发自定义验证。")]
        public bool IsStartTextValidation
        {
            // Setting it to true validates once, after which OnPropertyChanged resets it to false
            // through the dispatcher.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(IsStartTextValidationProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(IsStartTextValidationProperty, value); }
        }

        /// <summary>
        /// 获取或设置用省略号代替左侧多余文本
        /// </summary>
        [Description("获取或设置用省略号代替左侧多余文本")]
        public TextTrimming LabelTextTrimming
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (TextTrimming)GetValue(LabelTextTrimmingProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(LabelTextTrimmingProperty, value); }
        }

        [Description("获取或设置此元素的角到圆的程度。")]
        public CornerRadius CornerRadius
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(CornerRadiusProperty, value); }
        }

        [Description("是否将输入内容自动转为大写。")]
        public bool IsTextToUpper
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(IsTextToUpperProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(IsTextToUpperProperty, value); }
        }
        #endregion
    }
}
