/*
 * Checks a bound value's text against an IPv4 pattern for WPF binding and returns either a pass or
 * a failure with a resource message.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Validation.IPv4
{
    /// <summary>
    /// IPv4 驗證規則
    /// </summary>
    internal class IPv4Rule : ValidationRule
    {
        /// <summary>
        /// 從 System.Windows.Controls.ValidationRule 繼承的內容
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var strValueToString = (value != null ? value.ToString() : "");

            var strRgExp = @"^(([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5]|2[0-9])\.)?"
                           + @"((0|[1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5]|2[0-9])\.)?"
                           + @"((0|[1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5]|2[0-9])\.)?"
                           + @"(0|[1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5]|2[0-9])(\/\d{1,2})?$";
            
            if (Regex.IsMatch(strValueToString, strRgExp, RegexOptions.Compiled))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, TORREBEX.WPF.Controls.Properties.Resources.Message_Validation_IPv4Error);
            }
        }
    }
}
