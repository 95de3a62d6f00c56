/*
 * Picks black or white text for a background brush by weighting the background color's red, green
 * and blue into one brightness value and choosing the contrasting color. The single-value Convert
 * does that work. The multi-value Convert returns an explicit foreground brush when one is
 * supplied, and otherwise falls back to the single-value path with the background. Both
 * ConvertBack methods return DependencyProperty.UnsetValue, so bindings never push a value back.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Linq;

namespace TORREBEX.WPF.Controls
{
    public class BackgroundToForegroundConverter : System.Windows.Data.IValueConverter, System.Windows.Data.IMultiValueConverter
    {
        private static BackgroundToForegroundConverter instance;
        /// <summary>
        /// The instance is created on the first read and reused afterwards; because the constructor
        /// is private, this property is the only way to obtain the converter.
        /// </summary>
        public static BackgroundToForegroundConverter Instance
        {
            get
            {
                if (instance == null)
                    instance = new BackgroundToForegroundConverter();
                return instance;
            }
        }

        private BackgroundToForegroundConverter()
        {

        }

        private System.Windows.Media.Color GetForegroundFromBackground(Color Backgound)
        {
            // Weighted brightness in the range 0..255. Pure yellow (255,255,0) gives
            // 76.245+149.685+0 = 225.93, which rounds to 226. Pure blue (0,0,255) gives 29.07,
            // which rounds to 29.
            int gray = System.Convert.ToInt32(Backgound.R * 0.299 + Backgound.G * 0.587 + Backgound.B * 0.114);
            // 255 - gray < 105 means gray is above 150, a light background, so text is black.
            // Yellow's 226 gives 29 and selects Black; blue's 29 gives 226 and selects White; a
            // gray of exactly 150 gives 105 and falls to White.
            System.Windows.Media.Color result = ((255 - gray) < 105
                                ? Colors.Black
                                : Colors.White);

            return result;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only solid brushes are inspected; null, gradient or any other value falls through to
            // plain white.
            if (value is System.Windows.Media.SolidColorBrush)
            {
                Color foregroundBrush = GetForegroundFromBackground(((System.Windows.Media.SolidColorBrush)value).Color);

                SolidColorBrush brush = new System.Windows.Media.SolidColorBrush(foregroundBrush);
                // The brush is frozen so it is read-only and needs no change tracking.
                brush.Freeze();

                return brush;

            }
            else
                return System.Windows.Media.Brushes.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Windows.DependencyProperty.UnsetValue;
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Index 0 is the background and index 1 an explicit foreground; missing entries or
            // non-Brush values become null.
            var background = values.Length > 0 ? values[0] as Brush : null;
            var foreground = values.Length > 1 ? values[1] as Brush : null;

            if (foreground != null)
                return foreground;

            return Convert(background, targetType, parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One UnsetValue is returned per requested target type, so the array length matches
            // targetTypes.
            return targetTypes.Select(t => System.Windows.DependencyProperty.UnsetValue).ToArray();
        }
    }
}
