using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace TORREBEX.Controls.Helper
{
    /// <summary>
    /// 样式的默认设置
    /// </summary>
    public class hsControlStyleSkin
    {
        /// <summary>
        /// 该样式指向控件的名称
        /// </summary>
        public virtual List<string> ControlNameList
        {
            // Names of controls that take this style; null or missing means the style is never
            // matched. Skipped when values are cached.
            get { return null; }
        }

        #region 皮肤基本设置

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
            get
            {
                return null;
            }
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
        /// 必输状态下的前景色
        /// </summary>
        /// <returns></returns>
        public virtual Color? RequiredForeColor
        {
            get { return null; }
        }

        #endregion

        #region 新增属性


        /// <summary>
        /// 锁定ActiveEnable事件在重绘的过程中是否执行，解决控件在Load函数中初始化UseState="Disabled" 不生效的问题
        /// </summary>
        public virtual bool LockedActiveEnableChanged
        {
            get { return false; }
        }

        /// <summary>
        /// 是否显示阴影效果，暂仅应用到表格控件
        /// </summary>
        /// <returns></returns>
        public virtual bool ShowShadow
        {
            // Non-nullable, so true is always cached as this style's value.
            get { return true; }
        }

        /// <summary>
        /// 只读时的边框色
        /// </summary>
        /// <returns></returns>
        public virtual Color? BorderColorReadOnly
        {
            get { return null; }
        }

        /// <summary>
        /// 只读时的背景色
        /// </summary>
        /// <returns></returns>
        public virtual Color? BackColorReadOnly
        {
            get { return null; }
        }

        /// <summary>
        /// 核心组件下拉框专用 模糊查询状态
        /// </summary>
        public virtual int SearchMode
        {
            // Non-nullable; 0 is always cached and returned for controls in this style.
            get { return 0; }
        }

        /// <summary>
        /// 核心组件下拉框专用 是否开启拼音模糊查询
        /// </summary>
        public virtual bool EnablePinYin
        {
            get { return false; }
        }

        /// <summary>
        /// 核心组件下拉框专用 是否全选
        /// </summary>
        public virtual bool IsSelectAll
        {
            get { return true; }
        }

        /// <summary>
        /// 空时是否允许下拉
        /// </summary>
        public virtual bool AllowNullDropDown
        {
            get { return false; }
        }

        #endregion

    }
}
