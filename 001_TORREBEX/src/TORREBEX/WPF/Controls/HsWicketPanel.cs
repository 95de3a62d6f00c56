/*
 * Hosts dynamically created wicket controls on a templated Canvas inside a ScrollViewer and keeps
 * at most one of them active at a time. The constructor reads the wicket type paths and a layouts
 * directory from HsWicketHelper configuration. OpenWicket asks HsWicketHelper to build a wicket,
 * copies the open parameters onto it, adds it to the canvas and activates it. LocationWicket
 * places a wicket against the canvas edges or glues it to another wicket found by SorptionID.
 * Layouts are saved as XML files in the layouts directory, and restoring one goes back through
 * OpenWicket; the template must be applied first, because Canvas, ScrollViewer and Rectangle come
 * from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// A missing PART_Rectangle is replaced by a new Rectangle in CheckTemplateChild, but a missing
    /// PART_Content or PART_ScrollViewer leaves Canvas or ScrollViewer null.
    /// </summary>
    [TemplatePart(Name = "PART_Content", Type = typeof(Canvas))]
    [TemplatePart(Name = "PART_ScrollViewer", Type = typeof(ScrollViewer))]
    [TemplatePart(Name = "PART_Rectangle", Type = typeof(System.Windows.Shapes.Rectangle))]
    public class HsWicketPanel : Control
    {
        /// <summary>
        /// Backing field for ActivedWicket; in this code it changes only through the internal
        /// setter.
        /// </summary>
        HsWicket LastActivedWicket;                                                             // 最后一次被激活的微件
        public HsWicket ActivedWicket
        {
            get { return LastActivedWicket; }
            internal set
            {
                // Assigning the wicket that is already active returns early, so it is neither
                // deactivated nor notified again. Otherwise the old wicket is deactivated before
                // the new one is notified, and a null on either side is skipped by the ?. calls.
                if (LastActivedWicket == value) return;
                LastActivedWicket?.Deactive();
                LastActivedWicket = value;
                LastActivedWicket?.OnActived();
            }
        }

        /// <summary>
        /// Filled in the constructor by splitting the configured value on ';', then passed to
        /// HsWicketHelper.GetWicket whenever a wicket is created.
        /// </summary>
        string[] WicketTypePaths;
        /// <summary>
        /// Set from configuration, then from the application base directory, and can later be
        /// replaced through SetLayoutsDir; every layout file path is built from it.
        /// </summary>
        string LayoutsDir;

        

        // 初始画布宽度
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public double InitCanvasWidth { get; internal set; }

        // 上一次比例缩放的画布宽度
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public double LastScaleCanvasWidth { get; internal set; }

        // 画布宽度
        public double CanvasWidth { get { return Canvas.ActualWidth; } }

        // 初始画布高度
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public double InitCanvasHeight { get; internal set; }

        // 上一次比例缩放的画布高度
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public double LastScaleCanvasHeight { get; internal set; }

        // 画布高度
        public double CanvasHeight { get { return Canvas.ActualHeight; } }

        // 滚动视图
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ScrollViewer ScrollViewer { get; internal set; }

        // 画布
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Canvas Canvas { get; internal set; }

        // 设计空间
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public System.Windows.Shapes.Rectangle Rectangle { get; internal set; }

        // 微件集合
        public IEnumerable<HsWicket> WicketCollection
        {
            // Lazy sequence that rescans Canvas.Children on each enumeration, so callers such as
            // ResetWicketPanelSize walk the children again for each Count or Max call.
            get
            {
                // Before the template supplies a Canvas the sequence is empty. Canvas children
                // that are not HsWicket are skipped.
                if (Canvas != null)
                    foreach (var item in Canvas.Children)
                        if (item is HsWicket) yield return item as HsWicket;
            }
        }
        
        // 视图位置Left
        public double CurrentViewLeft { get { return ScrollViewer.ContentHorizontalOffset; } }
        

        // 视图位置Top
        public double CurrentViewTop { get { return ScrollViewer.ContentVerticalOffset; } }
        
        // 是否已经加载完毕
        bool IsInitLoadedFinished;

        // 获取已加载的微件
        public HsWicket getWicket(string id)
        {
            // Returns null when no wicket has the ID; OpenWicket rejects duplicate IDs, so at most
            // one match exists.
            return WicketCollection.FirstOrDefault(p => p.WicketID == id);
        }

        #region VisualStudio默认生成代码 和 构造函数

        /// <summary>
        /// Defaults to false, so resizing the panel does not rescale wickets unless this is turned
        /// on.
        /// </summary>
        public static readonly DependencyProperty IsSizeChangedScaleProperty = DependencyProperty.Register(
            "IsSizeChangedScale", typeof(bool), typeof(HsWicketPanel), new UIPropertyMetadata(false));
        [Description("获取或设置容器大小改变时面板是否按照比例缩放")]
        public bool IsSizeChangedScale
        {
            get { return (bool)GetValue(IsSizeChangedScaleProperty); }
            set { SetValue(IsSizeChangedScaleProperty, value); }
        }

        static HsWicketPanel()
        {
            // Makes WPF look up a default style keyed by this type, which is where the PART_
            // template elements come from.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(HsWicketPanel), new FrameworkPropertyMetadata(typeof(HsWicketPanel)));
        }

        public HsWicketPanel()
            : base()
        {
            WicketTypePaths = null;                                         // 大类目录文件
            LayoutsDir = null;                                              // 布局目录
            IsInitLoadedFinished = false;                                   // 是否完成初次加载
            // In the designer no configuration is read, so WicketTypePaths and LayoutsDir stay
            // null there.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                if (WicketTypePaths == null || WicketTypePaths.Length == 0)
                {
                    string typePathValue = HsWicketHelper.GetValue("WicketTypePaths");
                    // A missing or blank "WicketTypePaths" setting makes the constructor throw, so
                    // the control cannot be created at runtime without it.
                    if (string.IsNullOrWhiteSpace(typePathValue)) { throw new Exception("HS微件框架配置错误，没有配置大类目录配置文件路径!"); }
                    // For example "a;b" gives two paths, "a" and "b"; empty segments such as a
                    // trailing ';' are kept as empty strings.
                    WicketTypePaths = typePathValue.Split(';');
                }

                if (string.IsNullOrWhiteSpace(LayoutsDir)) LayoutsDir = HsWicketHelper.GetValue("LayoutsDir");
                // The base directory and "Layouts" are joined with no separator added between
                // them.
                if (string.IsNullOrWhiteSpace(LayoutsDir)) LayoutsDir = AppDomain.CurrentDomain.BaseDirectory + "Layouts";
            }
            FocusVisualStyle = null;
            Loaded += HsWicketPanel_Loaded;
            this.SizeChanged += HsWicketPanel_SizeChanged;
        }
        #endregion VisualStudio默认生成代码 和 构造函数

        #region 公共方法
        // 微件面板加载时初始化
        void HsWicketPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, for example when the control is re-added to the
            // visual tree; the flag keeps only the first size as the baseline.
            if (!IsInitLoadedFinished)
            {
                // The initial and last-scaled sizes both start at the first loaded size, and
                // ResetWicketScaleSize later divides by the last-scaled values.
                InitCanvasWidth = LastScaleCanvasWidth = this.ActualWidth;
                InitCanvasHeight = LastScaleCanvasHeight = this.ActualHeight;
                IsInitLoadedFinished = true;
            }
        }
       
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ScrollViewer = GetTemplateChild("PART_ScrollViewer") as ScrollViewer;
            Canvas = GetTemplateChild("PART_Content") as Canvas;
            // The fallback Rectangle is not part of the visual tree, but it lets
            // ResetWicketPanelSize set Width and Height without a null check.
            Rectangle = CheckTemplateChild<System.Windows.Shapes.Rectangle>("PART_Rectangle");
        }
        
        // 检查模板中元素是否存在，不存在则生成元素
        T CheckTemplateChild<T>(string tName) where T : FrameworkElement, new()
        {
            // Returns the named template child cast to T, or a new T when it is absent or of
            // another type.
            T t = this.GetTemplateChild(tName) as T;
            if (t == null) { t = new T(); }
            return t;
        }

        // 微件面板容器框架大小的重置
        public void ResetWicketPanelSize()
        {
            // With no wickets the design rectangle goes back to the first loaded size and the
            // horizontal bar is hidden; the vertical bar keeps its current visibility.
            if (WicketCollection.Count() == 0)
            {
                Rectangle.Height = this.InitCanvasHeight;
                Rectangle.Width = this.InitCanvasWidth;
                ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
            else
            {
                // Example: initial height 600, current height 700 and the lowest wicket bottom at
                // 800 give Rectangle.Height 800 and an Auto vertical bar. A bottom of 500 gives
                // NaN and a hidden bar.
                double maxBottom = WicketCollection.Max(p => p.Bottom);
                if (maxBottom > InitCanvasHeight || maxBottom > this.ActualHeight)
                {
                    Rectangle.Height = maxBottom;
                    ScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
                else
                {
                    // NaN is WPF's Auto size, so the rectangle stops forcing the scroll extent in
                    // this direction.
                    Rectangle.Height = double.NaN;
                    ScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }

                double maxRight = WicketCollection.Max(p => p.Right);
                if (maxRight > InitCanvasWidth || maxRight > this.ActualWidth)
                {
                    Rectangle.Width = maxRight;
                    ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
                else
                {
                    Rectangle.Width = double.NaN;
                    ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }
            }
        }

        public void ResetWicketScaleSize()
        {
            if (IsSizeChangedScale)
            {
                // Factors are relative to the last scaled size, not the initial one. Example: last
                // width 800 and new width 1000 give 1.25; after the update, shrinking back to 800
                // gives 0.8. If no size has been recorded yet, the divisor is 0 and the result is
                // infinity or NaN.
                double scaleX = this.ActualWidth / this.LastScaleCanvasWidth;
                double scaleY = this.ActualHeight / this.LastScaleCanvasHeight;
                foreach (var wicket in this.WicketCollection)
                {
                    wicket.SizeChangedScaleX = scaleX;
                    wicket.SizeChangedScaleY = scaleY;
                }
                // Moving the baseline forward makes every later factor cover only the change since
                // this resize.
                LastScaleCanvasWidth = this.ActualWidth;
                LastScaleCanvasHeight = this.ActualHeight;
            }
        }

        // 微件面板的容器大小发生变化时出发事件处理
        void HsWicketPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A resize only applies scaling here; scroll extents are recalculated only when
            // ResetWicketPanelSize is called.
            ResetWicketScaleSize();
        }

        #endregion 公共方法

        #region 微件开启,关闭,定位
        /// <summary>
        /// 打开微件
        /// </summary>
        /// <param name="dllName">微件所在程序集名称</param>
        /// <param name="classFullName">微件类的完整名字</param>
        /// <param name="wicketID">微件ID</param>
        /// <param name="innerParams">微件参数</param>
        public HsWicket OpenWicket(string dllName, string classFullName, string wicketID, params object[] innerParams)
        {
            return OpenWicket(new OpenWicketParam(dllName, classFullName, wicketID, innerParams));
        }

        public HsWicket OpenWicket(OpenWicketParam openWicketParam)
        {
            // The duplicate check runs before the wicket is created, which keeps the IDs on the
            // canvas unique for getWicket and GetConnectPoint.
            if (WicketCollection.Any<HsWicket>(p => p.WicketID == openWicketParam.WicketID))
            {
                throw new Exception(string.Format("container中已存在wicketID为{0}的微件", openWicketParam.WicketID));
            }
            // Creation is delegated to HsWicketHelper, using the assembly name, the class name and
            // the configured type paths.
            HsWicket wicket = HsWicketHelper.GetWicket(openWicketParam.DllName, openWicketParam.ClassFullName, WicketTypePaths);
            // A null or empty parameter array leaves the wicket's own InnerParams untouched.
            if (openWicketParam.InnerParams != null && openWicketParam.InnerParams.Length > 0) { wicket.InnerParams = openWicketParam.InnerParams; }
            wicket.WicketID = openWicketParam.WicketID;
            wicket.SorptionID = openWicketParam.SorptionID;
            wicket.DllName = openWicketParam.DllName;
            wicket.ClassFullName = openWicketParam.ClassFullName;
            wicket.OpenWicketParam = openWicketParam;
            // Canvas must already come from the template. The wicket is added to the canvas and
            // linked to this panel before Active runs.
            Canvas.Children.Add(wicket);            // 微件加入到当前容器
            wicket.WicketPanel = this;              // 容器的Panel设置为当前微件面板
            wicket.Active();                        // 微件激活
            return wicket;
        }
        
        /// <summary>
        /// Computes Left and Top from the ShowLocationMode; it reads the wicket's ActualWidth and
        /// ActualHeight, so the wicket needs a measured size first.
        /// </summary>
        internal void LocationWicket(HsWicket wicket, OpenWicketParam openWicketParam)
        {
            // 容器为画布模式
            double left = 0, top = 0;
            var showMode = openWicketParam.ShowLocationMode;
            string sorptionID = openWicketParam.SorptionID;
            SorptionDirection sorptionDirection = openWicketParam.SorptionDirection;
            switch (showMode)
            {
                case ShowLocationMode.Center:
                    // Example: a 1000x600 canvas and a 200x100 wicket give left 400 and top 250.
                    left = CanvasWidth / 2d - wicket.ActualWidth / 2d;
                    top = CanvasHeight / 2d - wicket.ActualHeight / 2d;
                    break;
                case ShowLocationMode.Left:
                    left = 0;
                    top = CanvasHeight / 2d - wicket.ActualHeight / 2d;
                    break;
                case ShowLocationMode.LeftTop:
                    left = 0;
                    top = 0;
                    break;
                case ShowLocationMode.Top:
                    left = CanvasWidth / 2d - wicket.ActualWidth / 2d;
                    top = 0;
                    break;
                case ShowLocationMode.RightTop:
                    left = CanvasWidth - wicket.ActualWidth;
                    top = 0;
                    break;
                case ShowLocationMode.Right:
                    left = CanvasWidth - wicket.ActualWidth;
                    top = CanvasHeight / 2d - wicket.ActualHeight / 2d;
                    break;
                case ShowLocationMode.RightBottom:
                    left = CanvasWidth - wicket.ActualWidth;
                    top = CanvasHeight - wicket.ActualHeight;
                    break;
                case ShowLocationMode.Bottom:
                    left = CanvasWidth / 2d - wicket.ActualWidth / 2d;
                    top = CanvasHeight - wicket.ActualHeight;
                    break;
                case ShowLocationMode.LeftBottom:
                    left = 0;
                    top = CanvasHeight - wicket.ActualHeight;
                    break;
                // Each direction calls GetConnectPoint twice, with mode 0 for left and mode 1 for
                // top, so AddGlue on the target runs twice per placement.
                case ShowLocationMode.RelativeWicket:
                    switch (sorptionDirection)
                    {
                        case SorptionDirection.Left:
                            left = GetConnectPoint(wicket, SorptionDirection.Left, 0);
                            top = GetConnectPoint(wicket, SorptionDirection.Left, 1);
                            break;
                        case SorptionDirection.Top:
                            left = GetConnectPoint(wicket, SorptionDirection.Top, 0);
                            top = GetConnectPoint(wicket, SorptionDirection.Top, 1);
                            break;
                        case SorptionDirection.Right:
                            left = GetConnectPoint(wicket, SorptionDirection.Right, 0);
                            top = GetConnectPoint(wicket, SorptionDirection.Right, 1);
                            break;
                        case SorptionDirection.Bottom:
                            left = GetConnectPoint(wicket, SorptionDirection.Bottom, 0);
                            top = GetConnectPoint(wicket, SorptionDirection.Bottom, 1);
                            break;
                    }
                    break;
            }
            // A mode or direction that matches no case leaves both values at 0, which places the
            // wicket at the canvas's top-left corner.
            wicket.Left = left;
            wicket.Top = top;
        }
        
        // 返回吸附微件的坐标或尺寸
        double GetConnectPoint(HsWicket wicket, SorptionDirection sorptionDirection, int mode)
        {
            // Mode 0 returns the X coordinate and any other mode returns Y. Example for Right:
            // target Left 100 and target width 200 give left 300, with top equal to the target's
            // Top.
            double val = 0;
            HsWicket findWicket = this.getWicket(wicket.SorptionID);
            if (findWicket == null)
            {
                // The wicket being placed is closed before the throw, so it is not left on the
                // canvas unplaced when its glue target is missing.
                CloseWicket(wicket);
                throw new Exception(string.Format("没有找到{0}的微件", wicket.SorptionID));
            }
            else
            {
                switch (sorptionDirection)
                {
                    case SorptionDirection.Left:
                        // Example: target Left 300 and placed wicket width 120 give left 180, so
                        // its right edge touches the target's left edge.
                        val = mode == 0 ? (findWicket.Left - wicket.ActualWidth) : findWicket.Top;
                        findWicket.AddGlue(wicket, SorptionDirection.Left);
                        break;
                    case SorptionDirection.Top:
                        val = mode == 0 ? findWicket.Left : findWicket.Top - wicket.ActualHeight;
                        findWicket.AddGlue(wicket, SorptionDirection.Top);
                        break;
                    case SorptionDirection.Right:
                        val = mode == 0 ? (findWicket.Left + findWicket.ActualWidth) : findWicket.Top;
                        findWicket.AddGlue(wicket, SorptionDirection.Right);
                        break;
                    case SorptionDirection.Bottom:
                        val = mode == 0 ? findWicket.Left : (findWicket.Top + findWicket.ActualHeight);
                        findWicket.AddGlue(wicket, SorptionDirection.Bottom);
                        break;
                }
            }
            return val;
        }
        #endregion 微件开启,关闭,定位

        #region 布局保存和打开
        // 设置保存布局的目录
        public void SetLayoutsDir(string url)
        {
            // A null or blank path is ignored and the current directory is kept.
            if (!string.IsNullOrWhiteSpace(url)) LayoutsDir = url;
        }

        // 得到所有保存的布局文件
        public List<WicketLayoutInfo> GetLayoutInfos()
        {
            // A missing directory yields an empty list instead of an exception.
            if (!Directory.Exists(LayoutsDir)) return new List<WicketLayoutInfo>();
            List<WicketLayoutInfo> lst = new List<WicketLayoutInfo>();
            string[] files = Directory.GetFiles(LayoutsDir);
            foreach (var item in files)
            {
                FileInfo file = new FileInfo(item);
                // The extension comparison is case-sensitive. Replace strips every occurrence of
                // the extension text from the name, so "plan.wicketLayout" becomes "plan".
                if (file.Extension != ".wicketLayout") continue;
                WicketLayoutInfo layInfo = new WicketLayoutInfo()
                {
                    Name = file.Name.Replace(file.Extension, null),
                    UpdateTime = file.LastWriteTime,
                };
                lst.Add(layInfo);
            }
            return lst;
        }

        // 保存布局
        public void SaveLayouts(string name)
        {
            // The directory is created on the first save.
            if (!Directory.Exists(LayoutsDir)) Directory.CreateDirectory(LayoutsDir);
            string fileName = name + ".wicketLayout";
            // The path is built with a backslash separator. FileMode.Create overwrites any
            // existing layout with the same name.
            string layoutPath = LayoutsDir + @"\" + fileName;
            HsWicketLayoutSerializer layout = HsWicketLayoutSerializer.Serialize(this);
            using (FileStream fs = new FileStream(layoutPath, FileMode.Create))
            {
                XmlSerializer xs = new XmlSerializer(typeof(HsWicketLayoutSerializer));
                xs.Serialize(fs, layout);
            }
        }

        // 删除保存的布局
        public void DeleteLayouts(string name)
        {
            if (Directory.Exists(LayoutsDir))
            {
                string fileName = name + ".wicketLayout";
                string layoutPath = LayoutsDir + @"\" + fileName;
                // A missing directory or file makes the delete a no-op.
                if (File.Exists(layoutPath)) File.Delete(layoutPath);
            }
        }

        // 打开布局
        public void OpenLayouts(string name, Func<string, object[]> setInnerParams = null)
        {
            string fileName = name + ".wicketLayout";
            string layoutPath = LayoutsDir + @"\" + fileName;
            // A missing file or Canvas returns before anything is cleared, so the current wickets
            // stay in place.
            if (!File.Exists(layoutPath)) return;
            if (Canvas == null) return;
            // Unlike CloseWicket, this removes every child, not only wickets, without calling
            // Destroy or changing ActivedWicket.
            Canvas.Children.RemoveRange(0, Canvas.Children.Count);
            using (FileStream fs = new FileStream(layoutPath, FileMode.Open))
            {
                XmlSerializer xs = new XmlSerializer(typeof(HsWicketLayoutSerializer));
                // DTD processing is prohibited and no resolver is set, so a layout file that
                // contains a DTD fails to deserialize with an exception.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                // A root that is not an HsWicketLayoutSerializer gives null, and the canvas then
                // stays empty.
                HsWicketLayoutSerializer layout = xs.Deserialize(XmlReader.Create(fs, settings)) as HsWicketLayoutSerializer;
                if (layout != null)
                {
                    // The callback makes the serializer recreate each wicket through OpenWicket,
                    // so the duplicate-ID check and activation apply to restored wickets too.
                    // setInnerParams, if given, supplies each wicket's InnerParams by its WicketID.
                    layout.WicketLayoutSerializationCallback += (s, arg) =>
                    {
                        // When setInnerParams is supplied, its result replaces InnerParams even if
                        // it is null or empty; OpenWicket then leaves the wicket's own InnerParams
                        // unchanged.
                        if (setInnerParams != null) arg.OpenWicketParam.InnerParams = setInnerParams(arg.OpenWicketParam.WicketID);
                        return Layout_WicketLayoutSerializationCallback(s, arg);
                    };
                    layout.Deserialize(this);
                }
            }
        }

        /// <summary>
        /// Lets each restored wicket go through the same creation path as a normal open.
        /// </summary>
        HsWicket Layout_WicketLayoutSerializationCallback(object sender, WicketLayoutSerializationCallbackEventArgs arg)
        {
            return this.OpenWicket(arg.OpenWicketParam);
        }
        #endregion 布局保存和打开

        #region 微件关闭
        // 关闭一个微件
        public void CloseWicket(string wicketID)
        {
            // An unknown ID removes nothing, but the panel size is still recalculated.
            HsWicket wicket = this.getWicket(wicketID);
            if (wicket != null) Canvas.Children.Remove(wicket);
            // The size is recalculated after removal so that the closed wicket no longer counts
            // toward the extents; Destroy runs last, once the wicket is off the canvas.
            this.ResetWicketPanelSize();
            if (wicket != null) wicket.Destroy();
        }

        // 关闭一个微件
        public void CloseWicket(HsWicket wicket)
        {
            // Closes by ID, so whichever wicket on the canvas currently holds that ID is removed.
            CloseWicket(wicket.WicketID);
        }
        #endregion 微件关闭
    }
}
