/*
 * Holds a filter text, upper-cased at construction, with a position index that starts at -1. A
 * null filter string throws in the constructor.
 */
using System;
using System.Windows.Forms;

namespace TORREBEX.Controls.Helper
{
    #region 拼音过滤生成器

    public class PinYinFilterObject
    {
        public PinYinFilterObject(string filterString)
        {
            FilterString = filterString.ToUpper();
            FilterIndex = -1;
        }

        public string FilterString { get; set; }

        public int FilterIndex { get; set; }
    }
    #endregion
}
