using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace TORREBEX.Controls.Helper
{
    /// <summary>
    /// 拼音辅助类：汉字首字母词典
    /// </summary>
    public static partial class PinYin
    {
        #region 常量
        /// <summary>
        /// 嵌入的首字母数据：每行一个汉字，其后是它各读音的首字母（常用读音在前）
        /// </summary>
        private const string CharDictionaryResource = "TORREBEX.Controls.Helper.Resources.PinYinInitials.txt";
        #endregion

        #region 私有方法
        /// <summary>
        /// 初始化词典：从嵌入资源读取每个汉字的全部首字母（包含多音字）
        /// </summary>
        private static void InitCharDictionary()
        {
            Assembly assembly = typeof(PinYin).Assembly;
            // If no embedded resource has this name, the stream is null and the StreamReader
            // constructor throws.
            using (Stream stream = assembly.GetManifestResourceStream(CharDictionaryResource))
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Blank lines, and lines with a character but no initial, are skipped.
                    if (line.Length < 2)
                    {
                        continue;
                    }
                    // Every char after the first is an initial, so the line "XAB" gives X the
                    // initials A and B. A character listed twice keeps its last line.
                    _charDictionary[line[0]] = line.Substring(1).ToCharArray();
                }
            }
        }
        #endregion
    }
}
