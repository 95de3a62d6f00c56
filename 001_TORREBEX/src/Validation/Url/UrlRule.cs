using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Validation.Url
{
    /// <summary>
    /// URL 驗證規則
    /// </summary>
    internal class UrlRule : ValidationRule
    {
        /// <summary>
        /// 從 System.Windows.Controls.ValidationRule 繼承的內容
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var strValueToString = (value != null ? value.ToString() : "");

            var strRgExp = "^((https|http)?://)"
                           + @"?(([0-9a-zA-Z_!~*'().&=+$%-]+: )?[0-9a-zA-Z_!~*'().&=+$%-]+@)?" //ftp的user@
                           + @"(([0-9]{1,3}\.){3}[0-9]{1,3}" // IP形式的URL
                           + "|" // 允許IP和DOMAIN（域名）
                           + @"([0-9a-zA-Z_!~*'()-]+\.)*" // 域名- www.
                           + @"([0-9a-zA-Z][0-9a-zA-Z-]{0,61})?[0-9a-zA-Z]\." // 二級域名
                           + "[a-zA-Z]{2,6})" // first level domain- .com or .museum
                           + "(:[0-9]{1,4})?" // 端口- :80
                           + "((/?)|" // a slash isn't required if there is no file name
                           + @"(/[0-9a-zA-Z_!~*'().;?:@&=+$,%#-]+)+/?)$";

            if (Regex.IsMatch(strValueToString, strRgExp, RegexOptions.Compiled))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, TORREBEX.WPF.Controls.Properties.Resources.Message_Validation_URLError);
            }
        }
    }
}
