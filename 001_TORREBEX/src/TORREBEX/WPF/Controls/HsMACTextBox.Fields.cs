/*
 * Holds per-instance state: the six group boxes fetched from the template, the last custom
 * validation result, and the inFocus flag that arrow-key navigation raises to stop txt_GotFocus
 * from selecting all.
 */
using System.Windows;
using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
    public partial class HsMACTextBox : Control, ILabelControl
    {
        #region Fields 

        private string _initText = "";      //初始化字符串

        private TextBox txtFirstMAC;
        private TextBox txtSecondMAC;
        private TextBox txtThirdMAC;
        private TextBox txtForthMAC;
        private TextBox txtFifthMAC;
        private TextBox txtSixthMAC;
        private Border Base;
        ValidationResult result;

        private bool inFocus = false;
        #endregion
    }
}
