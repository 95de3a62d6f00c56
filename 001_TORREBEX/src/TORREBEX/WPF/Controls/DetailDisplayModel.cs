namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 行详情的显示方式
    /// </summary>
    public enum DetailDisplayModel
    {
        SelectedVisible
    }
}
