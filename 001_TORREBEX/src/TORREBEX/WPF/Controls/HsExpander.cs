/*
 * Extends the WPF Expander with brush, border, alignment, font-size, margin and header-height
 * settings, each registered as a dependency property whose default is set once in its metadata.
 * Each CLR property only reads or writes its dependency property through GetValue and SetValue, so
 * bindings, styles and animations can target the same values. The static constructor points the
 * control at a default style keyed by its own type, where a template can read these properties.
 * The only value logic here is the coercion that keeps TitleFontSize from going below zero.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 自定义折叠面板控件
    /// </summary>
    public class HsExpander : Expander
    {
        /// <summary>
        /// 折叠按钮的默认值。
        /// </summary>
        public static readonly DependencyProperty ExpandBtnForegroundProperty = DependencyProperty.RegisterAttached("ExpandBtnForeground",
      typeof(Brush), typeof(HsExpander), new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2b89d1"))));

        /// <summary>
        /// 折叠面板标题的默认前景色
        /// </summary>
        public static readonly DependencyProperty HeaderForegroundProperty = DependencyProperty.RegisterAttached("HeaderForeground",
typeof(Brush), typeof(HsExpander), new FrameworkPropertyMetadata(Brushes.Black));

        /// <summary>
        /// 折叠面板文本默认的前景色
        /// </summary>
        public static readonly DependencyProperty ExpandTextForegroundProperty = DependencyProperty.RegisterAttached("ExpandTextForeground",
  typeof(Brush), typeof(HsExpander), new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#B40000"))));

        /// <summary>
        /// 折叠面板文本的默认背景色
        /// </summary>
        public static readonly DependencyProperty ExpandTextBackgroundProperty = DependencyProperty.RegisterAttached("ExpandTextBackground",
          typeof(Brush), typeof(HsExpander), new FrameworkPropertyMetadata(Brushes.White));

        /// <summary>
        /// 折叠面板标题的默认背景色
        /// </summary>
        public static readonly DependencyProperty HeaderBackgroundProperty = DependencyProperty.RegisterAttached("HeaderBackground",
    typeof(Brush), typeof(HsExpander), new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2b89d1"))));

        /// <summary>
        /// 折叠面板按钮默认的背景色
        /// </summary>
        public static readonly DependencyProperty ExpandBtnBackgroundProperty = DependencyProperty.RegisterAttached("ExpandBtnBackground",
    typeof(Brush), typeof(HsExpander), new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2b89d1"))));

        /// <summary>
        /// 展开文本边框的厚度
        /// </summary>
        public static readonly DependencyProperty ExpandTextBorderThicknessProperty =
            DependencyProperty.Register("ExpandTextBorderThickness", typeof(Thickness), typeof(HsExpander), new UIPropertyMetadata(new Thickness(1)));

        /// <summary>
        /// 获取或设置 标题边框的厚度
        /// </summary>
        public static readonly DependencyProperty ExpandTitleBorderThicknessProperty =
            DependencyProperty.Register("ExpandTitleBorderThickness", typeof(Thickness), typeof(HsExpander), new UIPropertyMetadata(new Thickness(0)));

        /// <summary>
        /// 获取或设置 折叠文本的边框颜色
        /// </summary>
        public static readonly DependencyProperty ExpandTextBorderBrushProperty = DependencyProperty.RegisterAttached("ExpandTextBorderBrush",
         typeof(Brush), typeof(HsExpander), new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#B40000"))));

        /// <summary>
        /// 获取或设置 标题边框颜色
        /// </summary>
        public static readonly DependencyProperty ExpandTitleBorderBrushProperty = DependencyProperty.RegisterAttached("ExpandTitleBorderBrush",
        typeof(Brush), typeof(HsExpander), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// 获取或设置 纵向对齐方式
        /// </summary>
        public static readonly DependencyProperty TitleVerticalAlignmentProperty =
            DependencyProperty.Register("TitleVerticalAlignment", typeof(VerticalAlignment), typeof(HsExpander), new UIPropertyMetadata(VerticalAlignment.Center, null));

        /// <summary>
        /// 获取或设置  横向对齐方式
        /// </summary>
        public static readonly DependencyProperty TitleHorizontalAlignmentProperty =
            DependencyProperty.Register("TitleHorizontalAlignment", typeof(HorizontalAlignment), typeof(HsExpander), new UIPropertyMetadata(HorizontalAlignment.Left, null));


        /// <summary>
        /// 获取或设置 标题字体大小。
        /// </summary>
        /// <value>标题字体大小。</value>

        public static readonly DependencyProperty TitleFontSizeProperty = DependencyProperty.Register("TitleFontSize", typeof(double), typeof(HsExpander), new PropertyMetadata(SystemFonts.MessageFontSize, null, (d, b) =>
                    {
                        // Coercion runs on every effective value, including values that come from
                        // styles and bindings. A TitleFontSize of -4 becomes 0.0, while 14 passes
                        // through unchanged. A NaN value fails the < 0 test and is returned as is.
                        if ((double)b < 0)
                            b = 0.0;
                        // The replacement is the double literal 0.0 because the coerced value has
                        // to be a boxed double to match the property type. A boxed int 0 would not
                        // match that type.
                        return b;
                    }));


        /// <summary>
        /// 获取或设置 标题边距
        /// </summary>
        /// <value>标题边距。</value>
        public static readonly DependencyProperty TitleMarginProperty =
            DependencyProperty.Register("TitleMargin", typeof(Thickness), typeof(HsExpander), new UIPropertyMetadata(new Thickness(10, 0, 0, 0)));

        /// <summary>
        /// 获取或设置  内容边距
        /// </summary>

        public static readonly DependencyProperty ContentMarginProperty =
            DependencyProperty.Register("ContentMargin", typeof(Thickness), typeof(HsExpander), new UIPropertyMetadata(new Thickness(10)));

        /// <summary>
        /// 标题高度
        /// </summary>
        public static readonly DependencyProperty HeaderHeightProperty =
         DependencyProperty.Register("HeaderHeight", typeof(double?), typeof(HsExpander), new PropertyMetadata(35.0));

        /// <summary>
        /// 静态构造方法
        /// </summary>
        static HsExpander()
        {

            // Without this override the control would resolve Expander's theme style and template,
            // and none of the extra properties added here would be shown. The key makes WPF search
            // theme resources for a style keyed by typeof(HsExpander).
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsExpander), new FrameworkPropertyMetadata(typeof(HsExpander)));
        }

        /// <summary>
        /// 获取或设置基于前面板上折叠按钮的颜色
        /// </summary>
        [Description("获取或设置折叠按钮的前景色。"), Browsable(true)]
        public Brush ExpandBtnForeground
        {
            // The brush properties are registered with RegisterAttached but still work as ordinary
            // instance properties through these wrappers. The default brush in the metadata is one
            // object, shared as the default by every HsExpander that has no value of its own.
            get { return (Brush)GetValue(ExpandBtnForegroundProperty); }
            // SetValue stores a local value, which takes precedence over values from styles and
            // templates. Assigning null here clears the brush rather than restoring the default;
            // restoring the default needs ClearValue.
            set { SetValue(ExpandBtnForegroundProperty, value); }
        }

        /// <summary>
        /// 获取或设置折叠面板标题的前景色
        /// </summary>
        [Description("获取或设置折叠面板标题前景色。"), Browsable(true)]
        public Brush HeaderForeground
        {
            // With no value set, this returns Brushes.Black, the default from
            // HeaderForegroundProperty's metadata.
            get { return (Brush)GetValue(HeaderForegroundProperty); }
            set { SetValue(HeaderForegroundProperty, value); }
        }

        /// <summary>
        /// 获取或设置折叠文本的前景色
        /// </summary>
        [Description("获取或设置折叠文本的前景色。"), Browsable(true)]
        public Brush ExpandTextForeground
        {
            // This shares its default colour string with ExpandTextBorderBrush, but each property
            // parses its own SolidColorBrush at registration, so the two defaults are separate
            // objects.
            get { return (Brush)GetValue(ExpandTextForegroundProperty); }
            set { SetValue(ExpandTextForegroundProperty, value); }
        }

        /// <summary>
        /// 获取或设置折叠文本的背景色
        /// </summary>
        [Description("获取或设置折叠文本的背景色。"), Browsable(true)]
        public Brush ExpandTextBackground
        {
            // Falls back to Brushes.White from the metadata when no value is set.
            get { return (Brush)GetValue(ExpandTextBackgroundProperty); }
            set { SetValue(ExpandTextBackgroundProperty, value); }
        }

        /// <summary>
        /// 获取或设置折叠面板标题背景色
        /// </summary>
        [Description("获取或设置折叠面板标题背景色。"), Browsable(true)]
        public Brush HeaderBackground
        {
            // HeaderBackground, ExpandBtnBackground and ExpandBtnForeground all default to the
            // same colour string, parsed into three separate brushes.
            get { return (Brush)GetValue(HeaderBackgroundProperty); }
            set { SetValue(HeaderBackgroundProperty, value); }
        }

        /// <summary>
        /// 获取或设置折叠按钮的背景色
        /// </summary>
        [Description("获取或设置折叠按钮的背景色。"), Browsable(true)]
        public Brush ExpandBtnBackground
        {
            get { return (Brush)GetValue(ExpandBtnBackgroundProperty); }
            set { SetValue(ExpandBtnBackgroundProperty, value); }
        }

        /// <summary>
        /// 展开文本边宽
        /// </summary>
        [Browsable(true), Description("获取或设置折叠文本的边宽")]
        public Thickness ExpandTextBorderThickness
        {
            // The cast unboxes the stored Thickness. With no value set, the metadata default
            // Thickness(1) gives one unit on all four sides.
            get
            {
                return (Thickness)GetValue(ExpandTextBorderThicknessProperty);
            }
            set
            {
                // Thickness is a struct, so the stored value is a boxed copy. Changing a copy
                // obtained from the getter does not affect the control until that copy is assigned
                // back.
                SetValue(ExpandTextBorderThicknessProperty, value);
            }
        }

        /// <summary>
        /// 标题边宽
        /// </summary>
        [Description("获取或设置折叠面板标题的边宽"), Browsable(true)]
        public Thickness ExpandTitleBorderThickness
        {
            get
            {
                // The default is Thickness(0), meaning zero on all four sides until a value is
                // set.
                return (Thickness)GetValue(ExpandTitleBorderThicknessProperty);
            }
            set
            {
                SetValue(ExpandTitleBorderThicknessProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置基于折叠文本的边框颜色
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置折叠面板文本的边框颜色。")]
        public Brush ExpandTextBorderBrush
        {
            get { return (Brush)GetValue(ExpandTextBorderBrushProperty); }
            set { SetValue(ExpandTextBorderBrushProperty, value); }
        }

        /// <summary>
        /// 获取或设置折叠面板标题的边框颜色。
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置折叠面板标题的边框颜色。")]
        public Brush ExpandTitleBorderBrush
        {
            // The metadata default is null, so this getter returns null until a brush is assigned;
            // casting null to Brush succeeds.
            get { return (Brush)GetValue(ExpandTitleBorderBrushProperty); }
            set { SetValue(ExpandTitleBorderBrushProperty, value); }
        }

        /// <summary>
        /// 获取或设置标题的纵向对齐方式
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置标题纵向对齐方式。")]
        public VerticalAlignment TitleVerticalAlignment
        {
            // Defaults to VerticalAlignment.Center. The null passed in the metadata means no
            // change callback runs when this value is set.
            get { return (VerticalAlignment)GetValue(TitleVerticalAlignmentProperty); }
            set { SetValue(TitleVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// 获取或设置标题横向的对齐方式
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced)]
        [Description("获取或设置标题横向的对齐方式。")]
        public HorizontalAlignment TitleHorizontalAlignment
        {
            // Defaults to HorizontalAlignment.Left, with no change callback.
            get { return (HorizontalAlignment)GetValue(TitleHorizontalAlignmentProperty); }
            set { SetValue(TitleHorizontalAlignmentProperty, value); }
        }


        /// <summary>
        /// 获取或设置标签元素的字号。
        /// </summary>
        [Browsable(true), Description("获取或设置标签元素的字号。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public double TitleFontSize
        {
            // The default is SystemFonts.MessageFontSize, read once when the static field is
            // initialised, so later changes to system font settings do not alter this default.
            get { return (double)GetValue(TitleFontSizeProperty); }
            // Every value set here passes through the coercion callback above, so setting a
            // negative number and reading it back yields 0.0.
            set { SetValue(TitleFontSizeProperty, value); }
        }

        /// <summary>
        /// 标题边距
        /// </summary>
        [Browsable(true), Description("获取或设置标题边距。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Thickness TitleMargin
        {
            // Defaults to Thickness(10, 0, 0, 0), which in left, top, right, bottom order is a
            // left margin of 10 and zero on the other three sides.
            get { return (Thickness)GetValue(TitleMarginProperty); }
            set { SetValue(TitleMarginProperty, value); }
        }

        /// <summary>
        /// 内容边距
        /// </summary>
        [Browsable(true), Description("获取或设置内容边距。"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Thickness ContentMargin
        {
            // Defaults to Thickness(10), a uniform margin of 10 on every side.
            get { return (Thickness)GetValue(ContentMarginProperty); }
            set { SetValue(ContentMarginProperty, value); }
        }

        /// <summary>
        /// 获取或设置折叠面板标题的高度
        /// </summary>
        [Browsable(true), Description("获取或设置折叠面板标题的高度"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public Nullable<double> HeaderHeight
        {
            // The metadata default 35.0 is a boxed double, which unboxes to double? as 35. The
            // property also accepts null, and this getter then returns a Nullable with no value.
            get { return (Nullable<double>)GetValue(HeaderHeightProperty); }
            set { SetValue(HeaderHeightProperty, value); }
        }
    }
}
