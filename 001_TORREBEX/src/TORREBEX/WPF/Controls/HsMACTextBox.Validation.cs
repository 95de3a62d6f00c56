/*
 * Checks the current address and publishes the outcome through ValidationError, HasValidationError
 * and IsOpen. It can be called directly, triggered through IsStartTextValidation, or run when Text
 * is cleared.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace TORREBEX.WPF.Controls
{
    public partial class HsMACTextBox : System.Windows.Controls.Control, ILabelControl
    {
        #region Validation
        /// <summary>
        /// 开始文本输入验证
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartTextValidation()
        {
            #region 内置验证
            // Any exception, including one thrown by a custom validator, is swallowed, leaving the
            // previous error state in place.
            try
            {
                // Without a custom validator, empty input and any address that isn't six full hex
                // pairs fail. A partial address such as 'AA:BB::::' counts as malformed, not
                // empty.
                if (Validation == null)
                {
                    if (MacAddress == "")
                    {
                        ValidationError = "保存内容不得为空！";
                        HasValidationError = true;
                    }
                    else
                    {
                        //验证MAC格式
                        if (ValidMACFormat(MacAddress))
                        {
                            ValidationError = string.Empty;
                            HasValidationError = false;
                        }
                        else
                        {
                            ValidationError = "MAC地址格式不正确！";
                            HasValidationError = true;
                        }
                    }
                }
                else  //自定义验证
                {
                    if (MacAddress == "")
                    {
                        result = Validation.Validate(string.Empty);
                    }
                    else
                    {
                        result = Validation.Validate(MacAddress);
                    }

                    // A null result counts as valid, and the error text comes from ErrorContent.
                    if (null != result && !result.IsValid)
                    {
                        ValidationError = result.ErrorContent.ToString();
                        HasValidationError = true;
                    }
                    else
                    {
                        ValidationError = string.Empty;
                        HasValidationError = false;
                    }
                }

                // IsOpen is only ever opened here, so it stays true after the error clears.
                if ((HasValidationError) && !IsOpen) IsOpen = true;
            }
            catch (Exception)
            {
            }

            #endregion
        }
        #endregion
    }
}
