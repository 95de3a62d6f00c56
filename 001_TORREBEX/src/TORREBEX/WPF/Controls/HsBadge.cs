/*
 * Attached properties that put a badge adorner over a FrameworkElement. Setting
 * IsBadgePromptEnabled to true adds an HsBadge to the element's adorner layer. If the element has
 * no layer yet, this waits until the element is loaded. Setting it to false removes every HsBadge
 * from that layer. Each HsBadge hosts one HsBadgePrompt as its only visual child, with the adorned
 * element as its DataContext. BadgePromptCount, BadgeMode and BadgePromptMargin are stored on the
 * adorned element, where that DataContext can reach them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace TORREBEX.WPF.Controls
{
    public class HsBadge
        : Adorner
    {
        #region 字段
        /// <summary>
        /// This is the adorner's single visual child. VisualChildrenCount, GetVisualChild and
        /// ArrangeOverride all refer to this one instance.
        /// </summary>
        private HsBadgePrompt badgePrompt = new HsBadgePrompt();

        public static readonly DependencyProperty BadgePromptMarginProperty = DependencyProperty.RegisterAttached("BadgePromptMargin", typeof(Thickness), typeof(HsBadge), new UIPropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty IsBadgePromptEnabledProperty = DependencyProperty.RegisterAttached("IsBadgePromptEnabled", typeof(bool), typeof(HsBadge), new FrameworkPropertyMetadata(default(bool), new PropertyChangedCallback(IsBadgePromptEnabledChangedCallBack)));

        /// <summary>
        /// The coerce callback clamps the stored count at zero or above. For example, setting -3
        /// stores 0, while 5 stays 5.
        /// </summary>
        public static readonly DependencyProperty BadgePromptCountProperty = DependencyProperty.RegisterAttached("BadgePromptCount", typeof(int), typeof(HsBadge), new FrameworkPropertyMetadata(0, BadgePromptCountChangedCallBack, (d, value) => Math.Max(0, (int)value)));

        public static readonly DependencyProperty BadgeModeProperty = DependencyProperty.RegisterAttached("BadgeMode", typeof(BadgeMode), typeof(HsBadge), new UIPropertyMetadata(BadgeMode.Normal));
        #endregion

        public HsBadge(UIElement adornedElement)
            : base(adornedElement)
        {
            // Gives the prompt the adorned element as its binding source, so it can read the
            // attached values set on that element.
            this.badgePrompt.DataContext = adornedElement;
            // Registers the prompt as a visual child of the adorner. Together with the two
            // overrides below, this lets it render and take part in layout.
            this.AddVisualChild(this.badgePrompt);
        }

        public static Thickness GetBadgePromptMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(BadgePromptMarginProperty);
        }

        public static void SetBadgePromptMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(BadgePromptMarginProperty, value);
        }

        public static bool GetIsBadgePromptEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsBadgePromptEnabledProperty);
        }

        public static void SetIsBadgePromptEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsBadgePromptEnabledProperty, value);
        }

        /// <summary>
        /// WPF runs this only when the value actually changes, so setting true twice in a row adds
        /// one badge, not two.
        /// </summary>
        public static void IsBadgePromptEnabledChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var source = d as FrameworkElement;
            var value = (bool)e.NewValue;
            if (value)
            {
                // GetAdornerLayer returns null when no adorner layer exists above the element in
                // the visual tree, as can happen before the element is loaded.
                var layer = AdornerLayer.GetAdornerLayer(source);
                if (layer != null)
                {
                    HsBadge redline = new HsBadge(source);
                    layer.Add(redline);
                }
                else
                {
                    RoutedEventHandler handler = null;
                    // The handler removes itself, so it runs on the first Loaded only. It checks
                    // the property again in case it was set back to false before the element
                    // loaded.
                    handler = (s1, e1) =>
                    {
                        source.Loaded -= handler;
                        if (!GetIsBadgePromptEnabled(source))
                        {
                            return;
                        }
                        HsBadge badge = new HsBadge(source);
                        AdornerLayer.GetAdornerLayer(source).Add(badge);
                    };
                    source.Loaded += handler;
                }
            }
            else
            {
                var layer = AdornerLayer.GetAdornerLayer(source);
                if (layer != null)
                {
                    // GetAdorners returns null when the element has no adorners at all, hence the
                    // check.
                    var adorners = layer.GetAdorners(source);
                    if (adorners != null)
                    {
                        var results = adorners.Where(p => p is HsBadge);
                        if (results != null && results.Count() > 0)
                        {
                            // ToList takes a snapshot of the matches before any Remove call
                            // changes the layer. Other kinds of adorners on the element are left
                            // in place.
                            results.ToList().ForEach(p => layer.Remove(p));
                        }
                    }
                }
            }
        }

        public static int GetBadgePromptCount(DependencyObject obj)
        {
            return (int)obj.GetValue(BadgePromptCountProperty);
        }

        public static void SetBadgePromptCount(DependencyObject obj, int value)
        {
            obj.SetValue(BadgePromptCountProperty, value);
        }

        public static void BadgePromptCountChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public static BadgeMode GetBadgeMode(DependencyObject obj)
        {
            return (BadgeMode)obj.GetValue(BadgeModeProperty);
        }

        public static void SetBadgeMode(DependencyObject obj, BadgeMode value)
        {
            obj.SetValue(BadgeModeProperty, value);
        }

        protected override int VisualChildrenCount
        {
            get
            {
                // Always exactly one child, the prompt.
                return 1;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            // The index is not checked. With a count of 1, index 0 is the only one the layout
            // system requests.
            return badgePrompt;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // The prompt gets the adorner's full bounds. Its own alignment then places it inside
            // that area.
            this.badgePrompt.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
    }
}
