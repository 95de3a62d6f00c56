/*
 * Finds AssetsInfoGather.dll under the application base directory, loads it, creates its
 * AssetsInfoGather.StatBootstrapper type, and keeps that instance and a table of its methods by
 * name. All of this state is static and is built once by the type initializer. The singleton then
 * forwards calls by reflection: RegisterServer passes a domain and token, GatherAsync adds time,
 * IP and port entries before sending, and ReportWithLocation first merges in the pairs stored by
 * SetCurrentLocation. If the assembly, type or instance is missing, the method table stays empty
 * and every forwarding call returns without doing anything.
 */
namespace TORREBEX.WPF.Controls
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// HS统计引导程序
    /// </summary>
    public sealed class ControlsStatBootstrapper
    {
        /// <summary>
        /// 统计信息收集的程序集
        /// </summary>
        private static readonly string AssetsInfoGatherAssemblyName = "AssetsInfoGather.dll";

        /// <summary>
        /// 统计信息引导程序类型
        /// </summary>
        private static Dictionary<string, MethodInfo> bootstraperMethods = null;

        /// <summary>
        /// 注册统计服务器
        /// </summary>
        private static readonly string RegisterServerMethodName = "RegisterServer";

        /// <summary>
        /// 收集信息
        /// </summary>
        private static readonly string GatherAsyncMethodName = "GatherAsync";

        /// <summary>
        /// 统计信息引导程序
        /// </summary>
        private static object statBootstrapperInstance = null;

        /// <summary>
        /// 统计信息项目
        /// </summary>
        private static Dictionary<string, string> currentLocationArgs = new Dictionary<string, string>();

        /// <summary>
        /// 统计引导程序
        /// </summary>
        private static ControlsStatBootstrapper bootstrapper = null;

        /// <summary>
        /// 获取统计引导程序
        /// </summary>
        /// <value>统计引导程序</value>
        public static ControlsStatBootstrapper Bootstrapper
        {
            get
            {
                return bootstrapper;
            }
        }

        /// <summary>
        /// 初始化控件统计类
        /// </summary>
        private ControlsStatBootstrapper()
        {
        }
        
        /// <summary>
        /// 初始化类型
        /// </summary>
        static ControlsStatBootstrapper()
        {
            // 初始化类型
            ControlsStatBootstrapper.bootstrapper = new ControlsStatBootstrapper();
            // The table must exist before InitBootstrapper runs, because InitBootstrapper fills
            // it; the forwarding methods rely on it never being null.
            ControlsStatBootstrapper.bootstraperMethods = new Dictionary<string, MethodInfo>();
            // Any failure inside is swallowed, so loading this type never throws because of the
            // statistics assembly.
            InitBootstrapper();   
        }
        
        /// <summary>
        /// Search the specified directory path. Search程序的目录
        /// </summary>
        /// <returns>The search.</returns>
        /// <param name="path">Path.</param>
        /// <param name="fileName">File name.</param>
        private static string Search(string path, string fileName)
        {   
            // Depth-first search that returns the first entry whose file name equals fileName
            // exactly, in the order GetFileSystemEntries lists them; the match may be a file or a
            // directory. It returns an empty string when nothing matches or the directory cannot
            // be listed.
            try
            {
                string[] entries = Directory.GetFileSystemEntries(path);
                foreach (string entryPath in entries)
                {
                    try
                    {
                        if (Path.GetFileName(entryPath) == fileName)
                        {
                            return entryPath;
                        }
                        else if ((File.GetAttributes(entryPath) & FileAttributes.Directory) == FileAttributes.Directory)
                        {
                            // A nested miss returns an empty string, so the loop moves on to the
                            // next sibling entry instead of ending the search.
                            string destPath = Search(entryPath, fileName);
                            if (!string.IsNullOrEmpty(destPath))
                            {
                                return destPath;
                            }
                        }
                    }
                    catch
                    {   
                        // An exception on any entry, for example reading its attributes, ends the
                        // search at this level with an empty result, and the remaining entries are
                        // not checked.
                        return string.Empty;
                    }
                }
            
                return string.Empty;
            }
            catch
            {   
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Inits the bootstrapper.初始化AssetsInfoGather.dll统计组件
        /// </summary>
        private static void InitBootstrapper()
        { 
            try
            {   
                // The search covers the base directory and every subdirectory below it, so its
                // cost grows with the size of the install tree.
                string rootDirectoryPath = AppDomain.CurrentDomain.BaseDirectory;

                // 搜索控件组件库程序的路径
                string assetsGatherAssemblyPath = Search(rootDirectoryPath, AssetsInfoGatherAssemblyName);
                if (string.IsNullOrEmpty(assetsGatherAssemblyPath))
                {
                    return;
                }

                // 初始化计统信息引导程序实例并加载程序集统计功开关
                Type statBootstrapperType = Assembly.LoadFile(assetsGatherAssemblyPath).GetType(string.Format("{0}.{1}", "AssetsInfoGather", "StatBootstrapper"));
                // The type name is fixed as AssetsInfoGather.StatBootstrapper; a missing type
                // leaves the method table empty.
                if (statBootstrapperType == null)
                {
                    return;
                }

                // Activator.CreateInstance needs a public parameterless constructor; if it throws,
                // the catch below leaves the table empty.
                statBootstrapperInstance = Activator.CreateInstance(statBootstrapperType);
                if (statBootstrapperInstance == null)
                {
                    return;
                }

                // GetMethods returns public instance and static methods, including those inherited
                // from object.
                MethodInfo[] methods = statBootstrapperType.GetMethods();
                foreach (MethodInfo eachMethod in methods)
                {  
                    // Keys are method names only, so for an overloaded name the first overload
                    // returned is kept and later ones are skipped.
                    if (!bootstraperMethods.ContainsKey(eachMethod.Name))
                    {
                        bootstraperMethods.Add(eachMethod.Name, eachMethod);
                    }
                }
            }
            catch (Exception)
            {   
            }
        }
        
        /// <summary>
        /// 在平台中，不能通过反射的方法加载程序集，因为程序集会在不同的AppDomain中载入，因此采用内嵌修改，并在引导程序初始后本方法进行传递
        /// </summary>
        /// <param name="statBootstrapper">程序集中统计引导程序实例</param>
        public void RegisterStatBootstrapper(object statBootstrapper)
        {
            // This replaces only the target object; the method table still comes from the type
            // found at type initialization, so forwarding works only if that table was filled and
            // the new object's type has those methods.
            statBootstrapperInstance = statBootstrapper;
        }

        /// <summary>
        /// Registers the server.统计服务器注册
        /// </summary>
        /// <param name="domain">Domain.</param>
        /// <param name="token">Token.</param>
        public void RegisterServer(string domain, string token)
        {   
            if (!bootstraperMethods.ContainsKey(RegisterServerMethodName))
            {
                return;
            }

            // Both arguments are passed positionally, so the target's RegisterServer must take two
            // string-compatible parameters. An exception thrown inside it reaches the caller
            // wrapped in a TargetInvocationException.
            bootstraperMethods[RegisterServerMethodName].Invoke(statBootstrapperInstance, new object[] { domain, token });
        }

        /// <summary>
        /// Gathers the async.统计在统计类中收集所有计数值后统一发送，在方法中不需传入统计序号或计数值
        /// </summary>
        /// <param name="args">Arguments.</param>
        internal void ReportWithLocation(Dictionary<string, string> args)
        {
            // Nothing is sent when the target has no GatherAsync method, so a missing statistics
            // assembly makes this call do nothing.
            if (!bootstraperMethods.ContainsKey(GatherAsyncMethodName))
            {
                return;
            }

            if (args != null && args.Count > 0)
            {      
                // The caller's dictionary is changed in place. Dictionary.Add throws on a key that
                // already exists, so args must not already contain any key stored by
                // SetCurrentLocation.
                if (currentLocationArgs != null)
                {   
                    foreach (KeyValuePair<string, string> eachLocation in currentLocationArgs)
                    {
                        args.Add(eachLocation.Key, eachLocation.Value);
                    }
                }
 
                // A null or empty args sends nothing, even when location pairs are stored.
                bootstraperMethods[GatherAsyncMethodName].Invoke(statBootstrapperInstance, new object[] { args });
            }
        }
        
        /// <summary>
        /// 设置当前运行位置(设置获取到的附加信息)
        /// </summary>
        /// <param name="args">需要设置的参数</param>
        public void SetCurrentLocation(Dictionary<string, string> args)
        {   
            // Each call replaces the whole stored set; passing null or an empty dictionary clears
            // it.
            if (currentLocationArgs != null)
            {
                currentLocationArgs.Clear(); 
            }
            
            if (args != null && args.Count > 0)
            {   
                if (currentLocationArgs == null)
                {
                    currentLocationArgs = new Dictionary<string, string>();
                }
            
                foreach (KeyValuePair<string, string> value in args)
                {
                    // Keys from args are unique already, so Add cannot hit a duplicate here after
                    // the Clear above.
                    currentLocationArgs.Add(value.Key, value.Value);
                }
            }
        }
        
        /// <summary>
        /// Gathers the async.统计在统计类中收集所有计数值后统一发送，在方法中不需传入统计序号或计数值
        /// </summary>
        /// <param name="args">Arguments.</param>
        public void GatherAsync(Dictionary<string, string> args)
        {   
            if (!bootstraperMethods.ContainsKey(GatherAsyncMethodName))
            {
                return;
            }

            // Unlike ReportWithLocation, a null args still sends a report that holds only the
            // three fields added below.
            if (args == null)
            {
                args = new Dictionary<string, string>();
            }

            // These Add calls throw if args already has any of these three keys. Stored location
            // pairs are not merged here.
            args.Add("AssetsTime", AssetsInfoGather.Instance.Time.ToString());
            args.Add("AssetsIP", AssetsInfoGather.Instance.IP);
            args.Add("AssetsPort", AssetsInfoGather.Instance.Port.ToString());

            bootstraperMethods[GatherAsyncMethodName].Invoke(statBootstrapperInstance, new object[] { args });
        }
    }
}
