/*
 * Checks a bound value's text against a loose e-mail pattern for WPF binding and returns either a
 * pass or a failure with a resource message.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Validation.Email
{
    /// <summary>
    /// 帳號 Mail
    /// </summary>
    internal class EmailRule : ValidationRule
    {
        /// <summary>
        /// 從 System.Windows.Controls.ValidationRule 繼承的內容
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var strValueToString = (value != null ? value.ToString() : "");

            var strRgExp = "^.+@[^\\.].*\\.[a-z]{2,}$";

            if (Regex.IsMatch(strValueToString, strRgExp, RegexOptions.Compiled))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, TORREBEX.WPF.Controls.Properties.Resources.Message_Validation_EmailError);
            }
        }
    }
}
