namespace TORREBEX.WPF.Controls
{
    // This part uses no WPF type, so the tests compile it on its own (the other parts give the base
    // class).
    public partial class HsDataGrid
    {
        /// <summary>
        /// 筛选条件的值与数据项的值是否相符：空值（null 或空字符串）只与空值相符，其余按值相等。
        /// </summary>
        /// <param name="conditionValue">筛选条件的值（FilterCondition.Value）</param>
        /// <param name="itemValue">数据项在该列的值</param>
        internal static bool MatchesFilterValue(object conditionValue, object itemValue)
        {
            bool conditionBlank = conditionValue == null || string.Empty.Equals(conditionValue);
            bool itemBlank = itemValue == null || string.Empty.Equals(itemValue);
            if (conditionBlank || itemBlank)
                return conditionBlank && itemBlank;
            return conditionValue.Equals(itemValue);
        }
    }
}
