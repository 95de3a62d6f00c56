/*
 * Passes each bound value through to the target unchanged in Convert, and in ConvertBack declines
 * to pass target edits back to the source.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Runtime.CompilerServices;

namespace TORREBEX.WPF.Controls {
    public class TestConverter : IValueConverter {
        #region IValueConverter Members
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Returning UnsetValue tells the WPF binding engine that no value was produced, so the
            // source property is left unchanged.
            return DependencyProperty.UnsetValue;
        }

        #endregion
    }
}
