namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 内置的验证规则（Validation 下的各规则）
    /// </summary>
    public enum EnumValidationRegular
    {
        /// <summary>
        /// As the first member, None is the enum's default value, meaning no rule.
        /// </summary>
        None,
        Required,
        CellPhone,
        Phone,
        Email,
        IdCard,
        ZipCode,
        Url,
        IPv4,
        IPv6,
        ChineseCharacters,
        EnglishCharacters,
        ChineseEnglishCharacters
    }
}
