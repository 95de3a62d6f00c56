using System.Windows.Forms;
using System.Drawing;

namespace TORREBEX.Controls.Helper
{
    /// <summary>
    /// 通用默认设置
    /// </summary>
    public class hsControlCommDefault
    {
        /// <summary>
        /// 背景色
        /// </summary>
        public virtual Color? BackColorNormal
        {
            // Null properties here are skipped at load, so they never supply a fallback value.
            get { return null; }
        }

        /// <summary>
        /// 字体颜色
        /// </summary>
        public virtual Color? ForeColorNormal
        {
            get { return null; }
        }

        /// <summary>
        /// 边框色
        /// </summary>
        public virtual Color? BorderColorNormal
        {
            get { return null; }
        }
        /// <summary>
        /// 背景色
        /// </summary>
        public virtual Color? BackColorHover
        {
            get { return null; }
        }

        /// <summary>
        /// 字体颜色
        /// </summary>
        public virtual Color? ForeColorHover
        {
            get { return null; }
        }

        /// <summary>
        /// 边框色
        /// </summary>
        public virtual Color? BorderColorHover
        {
            get { return null; }
        }
        /// <summary>
        /// 背景色
        /// </summary>
        public virtual Color? BackColorActive
        {
            get { return null; }
        }

        /// <summary>
        /// 字体颜色
        /// </summary>
        public virtual Color? ForeColorActive
        {
            get { return null; }
        }

        /// <summary>
        /// 边框色
        /// </summary>
        public virtual Color? BorderColorActive
        {
            get { return null; }
        }
        /// <summary>
        /// 背景色
        /// </summary>
        public virtual Color? BackColorDisable
        {
            get { return null; }
        }

        /// <summary>
        /// 字体颜色
        /// </summary>
        public virtual Color? ForeColorDisable
        {
            get { return null; }
        }

        /// <summary>
        /// 边框色
        /// </summary>
        public virtual Color? BorderColorDisable
        {
            get { return null; }
        }

        /// <summary>
        /// 必输
        /// </summary>
        /// <returns></returns>
        public virtual bool? Required
        {
            get { return null; }
        }

        /// <summary>
        /// 必输状态的前景色
        /// </summary>
        /// <returns></returns>
        public virtual Color? RequiredForeColor
        {
            get { return null; }
        }

        /// <summary>
        /// 控件选中项前景色
        /// </summary>
        /// <returns></returns>
        public virtual Color? HighItemSelectedColor
        {
            // Non-null, so it always ends up in the shared defaults and answers any control
            // lacking its own value.
            get { return Color.FromArgb(226, 234, 253); }
        }

        /// <summary>
        /// 是否水平滚动条
        /// </summary>
        /// <returns></returns>
        public virtual bool? ShowH3Scroll
        {
            // A false value is still non-null and is cached, so lookups get false, not null.
            get { return false; }
        }

        /// <summary>
        /// 只读时的边框色
        /// </summary>
        /// <returns></returns>
        public virtual Color? BorderColorReadOnly
        {
            get { return Color.FromArgb(232, 232, 232); }
        }

        /// <summary>
        /// 锁定ActiveEnable事件在重绘的过程中是否执行，解决控件在Load函数中初始化UseState="Disabled" 不生效的问题
        /// </summary>
        public virtual bool LockedActiveEnableChanged
        {
            // Non-nullable bools are always cached, so every skin supplies false here unless
            // overridden.
            get { return false; }
        }

        /// <summary>
        /// 禁止编辑时是否显示提示，针对大表格中如果加载大量此提示控件，判断处理会耗费资源
        /// </summary>
        /// <returns></returns>
        public virtual bool DisabledShowToolTip
        {
            get { return false; }
        }
    }
}
