/*
 * Plain data holders for opening wicket windows and describing saved layouts. OpenWicketParam
 * carries what identifies a wicket (file name, class full name, ID), its constructor arguments and
 * its placement settings. The event args classes wrap either one such parameter set or a cancel
 * flag. WicketLayoutInfo pairs a layout name and time with its list of window IDs.
 */
using System;
using System.Collections.Generic;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// Openwicket的参数
    /// </summary>
    public class OpenWicketParam
    {
        /// <summary>
        /// Wicket的ID
        /// </summary>
        public string WicketID { get; private set; }

        /// <summary>
        /// Wicket所在的文件名
        /// </summary>
        public string DllName { get; private set; }

        /// <summary>
        /// Wicket的类名
        /// </summary>
        public string ClassFullName { get; private set; }

        /// <summary>
        /// wicket的构造函数的内部参数
        /// </summary>
        public object[] InnerParams { get; set; }

        /// <summary>
        /// Wicket显示区域的显示方式
        /// </summary>
        public ShowLocationMode ShowLocationMode { get; set; }

        /// <summary>
        /// Wicket吸附方向
        /// </summary>
        public SorptionDirection SorptionDirection { get; set; }

        /// <summary>
        /// 吸附到那个窗口
        /// </summary>
        public string SorptionID { get; set; }

        /// <summary>
        /// 是否打开布局
        /// </summary>
        public bool IsOpenLayout { get; set; }

        /// <summary>
        /// The three identity values can be set only here, since their setters are private; when no
        /// extra arguments are given, InnerParams becomes an empty array, not null.
        /// </summary>
        public OpenWicketParam(string dllName, string classFullName, string wicketID, params object[] innerParams)
        {
            this.WicketID = wicketID;
            this.DllName = dllName;
            this.ClassFullName = classFullName;
            this.InnerParams = innerParams;
        }
        /// <summary>
        /// This form leaves WicketID, DllName and ClassFullName null with no way to set them later,
        /// so only the public settable properties can be filled afterward.
        /// </summary>
        public OpenWicketParam()
        {
        }

    }
    /// <summary>
    /// Wicket布局数据
    /// </summary>
    public class WicketLayoutSerializationCallbackEventArgs : EventArgs
    {
        /// <summary>
        /// OpenWicket窗口的参数
        /// </summary>
        public OpenWicketParam OpenWicketParam { get; set; }

        public WicketLayoutSerializationCallbackEventArgs(OpenWicketParam openWicketParam)
        {
            // The reference is stored as given, so these args share the same OpenWicketParam
            // object rather than a copy, and null is accepted.
            this.OpenWicketParam = openWicketParam;
        }
    }
    /// <summary>
    /// Wicket的布局信息
    /// </summary>
    public class WicketLayoutInfo
    {
        /// <summary>
        /// 布局的名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 包含的窗口ID
        /// </summary>
        public List<string> WicketIDs { get; set; }

        /// <summary>
        /// 窗口数量
        /// </summary>
        public int WicketCount
        {
            // A null list counts as zero, so a layout never throws here: null gives 0, a list of
            // three IDs gives 3.
            get { return this.WicketIDs == null ? 0 : this.WicketIDs.Count; }
        }
    }

    public class ClosingWindowEventHandlerArgs : EventArgs
    {
        /// <summary>
        /// Starts false until a handler sets it.
        /// </summary>
        public bool Cancelled { get; set; }
    }
}
