using System.Collections.Generic;
using System.Linq;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// 按布局重建微件时的回调：打开 arg 中参数所指的微件并返回它。
    /// </summary>
    public delegate HsWicket WicketLayoutSerializationCallbackEventHandler(object sender, WicketLayoutSerializationCallbackEventArgs arg);

    /// <summary>
    /// 微件面板的布局：各微件的打开参数和位置。以 XmlSerializer 保存为布局文件并从中读回。
    /// </summary>
    public class HsWicketLayoutSerializer
    {
        /// <summary>
        /// 各微件的布局，按画布上的次序
        /// </summary>
        public List<WicketLayoutItem> Wickets { get; set; }

        /// <summary>
        /// 重建每个微件时发生；处理方法打开并返回该微件
        /// </summary>
        public event WicketLayoutSerializationCallbackEventHandler WicketLayoutSerializationCallback;

        /// <summary>
        /// The list starts empty, so a new layout deserializes to no wickets instead of failing on
        /// null.
        /// </summary>
        public HsWicketLayoutSerializer()
        {
            Wickets = new List<WicketLayoutItem>();
        }

        /// <summary>
        /// 取得面板上各微件的布局
        /// </summary>
        public static HsWicketLayoutSerializer Serialize(HsWicketPanel panel)
        {
            HsWicketLayoutSerializer layout = new HsWicketLayoutSerializer();
            foreach (HsWicket wicket in panel.WicketCollection)
            {
                // Only IDs, type names, glue settings and position are saved. InnerParams and size
                // are not.
                layout.Wickets.Add(new WicketLayoutItem
                {
                    WicketID = wicket.WicketID,
                    DllName = wicket.DllName,
                    ClassFullName = wicket.ClassFullName,
                    SorptionID = wicket.SorptionID,
                    SorptionDirection = wicket.OpenWicketParam.SorptionDirection,
                    ShowLocationMode = wicket.OpenWicketParam.ShowLocationMode,
                    Left = wicket.Left,
                    Top = wicket.Top,
                });
            }
            return layout;
        }

        /// <summary>
        /// 按布局在面板上重建微件：每个微件由回调打开，再放回保存的位置，最后恢复吸附关系。
        /// 微件参数不在布局中保存。
        /// </summary>
        public void Deserialize(HsWicketPanel panel)
        {
            foreach (WicketLayoutItem item in Wickets)
            {
                OpenWicketParam param = new OpenWicketParam(item.DllName, item.ClassFullName, item.WicketID)
                {
                    SorptionID = item.SorptionID,
                    SorptionDirection = item.SorptionDirection,
                    ShowLocationMode = item.ShowLocationMode,
                    IsOpenLayout = true,
                };
                // A handler must be attached, because invoking an event with none throws
                // NullReferenceException. The handler must also return the opened wicket.
                HsWicket wicket = WicketLayoutSerializationCallback(this, new WicketLayoutSerializationCallbackEventArgs(param));
                // The saved position is set after opening, and IsOpenLayout keeps Active from
                // placing the wicket again. No glues exist yet, so no other wicket moves.
                wicket.Left = item.Left;
                wicket.Top = item.Top;
            }
            // Glues are restored only after every wicket exists, because a wicket may be glued to
            // one later in the list.
            foreach (WicketLayoutItem item in Wickets.Where(p => p.ShowLocationMode == ShowLocationMode.RelativeWicket))
            {
                HsWicket target = panel.getWicket(item.SorptionID);
                // If the target wicket is gone, its glue is skipped.
                if (target != null) target.AddGlue(panel.getWicket(item.WicketID), item.SorptionDirection);
            }
            // 恢复的微件在 Active 中未经布局：先测量，再按其大小设置面板
            panel.UpdateLayout();
            panel.ResetWicketPanelSize();
        }
    }

    /// <summary>
    /// 一个微件的布局
    /// </summary>
    public class WicketLayoutItem
    {
        /// <summary>
        /// 微件ID
        /// </summary>
        public string WicketID { get; set; }

        /// <summary>
        /// 微件所在程序集名称
        /// </summary>
        public string DllName { get; set; }

        /// <summary>
        /// 微件类的完整名字
        /// </summary>
        public string ClassFullName { get; set; }

        /// <summary>
        /// 吸附到哪个微件
        /// </summary>
        public string SorptionID { get; set; }

        /// <summary>
        /// 吸附方向
        /// </summary>
        public SorptionDirection SorptionDirection { get; set; }

        /// <summary>
        /// 显示位置
        /// </summary>
        public ShowLocationMode ShowLocationMode { get; set; }

        /// <summary>
        /// 在画布上的位置Left
        /// </summary>
        public double Left { get; set; }

        /// <summary>
        /// 在画布上的位置Top
        /// </summary>
        public double Top { get; set; }
    }
}
