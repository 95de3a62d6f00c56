using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 微件帮助类：读取应用程序配置，按程序集和类名创建微件。
    /// </summary>
    public static class HsWicketHelper
    {
        /// <summary>
        /// 读取应用程序配置文件 appSettings 中的值；没有该项时返回 null。
        /// </summary>
        /// <param name="key">配置项名称，如 WicketTypePaths、LayoutsDir</param>
        public static string GetValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// 在各大类目录中依次查找微件程序集，用无参构造函数创建其中指定类名的微件。
        /// </summary>
        /// <param name="dllName">微件所在程序集名称，可不带 .dll</param>
        /// <param name="classFullName">微件类的完整名字，须派生自 HsWicket</param>
        /// <param name="typePaths">大类目录，相对路径相对于应用程序目录</param>
        public static HsWicket GetWicket(string dllName, string classFullName, string[] typePaths)
        {
            string fileName = dllName;
            // Names ending in .dll or .exe are used as given, and any other name gets .dll. For
            // example, "Foo" becomes "Foo.dll" and "Foo.exe" stays as it is.
            if (!fileName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) && !fileName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                fileName += ".dll";
            // Directories are tried in order, and the first one holding the file decides. A
            // missing or wrong class there throws instead of moving on to later directories.
            foreach (string typePath in typePaths)
            {
                // An absolute directory replaces the base directory in Path.Combine.
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, typePath.Trim(), fileName);
                if (!File.Exists(path)) continue;

                // LoadFrom keeps the assembly loaded for the life of the AppDomain.
                Type type = Assembly.LoadFrom(path).GetType(classFullName);
                if (type == null || !typeof(HsWicket).IsAssignableFrom(type))
                    throw new HsException(string.Format("程序集{0}中没有微件类{1}", dllName, classFullName));
                // The type needs a public parameterless constructor; without one,
                // Activator.CreateInstance throws.
                return (HsWicket)Activator.CreateInstance(type);
            }
            throw new HsException(string.Format("大类目录中没有找到微件程序集{0}", dllName));
        }
    }
}
