using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TORREBEX.Controls.Helper;

namespace HelperExample
{
    #region 示例皮肤

    /// <summary>
    /// 示例皮肤：按钮有自己的颜色和圆角，文本框和列表共用一个样式
    /// </summary>
    public class DemoSkin : hsControlSkinBase
    {
        /// <summary>
        /// Each read of the property creates a new skin object.
        /// </summary>
        public override hsButtonSkin hsButtonDefault => new DemoButtonSkin();
        public override List<hsControlStyleSkin> StyleDefaultList => new List<hsControlStyleSkin> { new DemoInputStyle() };
    }

    public class DemoButtonSkin : hsButtonSkin
    {
        public override Color? BackColorNormal => Color.SteelBlue;
        public override Color? ForeColorNormal => Color.White;
        public override int? Radius => 12;
        /// <summary>
        /// FilletStyle values combine as flags, so only the top-left and bottom-right corners are
        /// rounded.
        /// </summary>
        public override FilletStyle? FilletStyle => TORREBEX.Controls.Helper.FilletStyle.LeftTop | TORREBEX.Controls.Helper.FilletStyle.RightBottom;
    }

    public class DemoInputStyle : hsControlStyleSkin
    {
        /// <summary>
        /// The names match Control.GetType().Name, which MainForm uses as the skin key for the text
        /// box and list box.
        /// </summary>
        public override List<string> ControlNameList => new List<string> { "TextBox", "ListBox" };
        public override Color? BackColorNormal => Color.Honeydew;
        public override Color? ForeColorNormal => Color.DarkGreen;
    }

    #endregion

    /// <summary>
    /// 在属性表中编辑的按钮外形
    /// </summary>
    public class ButtonShape
    {
        [Description("圆角样式")]
        public FilletStyle FilletStyle { get; set; }

        [Description("圆角半径")]
        public int Radius { get; set; }
    }

    public class MainForm : Form
    {
        private readonly Button button = new Button { Text = "圆角按钮", Location = new Point(20, 20), Size = new Size(160, 60), FlatStyle = FlatStyle.Flat };
        private readonly PropertyGrid grid = new PropertyGrid { Location = new Point(200, 20), Size = new Size(280, 300), ToolbarVisible = false };
        private readonly TextBox filter = new TextBox { Location = new Point(20, 120), Width = 160 };
        private readonly ListBox names = new ListBox { Location = new Point(20, 150), Size = new Size(160, 170) };
        private readonly DataTable people = new DataTable();

        public MainForm()
        {
            Text = "TORREBEX.Controls.Helper 示例";
            ClientSize = new Size(500, 340);

            // 颜色和圆角取自皮肤，皮肤里没有时用第一个参数
            button.BackColor = SystemColors.Control.GetValue<Color>("hsButton", "BackColorNormal");
            button.ForeColor = SystemColors.ControlText.GetValue<Color>("hsButton", "ForeColorNormal");
            button.FlatAppearance.BorderSize = 0;
            foreach (Control c in new Control[] { filter, names })
            {
                // The control's current color is the fallback, so it stays unchanged when the skin
                // has no value.
                c.BackColor = c.BackColor.GetValue<Color>(c.GetType().Name, "BackColorNormal");
                c.ForeColor = c.ForeColor.GetValue<Color>(c.GetType().Name, "ForeColorNormal");
            }

            var shape = new ButtonShape
            {
                FilletStyle = FilletStyle.None.GetValue<FilletStyle>("hsButton", "FilletStyle"),
                Radius = 0.GetValue<int>("hsButton", "Radius")
            };
            grid.SelectedObject = shape;
            // Clip runs after every grid edit and once at start, so the button shape always
            // matches the values shown.
            grid.PropertyValueChanged += (s, e) => Clip(shape);
            Clip(shape);

            people.Columns.Add("Name");
            foreach (var name in new[] { "张伟", "王芳", "李娜", "刘洋", "陈静", "单雄信", "曾国藩", "沈从文" })
                people.Rows.Add(name);
            filter.TextChanged += (s, e) => names.DataSource = filter.Text.FilterDataSoruceByPiny(people, "Name");
            // This also runs once at start, so the list is filled before the first keystroke.
            names.DataSource = filter.Text.FilterDataSoruceByPiny(people, "Name");

            Controls.AddRange(new Control[] { button, grid, new Label { Text = "拼音首字母：", Location = new Point(20, 98), AutoSize = true }, filter, names });
        }

        /// <summary>
        /// 按外形裁剪按钮
        /// </summary>
        private void Clip(ButtonShape shape)
        {
            // The clip follows ClientRectangle, so a resized button needs Clip again.
            using (var path = FilletStyleHelper.GetPath(shape.FilletStyle, shape.Radius, button.ClientRectangle))
                button.Region = new Region(path);
            // Mono 不会因 Region 改变而重绘按钮
            button.Invalidate();
        }

        [STAThread]
        private static void Main()
        {
            // 皮肤按带程序集的类型加载
            SkinManager.Skin.CurrSkinPlan = typeof(DemoSkin);
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
