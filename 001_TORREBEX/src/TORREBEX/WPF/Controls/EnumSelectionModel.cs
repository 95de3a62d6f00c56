namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 选择模式
    /// </summary>
    public enum EnumSelectionModel
    {
        Single,
        Multiple
    }
}
