/*
 * Extends GroupBox with dependency properties for header font size, stretch, weight, foreground,
 * height and margin, plus a corner radius. Each value is stored in the WPF property system and
 * read and written through a CLR wrapper that unboxes GetValue to the registered type. The class
 * itself never reads these values; they take effect only through a template that binds to them.
 * The constructor sets DefaultStyleKey so that the style keyed by HsGroupBox, rather than
 * GroupBox's, supplies that template. Several properties are registered as attached, so they can
 * also be stored on other elements.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TORREBEX.WPF.Controls
{
    public class HsGroupBox : GroupBox
    {
        #region 公共属性

        /// <summary>
        /// 标识 HeaderFontSize 依赖属性。
        /// </summary>
        public static readonly DependencyProperty HeaderFontSizeProperty = DependencyProperty.RegisterAttached("HeaderFontSize", typeof(double), typeof(HsGroupBox),
            new PropertyMetadata(12.0, null, (d, value) => (double)value < 0 ? 0.0 : value));

        /// <summary>
        /// 获取或设置表头字体大小。
        /// </summary>
        [Description("获取或设置表头字体大小。")]
        public double HeaderFontSize
        {
            // The registered metadata defaults this to 12.0 and coerces any negative value to 0.0,
            // so setting -5 reads back 0; positive values pass through unchanged.
            get { return (double)GetValue(HeaderFontSizeProperty); }
            set { SetValue(HeaderFontSizeProperty, value); }
        }



        /// <summary>
        /// 标识 HeaderFontStretch 依赖属性。
        /// </summary>
        public static readonly DependencyProperty HeaderFontStretchProperty = DependencyProperty.RegisterAttached("HeaderFontStretch", typeof(FontStretch), typeof(HsGroupBox),
            new UIPropertyMetadata(FontStretches.Normal));

        /// <summary>
        /// 获取或设置表头字体平铺模式。
        /// </summary>
        [Description("获取或设置表头字体平铺模式。")]
        public FontStretch HeaderFontStretch
        {
            // The registered metadata defaults this to FontStretches.Normal.
            get { return (FontStretch)GetValue(HeaderFontStretchProperty); }
            set { SetValue(HeaderFontStretchProperty, value); }
        }
        /// <summary>
        /// 标识 HeaderForeground 依赖属性。
        /// </summary>
        public static readonly DependencyProperty HeaderForegroundProperty = DependencyProperty.Register("HeaderForeground", typeof(SolidColorBrush), typeof(HsGroupBox), new PropertyMetadata());

        /// <summary>
        /// 获取或设置表头前景色。
        /// </summary>
        [Description("获取或设置表头前景色。")]
        public SolidColorBrush HeaderForeground
        {
            // Registered with empty metadata, so it reads null until set; the property type admits
            // only SolidColorBrush, so other brush kinds are rejected on set.
            get { return (SolidColorBrush)GetValue(HeaderForegroundProperty); }
            set { SetValue(HeaderForegroundProperty, value); }
        }

        /// <summary>
        /// 标识 HeaderFontWeight 依赖属性。
        /// </summary>
        public static readonly DependencyProperty HeaderFontWeightProperty = DependencyProperty.Register("HeaderFontWeight", typeof(FontWeight), typeof(HsGroupBox), new PropertyMetadata());

        /// <summary>
        /// 获取或设置表头字体权重。
        /// </summary>
        [Description("获取或设置表头字体权重。")]
        public FontWeight HeaderFontWeight
        {
            // Empty metadata leaves the default at the struct's default value until a weight is
            // set.
            get { return (FontWeight)GetValue(HeaderFontWeightProperty); }
            set { SetValue(HeaderFontWeightProperty, value); }
        }

        #endregion

        #region 构造函数

        public HsGroupBox()
        {
            // Style lookup is pointed at HsGroupBox, so the theme style keyed by this type
            // supplies the template instead of GroupBox's.
            this.DefaultStyleKey = typeof(HsGroupBox);
        }

        #endregion

        #region Avalon Like
        /// <summary>
        /// 标识 CornerRadius 依赖属性。
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(HsGroupBox), new PropertyMetadata());

        /// <summary>
        /// 获取或设置一个值，该值表示将HsGroupBox的角倒圆的程度。
        /// </summary>
        [Description("获取或设置一个值，该值表示将HsGroupBox的角倒圆的程度。")]
        public CornerRadius CornerRadius
        {
            // Empty metadata gives a zero CornerRadius by default; the value is only stored here
            // and changes nothing until a template binds to it.
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }


        /// <summary>
        /// 标识 HeaderHeight 依赖属性。
        /// </summary>
        public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.RegisterAttached("HeaderHeight", typeof(double), typeof(HsGroupBox),
            new PropertyMetadata(double.NaN));

        /// <summary>
        /// 获取或设置标题高度。
        /// </summary>
        [Description("获取或设置标题高度。")]
        public double HeaderHeight
        {
            // Defaults to double.NaN; when this is bound to a Height in the template, NaN means
            // automatic sizing, so the header fits its content.
            get { return (double)GetValue(HeaderHeightProperty); }
            set { SetValue(HeaderHeightProperty, value); }
        }


        /// <summary>
        /// 标识 HeaderMargin 依赖属性。
        /// </summary>
        public static readonly DependencyProperty HeaderMarginProperty = DependencyProperty.RegisterAttached("HeaderMargin", typeof(Thickness), typeof(HsGroupBox),
            new UIPropertyMetadata(null));

        /// <summary>
        /// 获取或设置标题外边距。
        /// </summary>
        [Description("获取或设置标题外边距。")]
        public Thickness HeaderMargin
        {
            get { return (Thickness)GetValue(HeaderMarginProperty); }
            set { SetValue(HeaderMarginProperty, value); }
        }
        #endregion

    }
}
