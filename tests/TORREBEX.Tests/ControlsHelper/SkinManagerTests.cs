using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using TORREBEX.Controls.Helper;
using Xunit;

namespace TORREBEX.Tests.ControlsHelper
{
    #region Test skin

    /// <summary>
    /// A skin with the button's own back colour, two style groups and the message box's back colour.
    /// </summary>
    public class TestSkin : hsControlSkinBase
    {
        public override hsButtonSkin hsButtonDefault => new ButtonSkin();
        public override MessageBoxFormSkin MessageBoxFormDefault => new BoxSkin();
        public override List<hsControlStyleSkin> StyleDefaultList => new List<hsControlStyleSkin> { new InputStyle(), new ListStyle() };

        private class ButtonSkin : hsButtonSkin { public override Color? BackColorNormal => Color.SteelBlue; }
        private class BoxSkin : MessageBoxFormSkin { public override Color? BackColor => Color.LightYellow; }
        private class InputStyle : hsControlStyleSkin
        {
            public override List<string> ControlNameList => new List<string> { "hsTextBox", "hsButton" };
            public override Color? BackColorNormal => Color.Honeydew;
            public override Color? ForeColorNormal => Color.Navy;
        }
        private class ListStyle : hsControlStyleSkin
        {
            public override List<string> ControlNameList => new List<string> { "hsTextBox", "hsComboBox" };
            public override Color? BackColorNormal => Color.Red;
        }
    }

    /// <summary>
    /// Not a subclass of hsControlSkinBase, so not a skin.
    /// </summary>
    public class NotASkin { }

    /// <summary>
    /// Takes its colour from the skin when told of a change, as a skinned control does.
    /// </summary>
    public class SkinnedBox : Control
    {
        public Thread RanOn;

        public void OnSkinChanged()
        {
            BackColor = Color.Gray.GetValue<Color>("hsButton", "BackColorNormal");
            RanOn = Thread.CurrentThread;
        }
    }

    #endregion

    /// <summary>
    /// SkinManager holds static state, so every test touching it lives in this one class and runs in turn.
    /// </summary>
    public class SkinManagerTests
    {
        [Fact]
        public void Skin_answers_from_the_control_then_its_first_style_group_then_the_shared_defaults()
        {
            var skin = SkinManager.Skin;
            skin.CurrSkinPlan = typeof(TestSkin);

            Assert.Equal(Color.SteelBlue, skin["hsButton", "BackColorNormal"]);       // the control's own value beats its style
            Assert.Equal(Color.Navy, skin["hsButton", "ForeColorNormal"]);            // the style answers what the control lacks
            Assert.Equal(Color.Honeydew, skin["hsTextBox", "BackColorNormal"]);       // the first style that lists the control
            Assert.Equal(Color.Red, skin["hsComboBox", "BackColorNormal"]);
            Assert.Equal(Color.FromArgb(232, 232, 232), skin["hsTextBox", "BorderColorReadOnly"]);
            Assert.Equal(Color.FromArgb(226, 234, 253), skin["hsLabel", "HighItemSelectedColor"]);
            Assert.Equal(Color.LightYellow, skin["MessageBoxForm", "BackColor"]);
            Assert.Null(skin["hsLabel", "NoSuchAttribute"]);
        }

        [Fact]
        public void GetValue_gives_the_skin_value_or_the_fallback()
        {
            SkinManager.Skin.CurrSkinPlan = typeof(TestSkin);

            Assert.Equal(Color.SteelBlue, Color.Gray.GetValue<Color>("hsButton", "BackColorNormal"));
            Assert.Equal(Color.Gray, Color.Gray.GetValue<Color>("hsButton", "NoSuchAttribute"));
        }

        [Fact]
        public void Setting_a_skin_tells_the_subscribed_controls()
        {
            var box = new SkinnedBox();
            SkinManager.Skin.SkinChangeEvent += box.OnSkinChanged;
            try
            {
                SkinManager.Skin.CurrSkinPlan = typeof(TestSkin);
                Assert.Same(Thread.CurrentThread, box.RanOn);                          // at once, on the thread that set the skin
                Assert.Equal(Color.SteelBlue, box.BackColor);
            }
            finally
            {
                SkinManager.Skin.SkinChangeEvent -= box.OnSkinChanged;
            }
        }

        [Fact]
        public void A_cleared_or_failed_skin_answers_nothing_and_GetValue_falls_back()
        {
            var skin = SkinManager.Skin;
            skin.CurrSkinPlan = typeof(TestSkin);
            skin.CurrSkinPlan = null;
            Assert.Null(skin["hsButton", "BackColorNormal"]);

            skin.CurrSkinPlan = typeof(TestSkin);
            Assert.Throws<Exception>(() => skin.CurrSkinPlan = typeof(NotASkin));
            Assert.Null(skin["hsButton", "BackColorNormal"]);
            Assert.Null(skin["hsLabel", "HighItemSelectedColor"]);
            Assert.Equal(Color.Gray, Color.Gray.GetValue<Color>("hsButton", "BackColorNormal"));
            skin.CurrSkinPlan = null;
        }
    }
}
