/*
 * A control that takes its look from a default style keyed on its own type. On every arrange pass
 * it sets a minimum size of 18 by 18, aligns itself top-right and resets its translation to zero.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TORREBEX.WPF.Controls
{
    internal class HsBadgePrompt
        : Control
    {
        static HsBadgePrompt()
        {
            // Without this override, WPF would not look up a style keyed on this type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HsBadgePrompt), new FrameworkPropertyMetadata(typeof(HsBadgePrompt)));
        }

        protected override Size ArrangeOverride(Size a)
        {
            // These values are applied again on every arrange, so values set elsewhere do not last
            // past the next layout pass.
            this.MinWidth = 18d;
            this.MinHeight = 18d;
            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            this.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            TranslateTransform tt = new TranslateTransform();
            tt.X = 0d;
            tt.Y = 0d;

            this.RenderTransform = tt;

            return base.ArrangeOverride(a);
        }
    }
}
