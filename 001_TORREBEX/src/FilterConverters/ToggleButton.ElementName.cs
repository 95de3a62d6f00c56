/*
 * Packs the six values of a WPF multi-binding into one ColumnFilterPanel and unpacks them again in
 * the same order. This lets the header, popup, list, check-all element, submit button and check
 * box travel together as one object.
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
using TORREBEX.WPF.Controls;

namespace FilterConverters
{
    internal class FilterPopupConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
           
            // If there are no values or fewer than six, no panel is built and the result is null.
            // Values past index 5 are ignored.
            if (values == null || values.Length < 6)
            {
                return null;
            }

            else
            {
                ColumnFilterPanel panel = new ColumnFilterPanel();
                // Each value is read with an as-cast, so a value of the wrong type leaves that
                // property null instead of throwing.
                panel.ColumnHeader = values[0] as DataGridColumnHeader;
                panel.Popup = values[1] as Popup;
                panel.List = values[2] as ItemsControl;
                panel.CheckAll = values[3] as FrameworkElement;
                panel.SubmitButton = values[4] as FrameworkElement;
                panel.CheckBox = values[5] as HsCheckBox;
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
                // The array order matches the indexes read in Convert, so each value returns to
                // the position it came from.
                return new object[] { panel.ColumnHeader, panel.Popup, panel.List, panel.CheckAll, panel.SubmitButton, panel.CheckBox };
            }
        }
    }

}
