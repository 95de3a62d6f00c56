/*
 * Static helpers for a WinForms control library: design-time detection, posting delegates to the
 * captured synchronization context, converting yyyyMMdd/HHmmss integers to dates and text,
 * comparing delimiter-separated lists, and reading attributes. It also creates a per-operator data
 * folder under the roaming ApplicationData folder, round-trips objects through XmlSerializer as
 * UTF-8 text, and reads host identifiers such as IPv4, MAC, CPU and disk IDs. Most methods are
 * independent, but IntToDateStr and IntToTimeStr go through IntToDate, and IPAddress goes through
 * IPv4. The only shared state is the design-mode cache.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TORREBEX.Controls.Helper
{
    public class ControlsHelper
    {
        /// <summary>
        /// Cached result of IsDesignMode; it is meaningful only once _calcDesignMode is true.
        /// </summary>
        static bool _isDesignMode = false;
        static bool _calcDesignMode = false;
        /// <summary>
        /// 判断是否为设计状态
        /// </summary>
        public static bool IsDesignMode()
        {
            // The first call decides the answer for the rest of the process, so later calls return
            // the cached value even if conditions change.
            if (_calcDesignMode)
                return _isDesignMode;

            var calcMode = false;
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                calcMode = true;
            else
            {
                // At run time the designer-host process can report Runtime usage mode, so the
                // process name is checked as a second test.
                if (System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToLower() == "devenv")
                    calcMode = true;
            }
            _isDesignMode = calcMode;
            _calcDesignMode = true;

            return _isDesignMode;
        }
        public static void UIInvoker(Action action)
        {
            // CreateOperation captures the calling thread's SynchronizationContext, and Post
            // queues the delegate to it without waiting. Called on a WinForms UI thread, the
            // action runs later on that thread. On a thread with no context, the default context
            // runs it on the thread pool. The other overloads differ only in capturing their
            // arguments in the closure.
            System.ComponentModel.AsyncOperationManager.CreateOperation(null).Post((arg) =>
            {
                action();
            }, null);
        }
        public static void UIInvoker<T1>(Action<T1> action, T1 t1)
        {
            System.ComponentModel.AsyncOperationManager.CreateOperation(null).Post((arg) =>
            {
                action(t1);
            }, null);
        }
        public static void UIInvoker<T1, T2>(Action<T1, T2> action, T1 t1, T2 t2)
        {
            System.ComponentModel.AsyncOperationManager.CreateOperation(null).Post((arg) =>
            {
                action(t1, t2);
            }, null);
        }
        public static void UIInvoker<T1, T2, T3>(Action<T1, T2, T3> action, T1 t1, T2 t2, T3 t3)
        {
            System.ComponentModel.AsyncOperationManager.CreateOperation(null).Post((arg) =>
            {
                action(t1, t2, t3);
            }, null);
        }
        public static void UIInvoker<T1, T2, T3, T4>(Action<T1, T2, T3, T4> action, T1 t1, T2 t2, T3 t3, T4 t4)
        {
            System.ComponentModel.AsyncOperationManager.CreateOperation(null).Post((arg) =>
            {
                action(t1, t2, t3, t4);
            }, null);
        }
        public static void UIInvoker<T1, T2, T3, T4, T5>(Action<T1, T2, T3, T4, T5> action, T1 t1, T2 t2, T3 t3, T4 t4, T5 t5)
        {
            System.ComponentModel.AsyncOperationManager.CreateOperation(null).Post((arg) =>
            {
                action(t1, t2, t3, t4, t5);
            }, null);
        }
        public static void UIInvoker<T1, T2, T3, T4, T5, T6>(Action<T1, T2, T3, T4, T5, T6> action, T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6)
        {
            System.ComponentModel.AsyncOperationManager.CreateOperation(null).Post((arg) =>
            {
                action(t1, t2, t3, t4, t5, t6);
            }, null);
        }
        public static void UIInvoker<T1, T2, T3, T4, T5, T6, T7>(Action<T1, T2, T3, T4, T5, T6, T7> action, T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6, T7 t7)
        {
            System.ComponentModel.AsyncOperationManager.CreateOperation(null).Post((arg) =>
            {
                action(t1, t2, t3, t4, t5, t6, t7);
            }, null);
        }
        public static void UIInvoker<T1, T2, T3, T4, T5, T6, T7, T8>(Action<T1, T2, T3, T4, T5, T6, T7, T8> action, T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6, T7 t7, T8 t8)
        {
            System.ComponentModel.AsyncOperationManager.CreateOperation(null).Post((arg) =>
            {
                action(t1, t2, t3, t4, t5, t6, t7, t8);
            }, null);
        }

        public static string IntToDateStr(int date)
        {
            // Time 0 pads to "000000", so only the date decides success; an invalid date gives
            // DateTime.MinValue formatted as text.
            return IntToDate(date, 0).ToString("yyyy-MM-dd");
        }
        public static string IntToTimeStr(int time)
        {
            // A fixed valid date is used so that only the time part decides the result.
            return IntToDate(20090109, time).ToString("HH:mm:ss");
        }

        public static DateTime IntToDate(int date, int time)
        {
            DateTime dt = DateTime.MinValue;
            // Negative inputs are clamped to 0, and the time is left-padded to six digits. For
            // example, time 93000 becomes "093000", which is 09:30:00. A date of 0 gives "0…" and
            // fails the exact parse.
            string datestr = (date < 0 ? 0 : date).ToString()
                        + (time < 0 ? 0 : time).ToString().PadLeft(6, '0');

            if (DateTime.TryParseExact(datestr, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out dt))
                return dt;
            // Any string that does not match the 14-digit pattern, such as a month of 13 or a time
            // of 250000, falls back to MinValue instead of throwing.
            return DateTime.MinValue;
        }

        public static string IntToDateStr(int date, int time)
        {
            return IntToDateStr(date, string.Empty, time, string.Empty);
        }
        public static string IntToDateStr(int date, string dateFormat, int time, string timeFormat)
        {
            string result = string.Empty;
            DateTime dt = DateTime.MinValue;

            // Date and time are parsed separately, so either part can be missing. A failed date
            // parse leaves result empty and the time is still appended.
            if (DateTime.TryParseExact(date.ToString(), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out dt))
                result = dt.ToString(string.IsNullOrEmpty(dateFormat) ? "yyyy-MM-dd" : dateFormat);

            // Time 0 is valid as 00:00:00, so a time is appended unless the padded value is out of
            // range or longer than six digits.
            if (DateTime.TryParseExact(time.ToString().PadLeft(6, '0'), "HHmmss", null, System.Globalization.DateTimeStyles.None, out dt))
                result += (result == string.Empty ? string.Empty : " ") + dt.ToString(string.IsNullOrEmpty(timeFormat) ? "HH:mm:ss" : timeFormat);

            return result;
        }

        /// <summary>
        /// 判断两个字符串拆分后是否相同
        /// </summary>
        public static bool ListEquals(string s1, string s2, char spl = ',')
        {
            if (s1 == s2) return true;
            if (s1 == null || s2 == null) return false;
            // Elements are not trimmed after splitting, so "a, b" yields " b" and does not match
            // "b".
            if (s1.Trim() == s2.Trim()) return true;

            var s1list = s1.Trim().Split(new char[] { spl }, StringSplitOptions.RemoveEmptyEntries);
            var s2list = s2.Trim().Split(new char[] { spl }, StringSplitOptions.RemoveEmptyEntries);

            // Equal counts plus mutual containment compare the lists as sets ignoring order.
            // Because duplicates are not counted, "a,a,b" and "a,b,b" compare as equal.
            if (s1list.Length != s2list.Length) return false;
            return s1list.All((p) => { return s2list.Contains(p); }) && s2list.All((p) => { return s1list.Contains(p); });
        }
        /// <summary>
        /// 取列表内容
        /// </summary>
        public static string[] GetStrList(string str, char spl = ',')
        {
            // A null str throws here, unlike the Contains helpers, which return false on null.
            return str.Trim().Split(new char[] { spl }, StringSplitOptions.RemoveEmptyEntries);
        }
        public static bool StringListContainsSub(string str, string sub, char spl = ',')
        {
            if (str == null || sub == null) return false;

            var strlist = str.Trim().Split(new char[] { spl }, StringSplitOptions.RemoveEmptyEntries);
            // Only sub is trimmed; list elements keep any surrounding spaces.
            if (strlist.Contains(sub.Trim())) return true;

            return false;
        }
        public static bool StringListContainsSub(string[] strlist, string sub)
        {
            if (strlist == null || sub == null || strlist.Length < 1) return false;
            return strlist.Contains(sub.Trim());
        }
        public static bool StringListContains(string str, string sub, char spl = ',')
        {
            if (str == null || sub == null) return false;

            var strlist = str.Trim().Split(new char[] { spl }, StringSplitOptions.RemoveEmptyEntries);
            var sublist = sub.Trim().Split(new char[] { spl }, StringSplitOptions.RemoveEmptyEntries);

            // Every element of sub must appear in str. An empty or delimiter-only sub therefore
            // gives true.
            foreach (var s in sublist)
            {
                if (!strlist.Contains(s))
                    return false;
            }
            return true;
        }
        public static bool StringListContains(string[] strlist, string[] sublist)
        {
            // Reference equality handles both-null and the same array; an empty sublist passes All
            // and returns true.
            if (strlist == sublist) return true;
            if (strlist == null || sublist == null) return false;

            return sublist.All((p) => { return strlist.Contains(p); });
        }
        /// <summary>
        /// 读取对象指定属性
        /// </summary>
        public static TAttribute[] AttributeListGet<TAttribute>(MemberInfo member, bool inherit = false) where TAttribute : System.Attribute
        {
            if (member == null) return new TAttribute[] { };
            var olist = member.GetCustomAttributes(typeof(TAttribute), inherit);
            if (olist == null || olist.Length < 1) return new TAttribute[] { };

            // GetCustomAttributes already filters by TAttribute, so the as cast does not produce
            // nulls for matching entries.
            return olist.Select((p) => { return p as TAttribute; }).ToArray();
        }
        /// <summary>
        /// 读取对象指定属性
        /// </summary>
        public static TAttribute AttributeGet<TAttribute>(MemberInfo member, bool inherit = false) where TAttribute : System.Attribute
        {
            if (member == null) return default(TAttribute);
            var olist = member.GetCustomAttributes(typeof(TAttribute), inherit);
            if (olist == null || olist.Length < 1) return default(TAttribute);

            // When several attributes match, the first one returned by reflection is taken.
            return olist.Select((p) => { return p as TAttribute; }).First();
        }

        /// <summary>
        /// 取当前用户的程序数据目录
        /// </summary>
        /// <param name="operatorNo">本地用户账号</param>
        public static DirectoryInfo ProgramDataDirectory(int operatorNo)
        {
            string AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Each operator number gets its own subfolder under a fixed path in the roaming
            // ApplicationData folder. The folder is created on first use and may throw if it
            // cannot be created.
            AppDataPath = System.IO.Path.Combine(AppDataPath, @"Alnonex\Homs3\Users", operatorNo.ToString());
            if (!Directory.Exists(AppDataPath))
                return Directory.CreateDirectory(AppDataPath);

            return new DirectoryInfo(AppDataPath);
        }

        /// <summary>
        /// 取当前用户的程序数据目录
        /// </summary>
        /// <param name="operatorNo">本地用户账号</param>
        public static string ProgramDataPath(int operatorNo)
        {
            string AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Resolves the same folder as ProgramDataDirectory, including creating it, but returns
            // only its full path.
            AppDataPath = System.IO.Path.Combine(AppDataPath, @"Alnonex\Homs3\Users", operatorNo.ToString());
            if (!Directory.Exists(AppDataPath))
                return Directory.CreateDirectory(AppDataPath).FullName;

            return new DirectoryInfo(AppDataPath).FullName;
        }

        public static string ObjectSerializeXml<T>(T obj)
        {
            using (var ms = new MemoryStream())
            {
                var xs = new XmlSerializer(typeof(T));
                xs.Serialize(ms, obj);
                // The stream is rewound after writing so the reader starts at the beginning.
                // Without this, ReadToEnd returns an empty string.
                ms.Seek(0, SeekOrigin.Begin);

                using (var sw = new StreamReader(ms, Encoding.UTF8))
                {
                    return sw.ReadToEnd();
                }
            }
        }
        public static T XmlDeserializeObject<T>(string xmlOfObject) where T : class
        {
            using (var ms = new MemoryStream())
            {
                using (var sw = new StreamWriter(ms, Encoding.UTF8))
                {
                    sw.Write(xmlOfObject);
                    // The flush moves buffered text into the stream before rewinding; otherwise
                    // the serializer would read an incomplete document.
                    sw.Flush();
                    ms.Seek(0, SeekOrigin.Begin);

                    var xs = new XmlSerializer(typeof(T));
                    // The as cast returns null if the deserialized object is not a T. Malformed
                    // XML throws InvalidOperationException.
                    return xs.Deserialize(ms) as T;
                }
            }
        }

        public static IPAddress IPv4()
        {
            foreach (IPAddress _IPAddress in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                // "InterNetwork" is the AddressFamily name for IPv4. The first such address in DNS
                // order is returned, or null if the host has none.
                if (_IPAddress.AddressFamily.ToString() == "InterNetwork")
                {
                    return _IPAddress;
                }
            }
            return null;
        }
        /// <summary>
        /// 获取本机IP地址
        /// </summary>
        public static string IPAddress()
        {
            var ip = IPv4();
            if (ip != null) return ip.ToString();

            return string.Empty;
        }
        /// <summary>
        /// 获取本机网卡的物理地址：第一块已连接、非回环网卡的地址，如 "001A2B3C4D5E"
        /// </summary>
        public static string Mac()
        {
            try
            {
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // The first adapter that is up and not loopback wins; the PhysicalAddress text
                    // is uppercase hex with no separators. Any exception, including one from
                    // enumeration, yields an empty string.
                    if (adapter.OperationalStatus == OperationalStatus.Up && adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        return adapter.GetPhysicalAddress().ToString();
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
        public static string GetHostName()
        {
            return Dns.GetHostName();
        }
        /// <summary>
        /// 获取第一个处理器的ID（WMI Win32_Processor.ProcessorId），取不到时返回空串
        /// </summary>
        public static string CpuID()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor"))
                {
                    foreach (ManagementObject mo in searcher.Get())
                        return mo["ProcessorId"].ToString().Trim();
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 获取第一块硬盘的序列号（WMI Win32_DiskDrive.SerialNumber），取不到时返回空串
        /// </summary>
        public static string HardDiskID()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_DiskDrive"))
                {
                    foreach (ManagementObject mo in searcher.Get())
                        return mo["SerialNumber"].ToString().Trim();
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
