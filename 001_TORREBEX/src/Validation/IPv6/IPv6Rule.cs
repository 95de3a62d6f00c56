using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Validation.IPv6
{
    /// <summary>
    /// IPv6 驗證規則
    /// </summary>
    internal class IPv6Rule : ValidationRule
    {
        /// <summary>
        /// 從 System.Windows.Controls.ValidationRule 繼承的內容
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var strValueToString = (value != null ? value.ToString() : "");

            // There are three alternatives: an address starting with a colon (such as "::1"),
            // groups with "::" splitting them or all eight groups, or a lone ":". Every other
            // group-based branch contains "::", so "fe80::1" passes. Each branch fixes how many
            // groups come before the "::" so the count stays bounded.
            var strRgExp = 
                // 一個 : 開頭
                "^" + @"(:((:[0-9A-Fa-f]{1,4}){1,6}|:))" +

                // 判斷兩個冒號之間的地址是否 > 8 是比較麻煩的一件事
                // 所以這一段把可能的排列組合都條列出來, 蠻單純的.
                "$|^" + 
                @"(([0-9A-Fa-f]{1,4}:){1}(:[0-9A-Fa-f]{1,4}){1,6}|" +             
                @"([0-9A-Fa-f]{1,4}:){2}(:[0-9A-Fa-f]{1,4}){1,5}|" + 
                @"([0-9A-Fa-f]{1,4}:){3}(:[0-9A-Fa-f]{1,4}){1,4}|" + 
                @"([0-9A-Fa-f]{1,4}:){4}(:([0-9A-Fa-f]{1,4})){1,3}|" + 
                @"([0-9A-Fa-f]{1,4}:){5}(:([0-9A-Fa-f]{1,4})){1,2}|" +
                @"([0-9A-Fa-f]{1,4}:){6}(:(([0-9A-Fa-f]{1,4}))){1}|" + 
                @"([0-9A-Fa-f]{1,4}:){7}([0-9A-Fa-f]{1,4}))" +
                "$|^(:)$";
            
            if (Regex.IsMatch(strValueToString, strRgExp, RegexOptions.Compiled))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, TORREBEX.WPF.Controls.Properties.Resources.Message_Validation_IPv6Error);
            }
        }
    }
}
