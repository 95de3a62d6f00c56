/*
 * Validates a bound value as English letters for WPF binding: its text is matched against one
 * regex, and a failure carries a resource message.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Validation.EnglishCharacters
{
    /// <summary>
    /// 英文 驗證規則
    /// </summary>
    internal class EnglishCharactersRule : ValidationRule
    {
        /// <summary>
        /// 從 System.Windows.Controls.ValidationRule 繼承的內容
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var strValueToString = (value != null ? value.ToString() : "");

            // Only ASCII A to Z in either case pass, and at least one is needed; accented letters,
            // spaces and the empty string produced for null all fail.
            var strRgExp = @"^[a-zA-Z]+$";

            if (Regex.IsMatch(strValueToString, strRgExp, RegexOptions.Compiled))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, TORREBEX.WPF.Controls.Properties.Resources.Message_Validation_EnglishCharactersError);
            }
        }
    }
}
