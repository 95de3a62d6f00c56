/*
 * Validates a bound value as Chinese or English letters for WPF binding by matching its text
 * against one regex and returning either a pass or a failure with a resource message.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Validation.ChineseEnglishCharacters
{
    /// <summary>
    /// 中英文 驗證規則
    /// </summary>
    internal class ChineseEnglishCharactersRule : ValidationRule
    {
        /// <summary>
        /// 從 System.Windows.Controls.ValidationRule 繼承的內容
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var strValueToString = (value != null ? value.ToString() : "");

            // CJK ideographs and ASCII letters may mix in any order, so "中文abc" passes, but a
            // single space or digit fails the whole string, and so does empty input.
            var strRgExp = @"^[\p{IsCJKUnifiedIdeographs}a-zA-Z]+$";

            if (Regex.IsMatch(strValueToString, strRgExp, RegexOptions.Compiled))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, TORREBEX.WPF.Controls.Properties.Resources.Message_Validation_ChinessEnglishCharactersError);
            }
        }
    }
}
