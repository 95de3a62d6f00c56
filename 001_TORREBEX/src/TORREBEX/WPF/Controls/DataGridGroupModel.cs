namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 可分组列表（HsDataGrid.DataGridGroupList）中的一项
    /// </summary>
    public class DataGridGroupModel
    {
    }
}
