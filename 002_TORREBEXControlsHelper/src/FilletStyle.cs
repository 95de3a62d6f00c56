using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace TORREBEX.Controls.Helper
{
    /// <summary>
    /// 圆角样式
    /// </summary>
    [Description("圆角样式"), Editor(typeof(FilletStyleEditor), typeof(UITypeEditor))]
    [System.Flags()]
    public enum FilletStyle
    {
        /// <summary>
        /// 无圆角
        /// </summary>
        [Description("无圆角")]
        None = 0,
        /// <summary>
        /// 左上角圆角，可与其他三个角的圆角同时设置
        /// </summary>
        [Description("左上角圆角，可与其他三个角的圆角同时设置")]
        LeftTop = 1,
        /// <summary>
        /// 左下角圆角，可与其他三个角的圆角同时设置
        /// </summary>
        [Description("左下角圆角，可与其他三个角的圆角同时设置")]
        LeftBottom = 2,
        /// <summary>
        /// 右上角圆角，可与其他三个角的圆角同时设置
        /// </summary>
        [Description("右上角圆角，可与其他三个角的圆角同时设置")]
        RightTop = 4,
        /// <summary>
        /// 右下角圆角，可与其他三个角的圆角同时设置
        /// </summary>
        [Description("右下角圆角，可与其他三个角的圆角同时设置")]
        RightBottom = 8,
        /// <summary>
        /// 上半圆，只能与下半圆同时设置
        /// </summary>
        [Description("上半圆，只能与下半圆同时设置")]
        EllipseTop = 16,
        /// <summary>
        /// 下半圆，只能与上半圆同时设置
        /// </summary>
        [Description("下半圆，只能与上半圆同时设置")]
        EllipseBottom = 32,
        /// <summary>
        /// 左半圆，只能与右半圆同时设置
        /// </summary>
        [Description("左半圆，只能与右半圆同时设置")]
        EllipseLeft = 64,
        /// <summary>
        /// 右半圆，只能与左半圆同时出现
        /// </summary>
        [Description("右半圆，只能与左半圆同时出现")]
        EllipseRight = 128,
        /// <summary>
        /// 垂直椭圆，只能单独设置
        /// </summary>
        [Description("垂直椭圆，只能单独设置")]
        EllipseVertical = EllipseTop | EllipseBottom,
        /// <summary>
        /// 水平椭圆，只能单独设置
        /// </summary>
        [Description("水平椭圆，只能单独设置")]
        EllipseHorizontal = EllipseLeft | EllipseRight
    }
}
