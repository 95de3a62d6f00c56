namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 单位的显示方式
    /// </summary>
    public enum UnitMode
    {
        OutSide
    }
}
