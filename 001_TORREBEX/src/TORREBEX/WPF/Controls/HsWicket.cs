using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 微件：微件面板画布上的一个类窗体元素，由面板按程序集和类名打开。
    /// 派生类作为具体微件，由 HsWicketHelper 以无参构造函数创建。
    /// </summary>
    public class HsWicket : UserControl
    {
        #region 字段
        // 吸附在本微件上的微件及其方向
        readonly List<KeyValuePair<HsWicket, SorptionDirection>> glues = new List<KeyValuePair<HsWicket, SorptionDirection>>();
        // 是否已经按打开参数定位
        bool located;
        /// <summary>
        /// Both scales start at 1, so a wicket the panel has not scaled keeps its position and
        /// size.
        /// </summary>
        double sizeChangedScaleX = 1;
        double sizeChangedScaleY = 1;
        #endregion 字段

        #region 属性
        // 微件ID
        public string WicketID { get; internal set; }

        // 吸附的微件ID
        public string SorptionID { get; internal set; }

        // 微件所在程序集名称
        public string DllName { get; internal set; }

        // 微件类的完整名字
        public string ClassFullName { get; internal set; }

        // 微件参数
        public object[] InnerParams { get; internal set; }

        // 打开微件的参数
        public OpenWicketParam OpenWicketParam { get; internal set; }

        // 所在的微件面板
        public HsWicketPanel WicketPanel { get; internal set; }

        // 在画布上的位置Left。移动时吸附在本微件上的微件随之移动
        public double Left
        {
            get
            {
                // An unset Canvas.Left (NaN) places the element at 0.
                double left = Canvas.GetLeft(this);
                return double.IsNaN(left) ? 0 : left;
            }
            set
            {
                Canvas.SetLeft(this, value);
                // Each glued wicket's Left setter runs its own UpdateGlues, so a chain of glued
                // wickets moves together.
                UpdateGlues();
            }
        }

        // 在画布上的位置Top
        public double Top
        {
            get
            {
                double top = Canvas.GetTop(this);
                // An unset Canvas.Top (NaN) places the element at 0, the same as Left.
                return double.IsNaN(top) ? 0 : top;
            }
            set
            {
                Canvas.SetTop(this, value);
                UpdateGlues();
            }
        }

        // 右边缘位置
        public double Right { get { return Left + ActualWidth; } }

        // 下边缘位置
        public double Bottom { get { return Top + ActualHeight; } }

        /// <summary>
        /// 面板按比例缩放时的横向比例：Left 和宽度乘以该值。Left is changed without moving the
        /// glued wickets, since each of them is scaled by the panel too.
        /// </summary>
        public double SizeChangedScaleX
        {
            get { return sizeChangedScaleX; }
            set
            {
                sizeChangedScaleX = value;
                // Left is read before the new value is set. For example, Left 100 with scale 1.5
                // becomes 150.
                Canvas.SetLeft(this, Left * value);
                // Before the first layout pass ActualWidth is 0, so the size is left unset instead
                // of being fixed at 0. Once measured, a width of 200 at scale 1.5 becomes 300.
                if (ActualWidth > 0) Width = ActualWidth * value;
            }
        }

        // 面板按比例缩放时的纵向比例：Top 和高度乘以该值
        public double SizeChangedScaleY
        {
            get { return sizeChangedScaleY; }
            set
            {
                sizeChangedScaleY = value;
                Canvas.SetTop(this, Top * value);
                if (ActualHeight > 0) Height = ActualHeight * value;
            }
        }

        /// <summary>
        /// IsActived is read-only outside this class, because only the holder of this key can set
        /// it. That happens in OnActived and Deactive.
        /// </summary>
        static readonly DependencyPropertyKey IsActivedPropertyKey = DependencyProperty.RegisterReadOnly(
            "IsActived", typeof(bool), typeof(HsWicket), new PropertyMetadata(false));
        public static readonly DependencyProperty IsActivedProperty = IsActivedPropertyKey.DependencyProperty;

        // 是否为面板上激活的微件
        public bool IsActived
        {
            get { return (bool)GetValue(IsActivedProperty); }
        }
        #endregion 属性

        #region 构造函数
        static HsWicket()
        {
            // The default style is looked up under HsWicket. Derived wickets that do not override
            // this metadata use the same style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsWicket), new FrameworkPropertyMetadata(typeof(HsWicket)));
        }

        public HsWicket()
        {
            // 点击微件即激活
            PreviewMouseLeftButtonDown += (s, e) => Active();
            // A glued wicket follows this one's edge when its size changes.
            SizeChanged += (s, e) => UpdateGlues();
        }
        #endregion 构造函数

        #region 方法
        /// <summary>
        /// 激活微件：置于最上层，成为面板的激活微件。The first activation also places the wicket as
        /// its OpenWicketParam says, unless it comes from a saved layout, whose position is restored
        /// by the layout.
        /// </summary>
        public void Active()
        {
            // A wicket that is not on a panel, or has been destroyed, is not activated.
            if (WicketPanel == null) return;
            if (!located)
            {
                // The flag is set before placing, so the wicket is placed only on its first
                // activation. OpenWicketParam must be set by then, because it is read here.
                located = true;
                if (!OpenWicketParam.IsOpenLayout)
                {
                    // The wicket has just been added to the canvas: its size is known only after a
                    // layout pass.
                    UpdateLayout();
                    WicketPanel.LocationWicket(this, OpenWicketParam);
                }
                // The panel size is reset for layout wickets too, though they are not placed here.
                WicketPanel.ResetWicketPanelSize();
            }
            // This brings the wicket in front of every wicket on the panel. If the highest ZIndex
            // is 4, this wicket gets 5, even when it already held 4.
            Panel.SetZIndex(this, WicketPanel.WicketCollection.Max(p => Panel.GetZIndex(p)) + 1);
            WicketPanel.ActivedWicket = this;
        }

        // 取消激活
        public void Deactive()
        {
            SetValue(IsActivedPropertyKey, false);
        }

        // 成为面板的激活微件时调用
        protected internal virtual void OnActived()
        {
            SetValue(IsActivedPropertyKey, true);
        }

        /// <summary>
        /// 吸附微件：wicket 吸附在本微件的 direction 一侧，本微件移动或改变大小时它随之移动。
        /// </summary>
        public void AddGlue(HsWicket wicket, SorptionDirection direction)
        {
            // Duplicates are not checked. Each entry for the same wicket moves it to the same
            // place.
            glues.Add(new KeyValuePair<HsWicket, SorptionDirection>(wicket, direction));
        }

        // 把吸附的微件移到本微件的对应边上，与 HsWicketPanel.GetConnectPoint 的定位相同
        void UpdateGlues()
        {
            // Each glued wicket is placed flush against the matching edge. With Left 100 and
            // ActualWidth 200, a Right glue puts it at Left 300 and the same Top.
            foreach (var glue in glues)
            {
                HsWicket wicket = glue.Key;
                switch (glue.Value)
                {
                    case SorptionDirection.Left:
                        // The glued wicket's own width is used, so its right edge meets this
                        // wicket's left edge.
                        wicket.Left = Left - wicket.ActualWidth;
                        wicket.Top = Top;
                        break;
                    case SorptionDirection.Top:
                        wicket.Left = Left;
                        wicket.Top = Top - wicket.ActualHeight;
                        break;
                    case SorptionDirection.Right:
                        wicket.Left = Left + ActualWidth;
                        wicket.Top = Top;
                        break;
                    case SorptionDirection.Bottom:
                        wicket.Left = Left;
                        wicket.Top = Top + ActualHeight;
                        break;
                }
            }
        }

        /// <summary>
        /// 销毁微件：面板已把它从画布移除，这里解除激活和吸附关系。
        /// </summary>
        public void Destroy()
        {
            if (WicketPanel != null)
            {
                if (WicketPanel.ActivedWicket == this) WicketPanel.ActivedWicket = null;
                // Other wickets stop moving this one. The Clear below leaves wickets glued to this
                // one where they are.
                foreach (HsWicket wicket in WicketPanel.WicketCollection)
                    wicket.glues.RemoveAll(p => p.Key == this);
            }
            glues.Clear();
            // With no panel, Active returns at once, so a destroyed wicket cannot become active
            // again.
            WicketPanel = null;
        }
        #endregion 方法
    }
}
