namespace TORREBEX.Controls.Helper
{
    /// <summary>
    /// 皮肤变化回调，通知UI线程刷新，UI事件线程上调用
    /// </summary>
    public delegate void SkinChangeHandle();
}
