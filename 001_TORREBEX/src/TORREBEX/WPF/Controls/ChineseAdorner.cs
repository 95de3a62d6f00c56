namespace TORREBEX.WPF.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Shows the entered amount in Chinese capital numerals as a green caption next to an
    /// HsNumericUpDown. It has exactly one visual child, the caption text block.
    /// </summary>
    public class ChineseAdorner : Adorner
    {
        private readonly TextBlock _textBlock;

        private readonly HsNumericUpDown _adorned;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChineseAdorner"/> class.
        /// </summary>
        /// <param name="adornedElement">The <see cref="T:System.Windows.UIElement" /> to be adorned.</param>
        public ChineseAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            // The text block is created before the type check, so the adorner still has a child to
            // return when the adorned element is not an HsNumericUpDown.
            _textBlock = new TextBlock { Foreground = Brushes.Green };
            AddVisualChild(_textBlock);

            // With any other element type, no binding is set and the caption stays empty.
            _adorned = adornedElement as HsNumericUpDown;
            if (_adorned == null) return;

            // The binding follows the control's Value, so the caption updates on every change
            // without extra event handling.
            var textBinding = new Binding
            {
                Source = _adorned,
                Path = new PropertyPath("Value"),
                Converter = new Converters.NumericChineseValueConvert()
            };

            _textBlock.SetBinding(TextBlock.TextProperty, textBinding);
        }

        /// <summary>
        /// Returns the Visual child element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the requested child element in the collection.</param>
        /// <returns>
        /// The text block that shows the amount.
        /// </returns>
        protected override Visual GetVisualChild(int index)
        {
            // The index is not checked because VisualChildrenCount is always 1.
            return _textBlock;
        }

        /// <summary>
        /// When overridden in a derived class, gets a value that represents the number of visual child elements for this element.
        /// </summary>
        /// <value>The visual children count.</value>
        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        /// <summary>
        /// When overridden in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement"/> derived class.
        /// </summary>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>
        /// The actual size that is used after the element is arranged in layout.
        /// </returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (_adorned == null) return base.ArrangeOverride(finalSize);

            // The caption is placed at the right edge of the control's root grid, with its top at
            // the control's bottom edge. It is sized to the text block's own measured size, not to
            // finalSize.
            _textBlock.Arrange(new Rect(_adorned.GetRootGrid().ActualWidth, _adorned.ActualHeight, _textBlock.DesiredSize.Width, _textBlock.DesiredSize.Height));

            return base.ArrangeOverride(finalSize);
        }
    }
}
