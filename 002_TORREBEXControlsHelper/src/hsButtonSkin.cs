using System.Windows.Forms;
using System.Drawing;

namespace TORREBEX.Controls.Helper
{
    /// <summary>
    /// hsButton的默认设置
    /// </summary>
    public class hsButtonSkin
    {
        /// <summary>
        /// 背景色
        /// </summary>
        public virtual Color? BackColorNormal
        {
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
        /// 控件边框宽度
        /// </summary>
        public virtual int? BorderWidth
        {
            // Null values are not cached, so an unset width falls through to style and shared
            // lookups.
            get { return null; }
        }

        /// <summary>
        /// 启用默认样式
        /// </summary>
        public virtual bool? IsDefaultVisionEnabled
        {
            get { return null; }

        }

        /// <summary>
        /// g指定圆角半径
        /// </summary>
        public virtual int? Radius
        {
            get { return null; }
        }

        /// <summary>
        /// 指定圆角的位置
        /// </summary>
        public virtual FilletStyle? FilletStyle
        {
            get { return null; }
        }

    }
}
