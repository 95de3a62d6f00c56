/*
 * Base class that a skin assembly derives from. SkinManager creates it by reflection, turns each
 * public property's object into a per-control table, and reads StyleDefaultList and CommDefault
 * separately. An override returns a subclass instance whose non-null values become the skin.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace TORREBEX.Controls.Helper
{
    /// <summary>
    /// 控件皮肤自定义基类(该类实项继承自控件皮肤父类，父类中定义所有控件和每个控件的属性)
    /// </summary>
    public class hsControlSkinBase
    {
        /// <summary>
        /// 通用默认设置
        /// </summary>
        internal virtual hsControlCommDefault CommDefault
        {
            // Because this property is internal, the public GetProperties scan skips it, and
            // SkinManager reads it only by direct access.
            get { return new hsControlCommDefault(); }
        }
        /// <summary>
        /// 样式默认设置
        /// </summary>
        public virtual List<hsControlStyleSkin> StyleDefaultList
        {
            get { return null; }
        }

        /// <summary>
        /// hsButton控件默认属性设计
        /// </summary>
        public virtual hsButtonSkin hsButtonDefault
        {
            get
            {
                return new hsButtonSkin();
            }
        }

        /// <summary>
        /// MessageBoxForm的默认属性设置
        /// </summary>
        public virtual MessageBoxFormSkin MessageBoxFormDefault
        {
            get
            {
                return new MessageBoxFormSkin();
            }
        }
    }

}
