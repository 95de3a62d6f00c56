/*
 * Packs a search box and an item list from a two-value multi-binding into one ColumnFilterPanel,
 * and unpacks them again in the same order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using ColumnFilters;

namespace TORREBEX.WPF.Controls
{
    class SearchFilterCommandParameterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If there are fewer than two values, the result is null. A value of the wrong type
            // becomes a null property through the as-cast.
            if (values == null || values.Length < 2)
            {
                return null;
            }
            else
            {
                ColumnFilterPanel panel = new ColumnFilterPanel();
                panel.SearchBox = values[0] as HsTextBox;
                panel.List = values[1] as ItemsControl;
                return panel;
            }


        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            ColumnFilterPanel panel = value as ColumnFilterPanel;
            if (panel == null)
            {
                return null;
            }
            else
            {
                // The order matches the indexes in Convert: the search box first, then the list.
                return new object[] { panel.SearchBox, panel.List };
            }
        }
    }
}
