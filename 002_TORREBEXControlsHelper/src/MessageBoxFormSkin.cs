/*
 * Defines the message box form's skin settings as virtual properties that all return null in the
 * base. A skin subclass overrides only the ones it sets, and SkinManager's reflection scan stores
 * only the non-null values.
 */
using System.Windows.Forms;
using System.Drawing;

namespace TORREBEX.Controls.Helper
{
    public class MessageBoxFormSkin
    {
        /// <summary>
        /// 窗体背景色
        /// </summary>
        public virtual Color? BackColor
        {
            get { return null; }
        }

        /// <summary>
        /// 设置窗体背景图片
        /// </summary>
        public virtual Image BackgroundImage
        {
            get { return null; }
        }

        /// <summary>
        /// 设置窗体的图标
        /// </summary>
        public virtual Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// 窗体标题栏是否显示图标
        /// </summary>
        public virtual bool? ShowIcon
        {
            get { return null; }
        }
       
    }
}
