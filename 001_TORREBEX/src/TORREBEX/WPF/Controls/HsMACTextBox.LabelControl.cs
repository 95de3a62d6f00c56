/*
 * CLR wrappers for the label and host-area layout properties. Each accessor goes straight to
 * GetValue or SetValue on the matching registered property, so defaults, coercion and change
 * notification come from the registrations, not from this code. Bindings and styles write the
 * registered properties directly and bypass these wrappers, so any logic added here would not run
 * for them.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace TORREBEX.WPF.Controls
{
    public partial class HsMACTextBox : System.Windows.Controls.Control
    {
        #region 依赖属性CLR 包装---ILabelControl LabelContent，HostWidth，HostHeight，LabelContainerWidth，LabelFontBrush，LabelHorizontalAlignment，LabelVerticalAlignment
        /// <summary>
        /// 标签内容
        /// </summary>
        [Browsable(true), Description("获取或设置标签元素的文本内容。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public string LabelContent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetValue(LabelContentProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(LabelContentProperty, value); }
        }

        /// <summary>
        /// 输入框宽度
        /// </summary>
        [Browsable(true), Description("获取或设置输入框（即除标签外，右侧控件）宽度。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public double HostWidth
        {
            // The getter returns the coerced value, so it may differ from what was just assigned
            // if CoerceDoubleValue changes it. Left unset, it reads NaN.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (double)GetValue(HostWidthProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(HostWidthProperty, value); }
        }

        /// <summary>
        /// 输入框高度
        /// </summary>
        [Browsable(true), Description("获取或设置输入框（即除标签外，右侧控件）高度。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public double HostHeight
        {
            // Same NaN default and CoerceDoubleValue coercion as HostWidth.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (double)GetValue(HostHeightProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(HostHeightProperty, value); }
        }

        /// <summary>
        /// 标签宽度
        /// </summary>
        [Browsable(true), Description("获取或设置标签元素的宽度。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public double LabelContainerWidth
        {
            // Width of the label area, with the same NaN default and CoerceDoubleValue coercion as
            // the host sizes.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (double)GetValue(LabelContainerWidthProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(LabelContainerWidthProperty, value); }
        }

        /// <summary>
        /// 标签字体颜色画刷 
        /// </summary>
        [Browsable(true), Description("获取或设置标签字体颜色的画刷。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Brush LabelFontBrush
        {
            // Null by default, so the getter returns null until a brush is set, not a fallback
            // brush.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Brush)GetValue(LabelFontBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(LabelFontBrushProperty, value); }
        }

        /// <summary>
        /// 横向对齐方式
        /// </summary>
        [Browsable(true), Description("获取或设置标签横向的对齐方式。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public HorizontalAlignment LabelHorizontalAlignment
        {
            // Defaults to Left, while LabelVerticalAlignment defaults to Center.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (HorizontalAlignment)GetValue(LabelHorizontalAlignmentProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(LabelHorizontalAlignmentProperty, value); }
        }

        /// <summary>
        /// 纵向对齐方式
        /// </summary>
        [Browsable(true), Description("获取或设置标签纵向的对齐方式。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public VerticalAlignment LabelVerticalAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (VerticalAlignment)GetValue(LabelVerticalAlignmentProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(LabelVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// 标签字号
        /// </summary>
        [Browsable(true), Description("获取或设置标签元素的字号。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public double LabelFontSize
        {
            // Starts at SystemFonts.MessageFontSize, and each assignment passes through
            // CoerceMessageFontSize before it is stored.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (double)GetValue(LabelFontSizeProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(LabelFontSizeProperty, value); }
        }

        /// <summary>
        /// 标签外边距
        /// </summary>
        [Browsable(true), Description("获取或设置标签元素的外边距。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Thickness LabelContentMargin
        {
            // Defaults to a zero Thickness on all four sides.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Thickness)GetValue(LabelContentMarginProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(LabelContentMarginProperty, value); }
        }
        #endregion
    }
}
