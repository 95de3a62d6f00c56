/*
 * Loads a skin class from an assembly named by two user-level environment variables and flattens
 * its settings into lookup tables that controls query by control name and attribute name. The
 * static constructor resolves the assembly path and type name once, and the Skin singleton's
 * private constructor then calls InitStyle. InitStyle creates the skin by reflection and fills
 * three static dictionaries: per-control values, per-style values and common values. The two-key
 * indexer reads those tables in that priority order. Assigning CurrSkinPlan saves the new choice
 * to the environment variables, rebuilds the tables and notifies each Control that subscribed to
 * SkinChangeEvent on that control's UI thread.
 */
#region 皮肤管理实现
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;

namespace TORREBEX.Controls.Helper
{
    /// <summary>
    /// 皮肤管理
    /// </summary>
    /// <remarks>
    /// 默认皮肤应继承于HSUCF.Controls.Helper.hsControlSkinBase基类,并重写里面的默认属性
    /// </remarks>
    public class SkinManager
    {
        /// <summary>
        /// 皮肤初始化环境变量
        /// </summary>
        private const string ENVIRONMENT_PATH = @"HSControls";
        /// <summary>
        /// 皮肤名称环境变量
        /// </summary>
        private const string ENVIRONMENT_SKINNAME = @"SkinName";
        /// <summary>
        /// 皮肤库目录
        /// </summary>
        private const string SKIN_DIC = "Frame\\";
        /// <summary>
        /// 皮肤实例对象地址
        /// </summary>
        private static string _runPath = string.Empty;

        /// <summary>
        /// Maps a control name to that control's non-null attribute values; the control name is the
        /// skin property name with "Default" removed, so hsButtonDefault becomes the key hsButton.
        /// </summary>
        private static Dictionary<string, Dictionary<string, object>> _dicControlSkin = null;
        /// <summary>
        /// Maps each style class's type name to its non-null attribute values, leaving out
        /// ControlNameList.
        /// </summary>
        private static Dictionary<string, Dictionary<string, object>> _dicStyleSkin = null;
        /// <summary>
        /// Holds the non-null attribute values from the skin's CommDefault, which is the last
        /// fallback of the two-key indexer.
        /// </summary>
        private static Dictionary<string, object> _dicCommonSkin = null;

        /// <summary>
        /// The skin instance loaded by the last InitStyle; while it is null, the two-key indexer
        /// returns null for every key.
        /// </summary>
        private static hsControlSkinBase _controlSkinBase = null;

        /// <summary>
        /// Full type name of the skin class, read from the SkinName variable or set from
        /// CurrSkinPlan.
        /// </summary>
        private static string _skinName = string.Empty;
        /// <summary>
        /// 皮肤实例对象
        /// </summary>
        private static SkinManager _skin = null;
        /// <summary>
        /// 声明一个线程锁
        /// </summary>
        private static object _locker = new object();
        /// <summary>
        /// 判断是否是设计界面，默认是框架宿主设计界面，当计算是DEVENV进程时也是设计进程
        /// </summary>
        protected static bool DesignMode
        {
            // True under a designer host according to LicenseManager, or when the current process
            // name equals DEVENV ignoring case; either match alone is enough.
            get
            {
                bool designMode = false;
                //判断使用模式
                if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)//框架宿主模式
                {
                    designMode = true;
                }
                else if (Process.GetCurrentProcess().ProcessName.ToUpper().Equals("DEVENV"))// vs设计器 主进程名称
                {
                    designMode = true;
                }
                return designMode;
            }
        }
        /// <summary>
        /// 皮肤初始化
        /// </summary>
        static SkinManager()
        {
            // In design mode the stored path is used as it is; at run time only its tail from the
            // last Frame\ onward is kept and re-rooted under the startup folder.
            if (DesignMode)
            {
                _runPath = GetEnvironmentPath(ENVIRONMENT_TYPE.ENVIRONMENT_PATH);
            }
            else
            {
                string httpPath = GetEnvironmentPath(ENVIRONMENT_TYPE.ENVIRONMENT_PATH);
                if (httpPath != null && httpPath.Contains(SKIN_DIC))
                {
                    // Example: a stored C:\Dev\Frame\Blue.dll yields Frame\Blue.dll, so _runPath
                    // becomes StartupPath\Frame\Blue.dll. A path without Frame\ leaves _runPath
                    // empty, and then no skin loads.
                    string skinPath = httpPath.Substring(httpPath.LastIndexOf(SKIN_DIC));
                    _runPath = System.Windows.Forms.Application.StartupPath + @"\" + skinPath;
                }
            }
            // The skin type name is taken unchanged in both modes.
            _skinName = GetEnvironmentPath(ENVIRONMENT_TYPE.ENVIRONMENT_SKINNAME);
        }

        /// <summary>
        /// 将枚举类型转换为字符串
        /// </summary>
        /// <param name="environmenType">环境变量类型</param>
        /// <returns>对应的字符串</returns>
        private static string ConverntEnvironmentToStr(ENVIRONMENT_TYPE environmenType)
        {
            // Any value other than ENVIRONMENT_PATH falls back to the SkinName variable name.
            switch (environmenType)
            {
                case ENVIRONMENT_TYPE.ENVIRONMENT_PATH:
                    return ENVIRONMENT_PATH;
                case ENVIRONMENT_TYPE.ENVIRONMENT_SKINNAME:
                    return ENVIRONMENT_SKINNAME;
                default:
                    return ENVIRONMENT_SKINNAME;
            }
        }
        /// <summary>
        /// 将枚举类型转换为字符串
        /// </summary>
        /// <param name="str">枚举</param>
        /// <returns>对应的环境变量类型</returns>
        private static ENVIRONMENT_TYPE ConverntStrToEnvironment(string str)
        {
            // The reverse mapping; any unknown string yields ENVIRONMENT_SKINNAME.
            switch (str)
            {
                case ENVIRONMENT_PATH:
                    return ENVIRONMENT_TYPE.ENVIRONMENT_PATH;
                case ENVIRONMENT_SKINNAME:
                    return ENVIRONMENT_TYPE.ENVIRONMENT_SKINNAME;
                default:
                    return ENVIRONMENT_TYPE.ENVIRONMENT_SKINNAME;
            }
        }
        /// <summary>
        /// 通过dll和dll的带命名空间的全名生成反射type类型
        /// </summary>
        /// <param name="path">dll路径</param>
        /// <param name="type">类名</param>
        /// <returns>null-创建失败</returns>
        private static Type CreateType(string path, string type)
        {
            // Every failure ends in null rather than an exception, including a relative path that
            // Assembly.LoadFile rejects, a bad image, or a type that is not found.
            try
            {
                if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(type)) return null;
                if (!System.IO.File.Exists(path)) return null;
                Assembly obj = Assembly.LoadFile(path);
                if (obj == null) return null;
                // The type argument must be the namespace-qualified name; GetType returns null
                // when the assembly has no such type.
                return obj.GetType(type);
            }
            catch { return null; }
        }

        /// <summary>
        /// Cached skin type for this instance; the getter fills it lazily and the setter replaces
        /// it.
        /// </summary>
        private Type _currSkinPlan;
        /// <summary>
        /// 得到或设置当前的皮肤方案类型
        /// </summary>
        /// <remarks>
        /// 默认皮肤要继承于HSUCF.Controls.Helper.hsControlSkinBase皮肤基类
        /// </remarks>
        public Type CurrSkinPlan
        {
            get
            {
                try
                {
                    // The lazy read uses the raw environment values, not the startup-relative
                    // _runPath that the static constructor derives, so at run time the two can
                    // name different files.
                    if (_currSkinPlan == null)
                    {
                        //创建一个皮肤的起始位置
                        string path = GetEnvironmentPath(ENVIRONMENT_TYPE.ENVIRONMENT_PATH);
                        //皮肤的名称
                        string skinName = GetEnvironmentPath(ENVIRONMENT_TYPE.ENVIRONMENT_SKINNAME);

                        _currSkinPlan = CreateType(path, skinName);
                    }
                    return _currSkinPlan;
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                // A null plan clears the saved skin: both statics and both user variables become
                // empty, and InitStyle then loads nothing but still raises SkinChangeEvent.
                _currSkinPlan = value;
                if (_currSkinPlan == null || _currSkinPlan.Assembly == null)
                {
                    _runPath = "";
                    _skinName = "";

                    // The user-level environment writes run on a background task, so the setter
                    // does not wait for them; a GetEnvironmentPath call made right after may still
                    // see the old values.
                    Task.Factory.StartNew(() =>
                    {
                        SetEnvironment(ENVIRONMENT_TYPE.ENVIRONMENT_PATH, string.Empty);
                        SetEnvironment(ENVIRONMENT_TYPE.ENVIRONMENT_SKINNAME, string.Empty);
                    });
                }
                else
                {
                    // Assembly.Location is the file the type was loaded from, so the saved path
                    // points the static constructor at the same assembly on the next launch.
                    _runPath = _currSkinPlan.Assembly.Location;
                    _skinName = _currSkinPlan.FullName;

                    Task.Factory.StartNew(() =>
                    {
                        SetEnvironment(ENVIRONMENT_TYPE.ENVIRONMENT_PATH, _currSkinPlan.Assembly.Location);
                        SetEnvironment(ENVIRONMENT_TYPE.ENVIRONMENT_SKINNAME, _currSkinPlan.FullName);
                    });
                }
                // Runs on the caller's thread with triggerEvent true, so subscribers are notified
                // after the tables have been rebuilt.
                InitStyle(_runPath, _skinName);//刷新皮肤
            }
        }
        /// <summary>
        /// 设置当前皮肤环境变量
        /// </summary>
        /// <param name="environmenType">类型</param>
        /// <param name="value">值</param>
        public static void SetEnvironment(ENVIRONMENT_TYPE environmenType, string value)
        {
            // The User target keeps the value in the current user's profile, so it outlives the
            // process and is read by the static constructor on the next launch.
            Environment.SetEnvironmentVariable(ConverntEnvironmentToStr(environmenType), value, EnvironmentVariableTarget.User);
        }
        /// <summary>
        /// 得到当前设备的环境变量
        /// </summary>
        /// <param name="environmenType">类型</param>
        /// <returns>返回变量值</returns>
        public static string GetEnvironmentPath(ENVIRONMENT_TYPE environmenType)
        {
            // Returns null when the variable is unset; the static constructor checks for that
            // before using the path.
            return Environment.GetEnvironmentVariable(ConverntEnvironmentToStr(environmenType), EnvironmentVariableTarget.User);
        }

        /// <summary>
        /// 初始化带参数样式
        /// </summary>
        /// <param name="runPath">路径</param>
        /// <param name="skinName">皮肤名称</param>
        /// <param name="triggerEvent">是否触发皮肤改变事件</param>
        private void InitStyle(string runPath, string skinName, bool triggerEvent = true)
        {
            // Rebuilds every lookup table from scratch and, unless triggerEvent is false, notifies
            // subscribers even when loading fails or no skin is configured.
            try
            {
                if (_dicControlSkin == null)
                    _dicControlSkin = new Dictionary<string, Dictionary<string, object>>();
                if (_dicStyleSkin == null)
                    _dicStyleSkin = new Dictionary<string, Dictionary<string, object>>();
                if (_dicCommonSkin == null)
                    _dicCommonSkin = new Dictionary<string, object>();

                // Clearing before loading means a failed or skipped load leaves empty tables and a
                // null _controlSkinBase, so the indexer then returns null.
                _dicControlSkin.Clear();
                _dicStyleSkin.Clear();
                _dicCommonSkin.Clear();
                _controlSkinBase = null;

                //读取皮肤对象
                Type t = null;
                if (!string.IsNullOrEmpty(skinName) && !string.IsNullOrEmpty(runPath))
                    t = CreateType(runPath, skinName);
                if (t == null)
                    return;

                //读取皮肤
                object obj = System.Activator.CreateInstance(t);
                if (obj == null)
                    throw new Exception("皮肤对象为空，创建皮肤对象失败");

                // The type needs a public parameterless constructor and must derive from
                // hsControlSkinBase; any other type throws, and the exception leaves InitStyle
                // after the finally block has notified subscribers.
                hsControlSkinBase skinBase = obj as hsControlSkinBase;
                if (skinBase == null)
                    throw new Exception("皮肤对象转换为空，皮肤对象应继承于Controls.Helper.hsControlSkinBase");

                _controlSkinBase = skinBase;

                #region 读取通用设置

                //1.设置通用属性
                if (skinBase.CommDefault != null)
                {
                    // Only public instance properties are returned and only non-null values are
                    // stored, so an attribute left at its null base value falls through to the
                    // next lookup tier.
                    PropertyInfo[] infos = skinBase.CommDefault.GetType().GetProperties().ToList().ToArray();
                    foreach (PropertyInfo info in infos)
                    {
                        if (!_dicCommonSkin.ContainsKey(info.Name))
                        {
                            object commonValue = info.GetValue(skinBase.CommDefault, null);
                            if (commonValue != null)
                            {
                                _dicCommonSkin.Add(info.Name, commonValue);
                            }
                        }
                    }
                }

                #endregion

                #region 读取控件样式皮肤设置

                // CommDefault is internal, so this public property scan never returns it; it is
                // read only in the block above.
                PropertyInfo[] skinBaseInfos = skinBase.GetType().GetProperties().ToList().ToArray();
                foreach (PropertyInfo info in skinBaseInfos)
                {
                    // StyleDefaultList is expanded into one table per style object instead of
                    // being treated as a control skin.
                    if (info.Name == "StyleDefaultList")
                    {
                        if (skinBase.StyleDefaultList != null)
                        {
                            foreach (hsControlStyleSkin p in skinBase.StyleDefaultList)
                            {
                                Dictionary<string, object> control = new Dictionary<string, object>();
                                PropertyInfo[] styleInfos = p.GetType().GetProperties().ToList().ToArray();
                                foreach (PropertyInfo info2 in styleInfos)
                                {
                                    // ControlNameList only decides which controls a style applies
                                    // to and is read directly by the indexer, so it is not stored
                                    // as an attribute.
                                    if (info2.Name == "ControlNameList")
                                    {
                                        continue;
                                    }
                                    if (!control.ContainsKey(info2.Name))
                                    {
                                        object value = info2.GetValue(p, null);
                                        // Non-nullable properties such as ShowShadow box to a
                                        // value and are never null, so a style's values for them
                                        // are always stored.
                                        if (value != null)
                                            control.Add(info2.Name, value);
                                    }
                                }
                                // Two styles with the same type name make Add throw, which stops
                                // the load.
                                _dicStyleSkin.Add(p.GetType().Name, control);
                            }
                        }
                    }
                    else if (!_dicControlSkin.ContainsKey(info.Name))
                    {
                        object skinC = info.GetValue(skinBase, null);
                        if (skinC != null)
                        {
                            Dictionary<string, object> control = new Dictionary<string, object>();
                            PropertyInfo[] subInfos = skinC.GetType().GetProperties().ToList().ToArray();
                            foreach (PropertyInfo subOnfo in subInfos)
                            {
                                if (!control.ContainsKey(subOnfo.Name))
                                {
                                    object value = subOnfo.GetValue(skinC, null);
                                    if (value != null)
                                        control.Add(subOnfo.Name, value);
                                }
                            }
                            // Replace drops every "Default" in the name, so MessageBoxFormDefault
                            // is stored as MessageBoxForm and must be queried under that name.
                            _dicControlSkin.Add(info.Name.Replace("Default", ""), control);
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                //2.触发皮肤更改事件
                if (triggerEvent && SkinChangeEvent != null)
                {
                    //只通知皮肤改变事件涉及到的窗体重绘
                    Delegate[] ds = SkinChangeEvent.GetInvocationList();
                    // Only handlers whose target is a Control are called; a static handler, or one
                    // on an object that is not a control, is skipped.
                    foreach (SkinChangeHandle item in ds)
                    {
                        try
                        {
                            #region 映射到control对象

                            Control c = item.Target as Control;
                            if (c == null) continue;

                            #endregion

                            #region 触发皮肤更改事件

                            // Invoke blocks until the handler has run on the control's UI thread,
                            // so handlers run one after another in subscription order.
                            if (c.InvokeRequired)
                            {
                                c.Invoke(item);
                            }
                            else
                            {
                                // On the UI thread, the handler is run there at once.
                                item();
                            }

                            #endregion
                        }
                        catch (Exception ex)
                        {
                            ex.ToString();// 不处理异常，第三方控件开发者可能会存在修改皮肤后抛出异常
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handlers should be instance methods of controls, because InitStyle calls only those
        /// whose target is a Control.
        /// </summary>
        public event SkinChangeHandle SkinChangeEvent;
        /// <summary>
        /// 单例模式中使用双重锁机制完成线程同步
        /// </summary>
        private SkinManager()
        {
            // Passes false so building the singleton loads the skin without notifying; a new
            // instance has no subscribers yet anyway.
            InitStyle(_runPath, _skinName, false);
        }
        /// <summary>
        /// 皮肤实例对象
        /// </summary>
        public static SkinManager Skin
        {
            get
            {
                // Every read takes the lock, so only one instance is ever created even when
                // several threads ask at once.
                lock (_locker)
                {
                    if (_skin == null)
                    {
                        // The first access runs the static constructor beforehand, so _runPath and
                        // _skinName are already resolved here.
                        _skin = new SkinManager();
                    }
                    return _skin;
                }
            }
        }

        /// <summary>
        /// 根据key读取设置，当前始终返回null
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object this[string key]
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// 获取指定控件的指定属性的值,当在指定控件不存在该属性时返回默认属性，默认属性也不存在时返回null
        /// </summary>
        /// <param name="name">控件名称</param>
        /// <param name="attribute">属性名称</param>
        /// <returns>返回属性指定在皮肤定义里设置的属性值</returns>
        public object this[string name, string attribute]
        {
            // Looks a value up in three tiers and returns the first non-null hit. Example: if the
            // skin's hsButtonDefault sets BackColorNormal, then this["hsButton",
            // "BackColorNormal"] returns it from the control table; if that property is left null,
            // the style tier and then the common tier are tried.
            get
            {
                try
                {
                    if (_controlSkinBase == null) return null;

                    if (_dicControlSkin == null)
                    {
                        _dicControlSkin = new Dictionary<string, Dictionary<string, object>>();
                    }

                    #region 优先读取指定特定控件

                    if (_dicControlSkin.ContainsKey(name))
                    {
                        Dictionary<string, object> clist = _dicControlSkin[name];
                        if (clist != null && clist.ContainsKey(attribute))
                            return clist[attribute];
                    }

                    #endregion

                    #region 二次读取指定类型的样式

                    // Styles are checked in list order, and the first one whose ControlNameList
                    // contains the name decides this tier; if it lacks the attribute, the loop
                    // stops and no later style is tried.
                    if (_controlSkinBase.StyleDefaultList != null)
                    {
                        foreach (hsControlStyleSkin p in _controlSkinBase.StyleDefaultList)
                        {
                            if (p.ControlNameList != null && p.ControlNameList.Contains(name))
                            {
                                // Matches the type-name key that InitStyle stored for this style.
                                string key = p.GetType().Name.Replace(p.GetType().Namespace + ".", "");
                                if (!_dicStyleSkin.ContainsKey(key) || !_dicStyleSkin[key].ContainsKey(attribute) || _dicStyleSkin[key][attribute] == null)
                                    break;
                                else
                                    return _dicStyleSkin[key][attribute];
                            }
                        }
                    }

                    #endregion

                    #region 最后读取通用属性
                    // The common tier is consulted only when the skin's CommDefault is non-null.
                    if (_controlSkinBase.CommDefault != null)
                    {
                        if (_dicCommonSkin.ContainsKey(attribute))
                        {
                            if (_dicCommonSkin[attribute] != null)
                            {
                                return _dicCommonSkin[attribute];
                            }
                        }
                    }
                    #endregion
                    return null;//最终不存在该属性，则返回null
                }
                catch
                {
                    // Any exception during the lookup yields null instead of reaching the calling
                    // control.
                    return null;
                }
            }
        }
    }
    #endregion
}
