/*
 * Matches typed text against the rows of a DataTable by expanding each string into every
 * combination of per-character alternatives. Each character is looked up in a shared dictionary,
 * filled once on first use under a lock, that maps it to an array of replacement characters;
 * characters without an entry stand for themselves. FilterDataSoruceByPiny expands the typed text,
 * wraps each cell of each row, and keeps a row when any expansion of any cell contains any
 * expansion of the typed text, ignoring case. Matching rows yield the distinct text of one chosen
 * column, in row order.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TORREBEX.Controls.Helper
{
    /// <summary>
    /// 拼音辅助类
    /// </summary>
    public static partial class PinYin
    {
        #region 静态变量
        /// <summary>
        /// Maps a character to the characters it may be replaced by; GetFirstPinyin reads it after
        /// Init has filled it.
        /// </summary>
        private static Dictionary<char, char[]> _charDictionary = null;
        private static object _locker = null;
        /// <summary>
        /// Becomes true once Init has run, even when loading threw.
        /// </summary>
        private static bool _isInit = false;
        #endregion

        #region 构造函数
        static PinYin()
        {
            // Presized for about 21000 entries so loading does not repeatedly grow the table.
            _charDictionary = new Dictionary<char, char[]>(21000);
            _locker = new Object();
            _isInit = false;
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 获取当前汉字拼音的全部组合（包含多音字）
        /// </summary>
        /// <param name="chinessStr"></param>
        /// <returns></returns>
        public static String[] GetFirstPinyin(this String chinessStr)
        {
            // The lock makes concurrent first callers run Init only once; later calls find _isInit
            // already set.
            lock (_locker)
            {
                if (!_isInit)
                {
                    Init();
                }
            }

            //有两个容器很重要呢
            //第一个容器放置 拆分每个汉字的每个多音字
            List<char[]> pyCharLists = new List<char[]>();
            foreach (char c in chinessStr)
            {
                //将汉字的多音字全部存储到List中去
                //循环遍历chiness 
                if (_charDictionary.ContainsKey(c))//验证字符串是否包含该键
                {
                    //将拼音的全部都赋代全局变量
                    pyCharLists.Add(_charDictionary[c]);// 找出指定字符的值
                }
                else
                {
                    // A character with no entry is its own single alternative, so letters and
                    // digits pass through unchanged.
                    pyCharLists.Add(new char[] { c });
                }
            }
            //第二个容器放置存储 合并每个汉字的每个多音字
            List<string> pyList = new List<string>();
            // Seed of one empty string: an empty input returns one empty string, and the result
            // size is the product of the alternative counts, e.g. two characters with 2 and 3
            // alternatives give 6 strings.
            pyList.Add(string.Empty);

            foreach (var pyChars in pyCharLists)
            {
                // Count is captured once per character, before its readings, so the combinations
                // added for one reading are not branched again by the next.
                int len = pyList.Count;
                // Example with alternatives {x,y} then {p}: from [""], j=0 gives ["x"] and j=1
                // adds "y"; for the next character, j=0 gives ["xp","yp"].
                for (int j = 0; j < pyChars.Length; j++)
                {
                    if (j == 0)
                    {
                        //顺序追加字符
                        //allow access to elements by their index.
                        for (int i = 0; i < pyList.Count; i++)
                        {
                            pyList[i] += pyChars[j].ToString();
                        }
                    }
                    else
                    {
                        // Each further alternative copies the first len strings, which end in this
                        // character's first alternative, and swaps that last character.
                        for (int i = 0; i < len; i++)
                        {
                            //追加分支字符
                            pyList.Add(pyList[i].Remove(pyList[i].Length - 1) + pyChars[j].ToString());
                        }
                    }
                }
            }

            return pyList.ToArray();


        }

        /// <summary>
        /// 数据源过滤
        /// </summary>
        /// <param name="chinessStr">需要过滤的字符串</param>
        /// <param name="dt">数据源</param>
        /// <param name="valueMenber">列名</param>
        /// <returns>过滤后的数据</returns>
        public static List<string> FilterDataSoruceByPiny(this string chinessStr, DataTable dt, string valueMenber)
        {
            // Values are kept unique, in the order their rows are first seen.
            List<string> filterResult = new List<string>();
            // Any exception ends filtering silently and returns the values collected so far.
            try
            {
                String[] arrFilter = GetFirstPinyin(chinessStr);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Every column of the row is tested, not only valueMenber.
                    if (ContainFilterStr(GetPinYinPairByRow(dt.Rows[i], dt.Columns.Count), arrFilter))
                    {
                        // Concatenating with "" turns a null or DBNull cell into an empty string.
                        string val = dt.Rows[i][valueMenber] + "";
                        if (!filterResult.Contains(val))
                        {
                            filterResult.Add(val);
                        }
                    }
                }
            }
            catch
            {
            }

            return filterResult;
        }


        /// <summary>
        /// 程序主要部分 
        /// </summary>
        /// <param name="lsFilterObj"></param>
        /// <param name="filterText"></param>
        /// <returns></returns>
        private static bool ContainFilterStr(List<PinYinFilterObject> lsFilterObj, string[] filterText)
        {
            bool isRet = false;
            // A null list, from a null row or a table with no columns, or an empty list means no
            // match.
            if (lsFilterObj == null || lsFilterObj.Count <= 0)
            {
                return isRet;
            }
            foreach (var filterObj in lsFilterObj)
            {
                // Columns with empty text, or whose FilterIndex lies past the end of their text,
                // are skipped.
                if (!string.IsNullOrEmpty(filterObj.FilterString) && filterObj.FilterIndex <= filterObj.FilterString.Length - 1)  //判断输入是否合理
                {
                    // GetFirstPinyin 获取当前汉字拼音全部的组合
                    //MinIndexof : 当全排序后取第一个包含输入字符串，的笔划的第一个最小值 放在一个 list 里
                    var filter = GetFirstPinyin(filterObj.FilterString).ToList();
                    var index = filterObj.FilterIndex; //注意
                    for (int i = 0; i < filterText.Length; i++)    //将过滤字符拆分
                    {
                        // A match by any typed combination counts for this column.
                        index = MinIndexof(filter, filterText[i]);
                        if (index >= 0)
                        {
                            // FilterIndex ends up holding the position from the last typed
                            // combination that matched, which need not be the smallest.
                            filterObj.FilterIndex = index;
                            isRet = true;
                        }
                    }
                    // Stops at the first matching column; later columns keep their FilterIndex
                    // unchanged.
                    if (isRet) break;
                }
            }

            return isRet;
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// Called only while _locker is held.
        /// </summary>
        private static void Init()
        {
            try
            {
                if (_isInit)//已经初始化过
                {
                    return;
                }
                // 核心一：初始化词典
                InitCharDictionary();
            }
            finally
            {
                // In finally, so a failing dictionary load still marks initialisation as done and
                // is not retried; lookups then see whatever was loaded.
                _isInit = true;
            }

        }

        /// <summary>
        /// 筛选出当前汉语拼音的第一个组合 MinIndexof(this List<string>  filter, string c)
        /// </summary>
        /// <param name="filter">当前汉字拼音的所有组合</param>
        /// <param name="c">字符串</param>
        /// <returns></returns>
        private static int MinIndexof(this List<string>  filter, string c)
        {
            // -1 means no combination contains c.
            int ret = -1;
            foreach (var str in filter)
            {
                // Both sides are upper-cased so case is ignored; an empty c matches at position 0.
                int idx = str.ToUpper().IndexOf(c.ToUpper());//IndexOf 返回指定的 Unicode 字符在此实例中第一个匹配项的索引。
                // Example: for ["xab","abc"] and "AB", the first string gives 1 and the second
                // lowers it to 0.
                if (ret == -1 && idx != -1)
                {
                    ret = idx;
                }
                else if (idx != -1 && idx < ret)
                {
                    ret = idx;
                }
            }
            return ret;
        }


        /// <summary>
        /// 获取拼音对
        /// DataSource:绑定的数据源
        /// DataRow:表的一行数据
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="columnCount"></param>
        /// <returns></returns>
        private static List<PinYinFilterObject> GetPinYinPairByRow(DataRow dr, int columnCount)
        {
            if (dr == null)
            {
                return null;
            }
            if (columnCount <= 0)
            {
                return null;
            }
            List<PinYinFilterObject> rtnList = new List<PinYinFilterObject>();
            for (int i = 0; i < columnCount; i++)
            {
                // Columns are taken in table order; null or DBNull cells become empty strings and
                // are later skipped by ContainFilterStr.
                rtnList.Add(new PinYinFilterObject(dr[i] + ""));
            }
            return rtnList;
        }
        #endregion

    }
}
