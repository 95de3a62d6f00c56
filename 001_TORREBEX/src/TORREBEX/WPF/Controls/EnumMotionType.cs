namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 等待动画的运动方式
    /// </summary>
    public enum EnumMotionType
    {
        BlowUp
    }
}
