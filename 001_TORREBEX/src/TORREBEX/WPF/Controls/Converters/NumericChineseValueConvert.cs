using System;
using System.Globalization;
using System.Windows.Data;
using ChineseNumerals;

namespace TORREBEX.WPF.Controls.Converters
{
    /// <summary>
    /// 把数值转换为中文大写金额；没有数值时为空文本
    /// </summary>
    public class NumericChineseValueConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value shows as empty text.
            if (value == null)
            {
                return string.Empty;
            }
            // Strings are parsed with the binding culture. Values that are not numbers throw here.
            return AmountToChinese.ConvertToChinese(System.Convert.ToDecimal(value, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding is one-way: edits in the target are never written back.
            return Binding.DoNothing;
        }
    }
}
