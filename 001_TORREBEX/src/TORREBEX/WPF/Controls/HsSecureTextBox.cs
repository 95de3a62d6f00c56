/*
 * Implements a WPF password box that keeps the typed characters in a SecureString, while its
 * visible Text normally shows one mask character for each of them, held in a parallel
 * StringBuilder. Keys arrive through OnPreviewTextInput, OnPreviewKeyDown or, in Reinforce mode, a
 * global keyboard hook whose key codes are mapped to characters here. The character paths end in
 * InsertCharNotTimer, which edits both buffers and refreshes the read-only Value with the encoded
 * password. In Normal mode, keyboard focus starts a timer that types a random letter plus
 * Backspace at random intervals. Eye and stored-icon buttons temporarily swap the mask for decoded
 * plain text.
 */
using Coercion;
using KeyboardHooks;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ModifierKeys = System.Windows.Input.ModifierKeys;
using Binding = System.Windows.Data.Binding;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// Keeps two buffers in step: sCode holds the real characters and stringBuilder holds one
    /// PasswordChar for each of them, which is what Text shows while the eye is closed. The edit
    /// paths below change both together, so TextLength, which reads the builder, also counts the
    /// password. inputToken holds the random letter the timer last typed, or 0 when none is
    /// pending. isStop stays true until GoIn runs in Normal mode. TimerHandler serialises on
    /// lockThis, while the input paths lock on the instance itself when they read or change
    /// inputToken.
    /// </summary>
    public class HsSecureTextBox : HsTextBox
    {
           /// <summary>
           /// Found by name in the visual tree after Loaded; pressing it shows the decoded password
           /// and releasing it restores the mask.
           /// </summary>
           private HsIconButton storedIconButton;
      
           private TextBlock textBlock;


           #region internal member


           /// <summary>
           /// Lock held by TimerHandler for the whole tick, covering the token send and the
           /// interval reset.
           /// </summary>
           readonly object lockThis = new object();


           /// <summary>
           /// 最近点击回车时间
           /// </summary>
           DateTime enterKeyClickTime = DateTime.MinValue;

           /// <summary>
           /// 密文
           /// </summary>
           SecureString sCode = new SecureString();

           /// <summary>
           /// 明文
           /// </summary>
           StringBuilder stringBuilder = new StringBuilder(32);


           /// <summary>
           /// 发送虚拟的按键来隐藏文本
           /// </summary>
           DispatcherTimer timer = null;


           /// <summary>
           /// 当前输入的字符
           /// </summary>
           char inputToken = (char)0;

           /// <summary>
           /// 是否停止加密输入
           /// </summary>
           bool isStop = true;


           /// <summary>
           /// 检查是否含有图标示的按钮
           /// </summary>
           private Button eyeButton;
           /// <summary>
           /// Set by OnGotFocus while the eye button is visible: true when Text was empty or
           /// whitespace at the moment focus arrived, false otherwise.
           /// </summary>
           public bool isEmpty = false;

           /// <summary>
           /// One cryptographic generator shared by every instance through NextRandom, which draws
           /// both the timer intervals and the random letters.
           /// </summary>
           static readonly RandomNumberGenerator key = RandomNumberGenerator.Create();

           /// <summary>
           /// 全局键盘钩子（加强版密码控件使用）
           /// </summary>
           private KeyboardHook keyboardHook = new KeyboardHook();

           #endregion internal member


           #region ValidationResult member
           /// <summary>
           /// 验证结果
           /// </summary>
           System.Windows.Controls.ValidationResult validationResult = null;
           #endregion ValidationResult member


           #region Events
           /// <summary>
           /// 值改变事件
           /// </summary>
           [Description("Text改变事件")]
           [Browsable(true)]
           public event EventHandler TextChanged;

           #endregion Events

           static HsSecureTextBox()
           {
               // Points the default style key at this type, so the control takes its own theme
               // style rather than the HsTextBox one.
               DefaultStyleKeyProperty.OverrideMetadata(typeof(HsSecureTextBox), new FrameworkPropertyMetadata(typeof(HsSecureTextBox)));
           }

           public HsSecureTextBox()
           {
               // Encoding is on by default; Value holds the encoded form, and the reveal paths
               // decode it back.
               SupportEncoder = true;
               // The input method editor is switched off and disabled so composed text cannot
               // enter; OnKeyPreviewDown also swallows Key.ImeProcessed.
               this.SetValue(InputMethod.PreferredImeStateProperty, InputMethodState.Off);
               this.SetValue(InputMethod.IsInputMethodEnabledProperty, false);
               this.timer = new DispatcherTimer();
               // TimeSpan(long) counts 100-nanosecond ticks, so NextRandom(200, 800) * 1000 gives
               // 200 000 to 799 000 ticks, a first interval of 20 ms to just under 80 ms. For
               // example a draw of 500 becomes 500 000 ticks, which is 50 ms. Only GoIn starts the
               // timer.
               this.timer.Interval = new TimeSpan(NextRandom(200, 800) * 1000);
               this.timer.Tick += TimerHandler;
               // The DES encoder is the built-in one; IsDefaultEncoder compares against exactly
               // this type to decide whether revealing and selecting are allowed.
               Encoder = new DesSecureTextBoxEncoder();
               // The template's visual tree only exists once Loaded fires, so the search for the
               // icon button waits for it.
               this.Loaded += HsSecureTextBox_Loaded;
           }

           private void HsSecureTextBox_Loaded(object sender, RoutedEventArgs e)
           {
               FindStoredIconButton(this);
           }

           /// <summary>
           /// 在可视树中查找图标按钮，并挂接鼠标按下和抬起事件
           /// </summary>
           /// <param name="parent">父元素</param>
           private void FindStoredIconButton(DependencyObject parent)
           {
               DependencyObject child = null;
               // Depth-first walk over every visual child. Each element whose Name equals the
               // looked-up resource string gets the press and release handlers, and the recursion
               // still continues below it. If several elements match, the last one found is kept
               // in storedIconButton.
               for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
               {
                   child = VisualTreeHelper.GetChild(parent, i);
                   FrameworkElement element = child as FrameworkElement;
                   if (element != null)
                   {
                       if (element.Name == Resources2.StringLookup.GetString(39622))
                       {
                           storedIconButton = element as HsIconButton;
                           storedIconButton.PreviewMouseLeftButtonDown += StoredIconButton_PreviewMouseLeftButtonDown;
                           storedIconButton.PreviewMouseLeftButtonUp += StoredIconButton_PreviewMouseLeftButtonUp;
                       }
                   }
                   FindStoredIconButton(child);
               }
           }

           private void StoredIconButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
           {
               // With the built-in encoder, a press encodes the SecureString and decodes it at
               // once, putting the plain password into Text; with a custom encoder nothing
               // changes.
               if (IsDefaultEncoder())
               {
                   Text = DecodePassword(EncodePassword());
               }
           }

           private void StoredIconButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
           {
               // Release restores the mask from stringBuilder, then returns focus and moves the
               // caret to the end so typing continues after the last character.
               Text = stringBuilder.ToString();
               this.Focus();
               SelectionStart = Text.Length;
           }

           /// <summary>
           /// 是否使用默认的加密器
           /// </summary>
           private bool IsDefaultEncoder()
           {
               // A null Encoder counts as default because EncodePassword and DecodePassword create
               // a DesSecureTextBoxEncoder when they find none. Only an exact type match counts,
               // so a subclass of the DES encoder is treated as custom.
               return Encoder == null || Encoder.GetType() == typeof(DesSecureTextBoxEncoder);
           }

           #region Properties


           /// <summary>
           /// 是否使用加密器将Text加密
           /// </summary>
           [DefaultValue(true)]
           [Description("是否使用加密器将Text加密")]
           [Browsable(true)]
           public bool SupportEncoder { get; set; }

           /// <summary>
           /// 密文
           /// </summary>
           [Browsable(false)]
           private SecureString SecretCode
           {
               get
               {
                   return sCode;
               }
               set
               {
                   // Null is rejected, so this setter never stores a null SecureString; a new
                   // value raises TextChanged. The edit paths below change sCode in place and
                   // raise TextChanged themselves.
                   if (value == null)
                   {
                       throw new ArgumentNullException("The SecureString could not be null.");
                   }

                   sCode = value;
                   OnTextChanged(this, EventArgs.Empty);
               }
           }


           /// <summary>
           /// 获取密码长度
           /// </summary>
           [Browsable(false)]
           public int TextLength
           {
               get
               {
                   // The mask buffer grows and shrinks with the SecureString, so its length gives
                   // the password length without unprotecting the password.
                   return this.stringBuilder.Length;
               }
           }

           /// <summary>
           /// Normal, the default, uses the SendKeys timer; Reinforce routes GoIn and Stop to the
           /// keyboard hook and subscribes GlobalHook_KeyDown.
           /// </summary>
           public static readonly DependencyProperty SecureTextBoxModeProperty =
               DependencyProperty.Register(nameof(SecureTextBoxMode), typeof(SecureTextBoxMode), typeof(HsSecureTextBox),
                   new PropertyMetadata(SecureTextBoxMode.Normal, SecureTextBoxMode_DependencyProperty_ValueChanged));

           /// <summary>
           /// 密码控件版本，默认为普通版
           /// </summary>
           [EditorBrowsable(EditorBrowsableState.Advanced)]
           [Browsable(true)]
           [Description("密码控件版本，默认为普通版")]
           public SecureTextBoxMode SecureTextBoxMode
           {
               get { return (SecureTextBoxMode)GetValue(SecureTextBoxModeProperty); }
               set { SetValue(SecureTextBoxModeProperty, value); }
           }


           private static void SecureTextBoxMode_DependencyProperty_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
           {
               HsSecureTextBox secureTextBox = d as HsSecureTextBox;
               if (secureTextBox == null) return;
               if (e.Property.Equals(SecureTextBoxModeProperty))
               {
                   var val = (SecureTextBoxMode)e.NewValue;
                   //如果是加强版密码控件，则键盘和粘贴事件的逻辑另外处理
                   if (val == SecureTextBoxMode.Reinforce)
                   {
                       // The handler is removed before it is added again, so switching to
                       // Reinforce more than once does not subscribe it twice.
                       secureTextBox.keyboardHook.RemoveKeyDownHandler(secureTextBox.GlobalHook_KeyDown);
                       secureTextBox.keyboardHook.AddKeyDownHandler(secureTextBox.GlobalHook_KeyDown);
                   }
               }

           }
           /// <summary>
           /// 从 HsSecureTextBox 中获取的键盘消息（数字键盘）转换成可读的字母
           /// </summary>
           /// <param name="e">按键事件</param>
           /// <returns>可读的字母</returns>
           private string GetHSSecureKeyboardStringFromNumberKeyPad(System.Windows.Forms.KeyEventArgs e)
           {
               // Returns the digit for a digit key on either the number pad or the top row, or an
               // empty string for any other key.
               string keyboardString = string.Empty;

               //字母的从大键盘区
               int bigKeyPadIndex = e.KeyValue;

               //数字从小键盘区
               if (e.KeyValue >= (int)System.Windows.Forms.Keys.NumPad0 && e.KeyValue <= (int)System.Windows.Forms.Keys.NumPad9)
               {
                   // Number-pad codes are shifted onto the top-row digit codes: NumPad7 is 103,
                   // and 103 - 96 + 48 = 55, which is D7.
                   bigKeyPadIndex = (ushort)e.KeyValue - (int)System.Windows.Forms.Keys.NumPad0 + (int)System.Windows.Forms.Keys.D0;
               }

               //数字
               if (bigKeyPadIndex >= (int)System.Windows.Forms.Keys.D0 && bigKeyPadIndex <= (int)System.Windows.Forms.Keys.D9)
               {
                   // The top-row key codes D0 to D9 equal the character codes of '0' to '9', so
                   // the cast yields the digit itself.
                   keyboardString = ((char)bigKeyPadIndex).ToString();
               }

               return keyboardString;
           }

           /// <summary>
           /// 从 HsSecureTextBox 获取的键盘消息（小键盘符号区）转换成可读的字符
           /// </summary>
           /// <param name="e">按键事件</param>
           /// <returns>可读的字符</returns>
           private string GetHsSecureKeyboardStringFromLetterKeyPad(System.Windows.Forms.KeyEventArgs e)
           {
               // Covers the number-pad operator keys; any other key returns an empty string, which
               // tells GlobalHook_KeyDown to try its next mapping.
               switch (e.KeyCode)
               {
                   case System.Windows.Forms.Keys.Multiply:
                       return "*";
                   case System.Windows.Forms.Keys.Add:
                       return "+";
                   case System.Windows.Forms.Keys.Subtract:
                       return "-";
                   case System.Windows.Forms.Keys.Decimal:
                       return ".";
                   case System.Windows.Forms.Keys.Divide:
                       return "/";
                   default:
                       return string.Empty;
               }
           }

           /// <summary>
           /// 获取客户端热区区域的键盘字符，包括字母、大小写、符号、数字
           /// </summary>
           /// <param name="e">按键事件</param>
           /// <returns>可读的字母</returns>
           private string GetHSSecureKeyboardClientHotAreaKeys(System.Windows.Forms.KeyEventArgs e)
           {
               string keyboastString = "";
               //大写英文模式
               bool shiftState = System.Windows.Forms.Control.ModifierKeys.HasFlag(System.Windows.Forms.Keys.Shift);

               // Switches on Windows virtual-key codes: 48 to 57 are the top-row digit keys, and
               // 186 to 192 and 219 to 222 are punctuation keys. Each maps to its unshifted or
               // shifted character as laid out on a US keyboard. Keys outside these cases leave
               // the string empty. Shift is read through Windows Forms at the moment the hook
               // calls in.
               switch (e.KeyValue)
               {
                   // For example, 50 with Shift held gives "@", and without Shift gives "2".
                   case 48:
                       keyboastString = shiftState ? ")" : "0";
                       break;
                   case 49:
                       keyboastString = shiftState ? "!" : "1";
                       break;
                   case 50:
                       keyboastString = shiftState ? "@" : "2";
                       break;
                   case 51:
                       keyboastString = shiftState ? "#" : "3";
                       break;
                   case 52:
                       keyboastString = shiftState ? "$" : "4";
                       break;
                   case 53:
                       keyboastString = shiftState ? "%" : "5";
                       break;
                   case 54:
                       keyboastString = shiftState ? "^" : "6";
                       break;
                   case 55:
                       keyboastString = shiftState ? "&" : "7";
                       break;
                   case 56:
                       keyboastString = shiftState ? "*" : "8";
                       break;
                   case 57:
                       keyboastString = shiftState ? "(" : "9";
                       break;

                   //符号区
                   case 186:
                       keyboastString = shiftState ? ":" : ";";
                       break;

                   case 187:
                       keyboastString = shiftState ? "+" : "=";
                       break;

                   case 188:
                       keyboastString = shiftState ? "<" : ",";
                       break;

                   case 189:
                       keyboastString = shiftState ? "_" : "-";
                       break;

                   case 190:
                       keyboastString = shiftState ? ">" : ".";
                       break;

                   case 191:
                       keyboastString = shiftState ? "?" : "/";
                       break;

                   case 192:
                       keyboastString = shiftState ? "~" : "`";
                       break;

                   case 219:
                       keyboastString = shiftState ? "{" : "[";
                       break;

                   case 220:
                       keyboastString = shiftState ? "|" : "\\";
                       break;

                   case 221:
                       keyboastString = shiftState ? "}" : "]";
                       break;

                   case 222:
                       keyboastString = shiftState ? "\"" : "'";
                       break;
               }

               return keyboastString;
           }



           /// <summary>
           /// 打开键盘钩子输入
           /// </summary>
           /// <param name="keyArgs">键盘事件</param>
           private void GlobalHook_KeyDown(System.Windows.Forms.KeyEventArgs keyArgs)
           {
               IntPtr formIntPtr = GetForegroundWindow();
               // The hook sees keys for the whole desktop, so input is taken only when the window
               // hosting this control is the foreground window and is active. Otherwise the method
               // returns with Handled left unset.
               if (new System.Windows.Interop.WindowInteropHelper(Window.GetWindow(this)).Handle != formIntPtr)
               {
                   return;
               }
               //还要判断具体窗口是否活动样式
               if (!Window.GetWindow(this).IsActive) { return; };

               // The mappings are tried in a fixed order, and the first non-empty result is
               // inserted: top-row digits and punctuation, then number-pad digits, then number-pad
               // operators, then letters.
               string keyString = GetHSSecureKeyboardClientHotAreaKeys(keyArgs);

               if (!string.IsNullOrEmpty(keyString))
               {
                   InsertCharNotTimer(keyString);
               }
               else
               {
                   keyString = GetHSSecureKeyboardStringFromNumberKeyPad(keyArgs);
                   if (!string.IsNullOrEmpty(keyString))
                   {
                       InsertCharNotTimer(keyString);
                   }
                   else
                   {
                       keyString = GetHsSecureKeyboardStringFromLetterKeyPad(keyArgs);
                       if (!string.IsNullOrEmpty(keyString))
                       {
                           InsertCharNotTimer(keyString);
                       }
                       else if (keyArgs.KeyCode >= System.Windows.Forms.Keys.A && keyArgs.KeyCode <= System.Windows.Forms.Keys.Z)
                       {
                           // Letters take their case from CapsLockStatus, which also reports true
                           // while Shift is held. Keys.Q therefore becomes "Q" with Shift or Caps
                           // Lock on and "q" otherwise.
                           if(CapsLockStatus)
                           {
                               keyString += keyArgs.KeyCode.ToString().ToUpper();
                           }
                           else
                           {
                               keyString += keyArgs.KeyCode.ToString().ToLower();
                           }
                           InsertCharNotTimer(keyString);
                       }
                   }
               }

               // Handled is set only when a character was produced, so keys such as Tab, the
               // arrows or Backspace are left alone by this handler.
               keyArgs.Handled = !string.IsNullOrEmpty(keyString);
           }




           /// <summary>
           /// Win32 call that returns the handle of the current foreground window;
           /// GlobalHook_KeyDown compares it with the handle of this control's window.
           /// </summary>
           [DllImport("user32.dll", EntryPoint = "GetForegroundWindow", CharSet = CharSet.Unicode)]
           private static extern IntPtr GetForegroundWindow(); //用来判断是不是当前窗口


           #endregion Properties

           #region Methods

           /// <summary>
           /// Registered read-only, so only code holding this key can set the value; the key itself
           /// is public.
           /// </summary>
           public static readonly DependencyPropertyKey ValueProperty =
               DependencyProperty.RegisterReadOnly(nameof(Value), typeof(string), typeof(HsSecureTextBox), new PropertyMetadata(""));

           /// <summary>
           /// 设置或者获取当前密码的明文
           /// </summary>
           [EditorBrowsable(EditorBrowsableState.Advanced)]
           [Browsable(true)]
           [Description("获取密文")]
           public string Value
           {

               // Every read re-encodes the SecureString and stores the result in the dependency
               // property before returning it. With SupportEncoder false, the stored value is the
               // plain password.
               get
               {
                   //通过依赖属性获取
                   this.SetValue(ValueProperty, EncodePassword());
                   return (string)GetValue(ValueProperty.DependencyProperty);
               }
           }



           #endregion Methods


           #region Properties

           /// <summary>
           /// Defaults to true. When false, IsValidKey swallows the Space key, and that key is the
           /// only way a space enters the password because OnPreviewTextInput skips " ".
           /// </summary>
           private static readonly DependencyProperty CanInputSpaceProperty =
               DependencyProperty.Register(nameof(CanInputSpace), typeof(bool), typeof(HsSecureTextBox), new PropertyMetadata(true));

           /// <summary>
           /// Can use spaces.
           /// </summary>
           [EditorBrowsable(EditorBrowsableState.Advanced)]
           [Browsable(true)]
           [Description("标记密码是否允许包括空格")]
           public bool CanInputSpace
           {
               get { return (bool)GetValue(CanInputSpaceProperty); }
               set { SetValue(CanInputSpaceProperty, value); }
           }



           /// <summary>
           /// Gets or sets the IEncoder object for the password.
           /// </summary>
           [EditorBrowsable(EditorBrowsableState.Advanced)]
           [Browsable(true)]
           [Description("加密接口")]
           public ISecureTextBoxEncoder Encoder { get; set; }

           /// <summary>
           /// Defaults to 32767. The insert paths compare it with the SecureString length before
           /// adding a character, so once the length reaches MaxLength further characters are not
           /// added to the password.
           /// </summary>
           private static readonly DependencyProperty MaxLengthProperty =
               DependencyProperty.Register(nameof(MaxLength), typeof(int), typeof(HsSecureTextBox),
                   new PropertyMetadata(32767, null, CoercionCallbacks.CoerceNonNegativeInt));

           /// <summary>
           /// Gets or sets the maximum number of characters that can be entered into the HsPasswordBox.
           /// </summary>
           [EditorBrowsable(EditorBrowsableState.Advanced)]
           [Browsable(true)]
           [Description("密码最大长度")]
           public int MaxLength
           {
               get { return (int)GetValue(MaxLengthProperty); }
               set { SetValue(MaxLengthProperty, value); }
           }

           /// <summary>
           /// Defaults to '*'; the edit paths append one copy of it to the mask buffer for each
           /// password character.
           /// </summary>
           private static readonly DependencyProperty PasswordCharProperty =
               DependencyProperty.Register(nameof(PasswordChar), typeof(char), typeof(HsSecureTextBox), new PropertyMetadata('*'));

           /// <summary>
           /// Gets or sets the character that is used instead 
           /// of the entered character when a password is entered by keyboard. 
           /// </summary>
           [Browsable(true)]
           [EditorBrowsable(EditorBrowsableState.Advanced)]
           [Description("显示密码字符")]
           public char PasswordChar
           {
               get { return (char)GetValue(PasswordCharProperty); }
               set { SetValue(PasswordCharProperty, value); }
           }

           /// <summary>
           /// 自定义验证方法
           /// </summary>
           [Description("自定义验证接口")]
           [Browsable(true)]
           [EditorBrowsable(EditorBrowsableState.Advanced)]
           public ISecureTextBoxValidation Validation { get; set; }

           /// <summary>
           /// Binds two-way by default, so resetting the flag to false after validation also writes
           /// false back to a bound source.
           /// </summary>
           public static readonly DependencyProperty IsStartTextValidationProperty =
               DependencyProperty.Register(nameof(IsStartTextValidation), typeof(bool), typeof(HsSecureTextBox),
                   new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsStartTextValidation_DependencyProperty_ValueChanged));

           /// <summary>
           /// 设置是否立即触发自定义验证。
           /// </summary>
           [Description("设置是否立即触发自定义验证。")]
           public bool IsStartTextValidation
           {
               get { return (bool)GetValue(IsStartTextValidationProperty); }
               set { SetValue(IsStartTextValidationProperty, value); }
           }

           public static readonly DependencyProperty IsEyeOpenProperty =
               DependencyProperty.Register(nameof(IsEyeOpen), typeof(bool), typeof(HsSecureTextBox), new PropertyMetadata(false, IsEyeOpenCallBack));

           /// <summary>
           /// 获取或设置眼睛图标是打开或关闭。
           /// </summary>
           [Browsable(true)]
           [EditorBrowsable(EditorBrowsableState.Advanced)]
           [Description("获取或设置眼睛图标是否打开。")]
           public bool IsEyeOpen
           {
               get { return (bool)GetValue(IsEyeOpenProperty); }
               set { SetValue(IsEyeOpenProperty, value); }
           }

           private static void IsEyeOpenCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
           {
               // Every change of IsEyeOpen raises EyeOpenChanged, whether it comes from the eye
               // button, from OnLostFocus or from outside code.
               var hsSecureTextBox = ((HsSecureTextBox)d);
               hsSecureTextBox.OnEyeOpenChanged();
           }


           private static void IsStartTextValidation_DependencyProperty_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
           {
               var hsTextBox = d as HsSecureTextBox;
               if (hsTextBox == null) return;
               // Changes made before initialization finishes are ignored, so a true value set in
               // XAML does not trigger validation during loading.
               if (!hsTextBox.IsInitialized) return;
               if (e.Property.Equals(IsStartTextValidationProperty))
               {
                   bool val = (bool)e.NewValue;
                   //如果初始化设置为true，则初始化的时候立即验证一次并将依赖属性IsStartInputValidation设置为false
                   if (val)
                   {
                       hsTextBox.StartTextValidation();
                       // Validation runs at once, and the flag is reset to false later from the
                       // dispatcher queue, outside this change notification. A later set to true
                       // is then a real change and validates again.
                       hsTextBox.Dispatcher.BeginInvoke(new Action(() =>
                       {
                           hsTextBox.IsStartTextValidation = false;
                       }));
                   }
               }
           }



           /// <summary>
           /// Bubbling routed event, so containers can handle it without holding a reference to
           /// this control.
           /// </summary>
           public static readonly RoutedEvent EyeOpenChangedEvent =
               EventManager.RegisterRoutedEvent(nameof(EyeOpenChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HsSecureTextBox));

           /// <summary>
           /// Routed Event: EyeOpenChanged
           /// </summary>
           [Description("当此元素的IsLock属性值改变时发生。")]
           public event RoutedEventHandler EyeOpenChanged
           {
               add { AddHandler(EyeOpenChangedEvent, value); }
               remove { RemoveHandler(EyeOpenChangedEvent, value); }
           }

           /// <summary>
           /// 引发EyeOpenChanged事件。
           /// </summary>
           protected virtual void OnEyeOpenChanged()
           {
               // The source is this control; handlers read IsEyeOpen to learn the new state.
               RoutedEventArgs newArgs = new RoutedEventArgs();
               newArgs.RoutedEvent = HsSecureTextBox.EyeOpenChangedEvent;
               newArgs.Source = this;
               RaiseEvent(newArgs);
           }

           /// <summary>
           /// 在具体的视觉效果应用
           /// </summary>
           public override void OnApplyTemplate()
           {
               //检测是否设置了图标
               if (ExamineButtonVisibility == Visibility.Collapsed && EyeButtonVisibility == Visibility.Visible)
               {
                   // The eye button is used only while the examine button is collapsed; otherwise
                   // the eye is hidden. GetControl returns a new detached Button when the template
                   // lacks the part, so eyeButton is never null.
                   this.eyeButton = this.GetControl<Button>(PART_EyeButtonName);
                   // Detaching before attaching stops a second template application from wiring
                   // the click twice.
                   this.eyeButton.Click -= HsPasswordBoxExEyeIcon_Click;
                   this.eyeButton.Click += HsPasswordBoxExEyeIcon_Click;
               }
               else
               {
                   EyeButtonVisibility = Visibility.Collapsed;
               }

               //设置清除图标的点击事件
               if (IsEnableClearIconButton == true)
               {
                   HsIconButton clearIconButton = this.GetControl<HsIconButton>(PART_ClearIconButtonName);

                   if (clearIconButton != null)
                   {
                       clearIconButton.Click -= HsPasswordBoxExClearIcon_Click;
                       clearIconButton.Click += HsPasswordBoxExClearIcon_Click;
                   }
               }

               //调用父类
               base.OnApplyTemplate();
           }

           private void HsPasswordBoxExClearIcon_Click(object sender, RoutedEventArgs e)
           {
               // Empties both buffers and Text through the same path that Clear uses.
               this.SetPasswordValue("");
           }

           private void TimerHandler(object sender, System.EventArgs e)
           {
               lock (this.lockThis)
               {
                   // A tick within the system double-click time of the last recorded Enter press
                   // sends nothing and only picks a new interval. While enterKeyClickTime is still
                   // DateTime.MinValue, the elapsed time is huge and this branch is skipped.
                   double ms = (DateTime.Now - this.enterKeyClickTime).TotalMilliseconds;

                   //当点击回车时不处理
                   if (ms <= System.Windows.Forms.SystemInformation.DoubleClickTime)
                   {
                       this.timer.Interval = new TimeSpan(NextRandom(200, 800) * 1000);
                       return;
                   }

                   // A letter is sent only while Normal-mode input is running, no earlier letter
                   // is still pending, and the password is not empty.
                   if (!this.isStop && this.inputToken == 0 && this.sCode.Length > 0)
                   {
                       char curInputToken = GetRandomChar();
                       // inputToken is written under the instance lock, which InsertCharNotTimer
                       // and the Space branch also hold when they compare and clear it.
                       lock (this)
                       {
                           this.inputToken = curInputToken;
                       }


                       // SendWait types the letter and then Backspace into the focused window, for
                       // example "q{BACKSPACE}". The letter reaches InsertCharNotTimer, where
                       // matching inputToken clears the token, and the Backspace then goes through
                       // the backspace branch of OnKeyPreviewDown.
                       try
                       {

                           /* Send the token toke end character */
                           System.Windows.Forms.SendKeys.SendWait(string.Format("{0}{{BACKSPACE}}", curInputToken));


                       }
                       catch
                       {
                           // If sending fails the token is dropped, so the next tick may send a
                           // new one.
                           this.inputToken = (char)0;

                       }
                   }

                   // Each tick draws a fresh interval of 20 to 80 ms, so the letters arrive at
                   // irregular times.
                   this.timer.Interval = new TimeSpan(NextRandom(200, 800) * 1000);
               }
           }

           /// <summary>
           /// 切换密码的可见和不可见
           /// </summary>
           /// <param name="sender">事件发送方</param>
           /// <param name="e">路由事件</param>
           private void HsPasswordBoxExEyeIcon_Click(object sender, RoutedEventArgs e)
           {
               // Revealing relies on the built-in decoder, so with a custom encoder a click only
               // refocuses the box and moves the caret.
               if (IsDefaultEncoder())
               {
                   IsEyeOpen = !IsEyeOpen;
                   if (IsEyeOpen)
                   {
                       // Opening the eye puts the decoded plain password into Text; closing it
                       // puts the mask back.
                       Text = DecodePassword(EncodePassword());
                   }
                   else
                   {
                       this.Text = stringBuilder.ToString();
                   }
               }
               // Focus returns to the box and the caret is placed after the last character.
               this.Focus();
               this.SelectionStart = this.Text.Length;
           }


           //大小写是否开启
        

           public static bool CapsLockStatus
           {
               get {

                   // Holding Shift also counts as true, so this property answers whether letters
                   // should be typed in uppercase rather than reporting only the Caps Lock state.
                   if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                   {
                       return true;
                   }
                   else
                   {
                       byte[] keys = new byte[256];
                       NativeInterop.NativeMethods.GetKeyboardState(keys);
                       // Fills the 256-entry key-state table and checks index 0x14, the Caps Lock
                       // key. Only the exact value 1, meaning toggled on with the key not held
                       // down, counts as on.
                       return (keys[0x14] == 1);

                   }
                 
               }
           }

           private T GetControl<T>(string partName) where T : FrameworkElement, new()
           {
               //target to return
               T target = this.GetTemplateChild(partName) as T;
               // Falls back to a fresh instance when the template has no such part, so callers get
               // an element they can wire without null checks; that instance is not in the visual
               // tree.
               if (target == null)
               {
                   target = new T();
               }
               return target;
           }

           /// <summary>
           /// 引发TextChanged事件
           /// </summary>
           /// <param name="sender">事件发送方</param>
           /// <param name="e">事件参数</param>
           private void OnTextChanged(object sender, EventArgs e)
           {
               // Raises the control's own TextChanged after password edits; the edit paths call
               // this directly.
               if (this.TextChanged != null)
               {
                   this.TextChanged(sender, e);
               }
           }

           /// <summary>
           /// 获取指定范围内的随机数
           /// </summary>
           /// <param name="minValue">下限（包含）</param>
           /// <param name="maxValue">上限（不包含）</param>
           /// <returns>随机数</returns>
           private static int NextRandom(int minValue, int maxValue)
           {
               // Four random bytes become an unsigned integer, which is reduced modulo the range
               // width and shifted up by minValue. For 200 and 800 the width is 600: a raw value
               // of 1 000 gives 1 000 % 600 = 400, so the result is 600. Results are at least
               // minValue and below maxValue. Equal bounds would give a width of zero and a
               // division by zero.
               byte[] bytes = new byte[4];
               key.GetBytes(bytes);
               uint value = BitConverter.ToUInt32(bytes, 0);
               return minValue + (int)(value % (uint)(maxValue - minValue));
           }
          
           /// <summary>
           /// 获取下一个ASCLL字符
           /// </summary>
           /// <returns>下一个ASCLL字符</returns>
           private static char GetRandomChar()
           {
               while (true)
               {
                   /* Random character from a to z */
                   char retVal = (char)NextRandom((int)'a', (int)'z' + 1);
                   // NextRandom(97, 123) already lies within 'a' to 'z', so the first draw is
                   // returned.
                   if (retVal > 'z' || retVal < 'a')
                   {
                       continue;
                   }
                   else
                   {
                       return retVal;
                   }
               }
           }

           /// <summary>
           /// 获取第一个字符
           /// </summary>
           /// <param name="s">字符串</param>
           /// <returns>下一个ASCLL字符</returns>
           private char GetCharFromString(string s)
           {
               // Null or empty input gives '\0'; otherwise only the first character is returned,
               // so a multi-character string inserts just its first character.
               if (string.IsNullOrEmpty(s))
               {
                   return (char)0;
               }

               char[] token = new char[1];
               token[0] = s[0];
               return token[0];
           }




           /// <summary>
           /// 开始加密输入
           /// </summary>
           private void GoIn()
           {
               // Reinforce mode hands encrypted input to the keyboard hook. Normal mode clears any
               // pending token, enables ticks and starts the timer. Called when keyboard focus
               // arrives.
               if (this.SecureTextBoxMode == SecureTextBoxMode.Reinforce)
               {
                   this.keyboardHook.StartEncryptInput();
               }
               else
               {
                   this.inputToken = (char)0;
                   this.isStop = false;
                   this.timer.Start();
               }
           }

           /// <summary>
           /// 停止加密输入
           /// </summary>
           private void Stop()
           {
               // Counterpart of GoIn, called when keyboard focus leaves. In Normal mode the timer
               // stops, and isStop makes any tick that still runs send nothing.
               if (this.SecureTextBoxMode == SecureTextBoxMode.Reinforce)
               {
                   this.keyboardHook.StopEncryptInput();
               }
               else
               {
                   this.isStop = true;
                   this.timer.Stop();
               }
           }

          

           #endregion Methods



           /// <summary>
           /// 判断按键是否需要被拦截
           /// </summary>
           /// <param name="key">判定的按键</param>
           /// <returns>按键是否已被拦截</returns>
           private bool IsValidKey(KeyEventArgs key)
           {
               //禁用空格
               if (key.Key == Key.Space && this.CanInputSpace == false)
               {
                   // Returns true when the key has been swallowed, which makes OnKeyPreviewDown
                   // stop; false lets the key through. Space is blocked only when CanInputSpace is
                   // false.
                   key.Handled = true;
                   return true;
               }

               //锁定、禁用或只读时不允许输入
               if (!(!this.IsLock && this.IsEnabled == true) || this.IsReadOnly == true)
               {
                   // A locked, disabled or read-only box takes no keys at all.
                   key.Handled = true;
                   return true;
               }

               //禁用Ctrl键
               if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
               {
                   // Any key pressed with Ctrl held is blocked, which rules out shortcuts such as
                   // Ctrl+C, Ctrl+V, Ctrl+X and Ctrl+A.
                   key.Handled = true;
                   return true;

               }
               return false;
           }

           /// <summary>
           /// 从 HsSecureTextBox 中获取加密的字符串
           /// </summary>
           /// <returns>加密的字符串</returns>
           private string EncodePassword()
           {
               // Handle to the unmanaged BSTR copy of the password; finally zeroes and frees it if
               // it was allocated.
               IntPtr passwordPtr = IntPtr.Zero;
               try
               {
                   //如果为空密码的情况 
                   if (SecretCode.Length == 0)
                   {
                       // An empty password comes back as an empty string without calling the
                       // encoder.
                       return "";
                   }

                   //非空密码
                   passwordPtr = Marshal.SecureStringToBSTR(this.SecretCode);
                   // With SupportEncoder on, the plain string goes through the encoder, and a DES
                   // encoder is created when none is set; otherwise the plain string itself is
                   // returned.
                   if (this.SupportEncoder == true)
                   {
                       // Encoder进行加密
                       if (this.Encoder == null)
                       {
                           this.Encoder = new DesSecureTextBoxEncoder();
                       }
                       return this.Encoder.Encode(Marshal.PtrToStringBSTR(passwordPtr));
                   }
                   return Marshal.PtrToStringBSTR(passwordPtr);
               }
               catch (Exception)
               {
                   // Any failure while unprotecting or encoding yields an empty string instead of
                   // an exception.
                   return string.Empty;
               }
               finally
               {
                   if (IntPtr.Zero != passwordPtr)
                   {
                       // ZeroFreeBSTR overwrites the unmanaged copy before freeing it.
                       Marshal.ZeroFreeBSTR(passwordPtr);
                   }
               }
           }


           /// <summary>
           /// Static pass-through to RandomDESCryptoService.Decode.
           /// </summary>
           [Obsolete]
           public static string Decode(string data)
           {
               return RandomDESCryptoService.Decode(data);
           }

           /// <summary>
           /// 从 HsSecureTextBox 中获取解密密码字符串
           /// </summary>
           /// <param name="encryptBefore">加密的字符串</param>
           /// <returns>解密后的明文</returns>
           private string DecodePassword(string encryptBefore)
           {
               // With SupportEncoder on, a DES encoder is created if Encoder is null, and the text
               // is then decoded by RandomDESCryptoService.Decode. With it off, the input is
               // already plain and is returned unchanged.
               if (this.SupportEncoder)
               {
                   // Encoder进行解密
                   if (this.Encoder == null)
                   {
                       this.Encoder = new DesSecureTextBoxEncoder();
                   }
                   return RandomDESCryptoService.Decode(encryptBefore);
               }
               return encryptBefore;
           }

       
           /// <summary>
           /// 清除所有的文字
           /// </summary>
           public void Clear()
           {
               // Same effect as SetPasswordValue with an empty string.
               this.SetPasswordValue("");
           }

           /// <summary>
           /// 设置密码
           /// </summary>
           /// <param name="value">密码明文</param>
           public void SetPasswordValue(string value)
           {
               // Both buffers are cleared first, so the new value replaces the password rather
               // than extending it.
               this.SecretCode.Clear();
               this.stringBuilder.Clear();

               // Null is treated as an empty password.
               if (value != null)
               {
                   // Each character goes into the SecureString and adds one mask character: "ab1"
                   // with the default '*' gives Text "***".
                   Array.ForEach(value.ToArray(), c =>
                   {
                       this.SecretCode.AppendChar(c);
                       this.stringBuilder.Append(this.PasswordChar);
                   });
               }
               // Text is set to the mask whatever IsEyeOpen says, and TextChanged is raised even
               // when the value is unchanged.
               this.Text = this.stringBuilder.ToString();
               OnTextChanged(this, EventArgs.Empty);
           }

           /// <summary>
           /// 开始校验
           /// </summary>
           public void StartTextValidation()
           {
               // Without a Validation object, this method does nothing.
               if (this.Validation == null) return;
               IntPtr valuePtr = IntPtr.Zero;
               try
               {
                   if (this.SecretCode.Length == 0)
                   {
                       // An empty password is validated as string.Empty, without unprotecting
                       // anything.
                       this.validationResult = this.Validation.Validate(string.Empty);
                   }
                   else
                   {
                       valuePtr = Marshal.SecureStringToBSTR(this.SecretCode);
                       this.validationResult = this.Validation.Validate(Marshal.PtrToStringBSTR(valuePtr));
                   }

                   // A null result counts as valid and clears the error text and flag.
                   if (null != this.validationResult && !this.validationResult.IsValid)
                   {
                       this.ValidationError = this.validationResult.ErrorContent.ToString();
                       this.HasValidationError = true;

                   }
                   else
                   {
                       this.ValidationError = string.Empty;
                       this.HasValidationError = false;
                   }
                   // A failure sets IsOpen when it is not already set; a pass leaves IsOpen as it
                   // is.
                   if (this.HasValidationError && !this.IsOpen)
                   {
                       this.IsOpen = true;
                   }
               }
               catch (Exception)
               {
               }
               finally
               {
                   // The BSTR is zeroed and freed even when Validate throws; the exception itself
                   // is swallowed by the empty catch.
                   if (IntPtr.Zero != valuePtr)
                   {
                       Marshal.ZeroFreeBSTR(valuePtr);
                   }
               }
           }


           /// <summary>
           /// 失去焦点后调用
           /// </summary>
           /// <param name="e">路由事件参数</param>
           protected override void OnLostFocus(RoutedEventArgs e)
           {
               base.OnLostFocus(e);
               // While the eye button is shown and the password is revealed, leaving the box puts
               // the mask back and closes the eye, which raises EyeOpenChanged. Empty or
               // whitespace Text skips this.
               if(EyeButtonVisibility==Visibility.Visible)
               {
                  

                   if (!string.IsNullOrEmpty(this.Text)&&!string.IsNullOrWhiteSpace(this.Text))
                   {
                     
                         if (IsEyeOpen)                   
                         {
                             Text = stringBuilder.ToString();
                           
                             IsEyeOpen = false;
                         }
                     

                   }
                  
               }
               

             
           }

           /// <summary>
           /// 获得焦点后调用
           /// </summary>
           /// <param name="e">路由事件参数</param>
           protected override void OnGotFocus(RoutedEventArgs e)
           {
               base.OnGotFocus(e);
               if (EyeButtonVisibility == Visibility.Visible)
               {

                   // Records whether the box was blank when focus arrived; whitespace-only Text
                   // counts as blank.
                   if (!string.IsNullOrEmpty(this.Text) && !string.IsNullOrWhiteSpace(this.Text))
                        isEmpty = false;
                   else
                        isEmpty = true;

                  
               }
           }

           /// <summary>
           /// Handles the Lost Keyboard Focus event.
           /// </summary>
           /// <param name="e">The <see cref="System.Windows.Input.KeyboardFocusChangedEventArgs"/> instance containing the event data.</param>
           protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
           {
               //停止加密输入模式
               Stop();

               //获取明文
               this.SetValue(ValueProperty, EncodePassword());
               // Input is stopped and Value refreshed before the base handler runs, so anything
               // bound to Value sees the final encoded password once focus has left.
               base.OnLostKeyboardFocus(e);
           }

           /// <summary>
           /// 获取焦点的时候调用
           /// </summary>
           /// <param name="e">路由事件参数</param>
           protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
           {
               // Starts the timer or the hook before the base handler runs.
               GoIn();

               base.OnGotKeyboardFocus(e);
           }

           /// <summary>
           /// 在预览按键之前进行处理
           /// </summary>
           /// <param name="key">路由事件参数</param>
           private void OnKeyPreviewDown(KeyEventArgs key)
           {
   
               // Keys swallowed by IsValidKey stop here, before the base handler sees them.
               if (IsValidKey(key)) return;

               base.OnPreviewKeyDown(key);
               if (key.Key == Key.Back)
               {
                   if (this.SelectionLength == 0)
                   {
                       //没有选中文本时删除光标前一个字符
                       if (this.sCode.Length > 0 && this.SelectionStart > 0)
                       {
                           // Backspace with no selection removes the character before the caret
                           // from both buffers; for example, four characters with the caret at 2
                           // lose index 1. The event is not marked handled here.
                           this.sCode.RemoveAt(this.SelectionStart - 1);

                           OnTextChanged(this, EventArgs.Empty);

                           this.stringBuilder = this.stringBuilder.Remove(this.SelectionStart - 1, 1);
                           // Value is refreshed after each single-character deletion.
                           this.SetValue(ValueProperty, EncodePassword());
                       }
                   }
                   else
                   {
                       // With a selection, the selected range is removed from the plain password,
                       // and the key is marked handled so nothing else deletes again.
                       DeleteSelectionIndex();
                       key.Handled = true;
                   }
               }
               else if (key.Key == Key.Delete)
               {

                   if (this.SelectionLength == 0)
                   {
                       // Delete removes the character after the caret, and only when the caret is
                       // before the end of both buffers.
                       if (this.sCode.Length > 0 && this.SelectionStart < this.sCode.Length
                           && this.SelectionStart < stringBuilder.Length)
                       {
                           this.sCode.RemoveAt(this.SelectionStart);

                           OnTextChanged(this, EventArgs.Empty);


                           this.stringBuilder = this.stringBuilder.Remove(this.SelectionStart, 1);
                           this.SetValue(ValueProperty, EncodePassword());
                       }
                   }
                   else
                   {
                       DeleteSelectionIndex();
                       key.Handled = true;
                   }
               }
               else if (key.Key == Key.Space)
               {

                   // Spaces are inserted here because OnPreviewTextInput skips " ". inputToken is
                   // upper-cased under Caps Lock or Shift, as in InsertCharNotTimer, so a pending
                   // token is compared in the same case.
                   lock (this) /* lock the inputToken */
                   {
                       //InputToken toUpper
                       if (CapsLockStatus && inputToken >= 'a' && inputToken <= 'z')
                       {
                           //A asc 65,a asc 97
                           inputToken = (char)(inputToken - 32);
                       }

                       int caretPos = this.SelectionStart;
                       if (this.sCode.Length < this.MaxLength)
                       {                       
                           // A real space goes in at the caret, while the mask character is
                           // appended at the end; the visible Text is the same because every mask
                           // character is identical.
                           this.sCode.InsertAt(caretPos, GetCharFromString(" "));
                           this.stringBuilder.Append(this.PasswordChar);
                           OnTextChanged(this, EventArgs.Empty);
                       }
                       // Text is rebuilt from the mask, the caret moves one past its old position,
                       // and the key is handled so the box does not add a space of its own.
                       this.Text = stringBuilder.ToString();
                       this.SelectionStart = caretPos + 1;
                       key.Handled = true;
                   }
                   this.SetValue(ValueProperty, EncodePassword());
               }

               else if (key.Key == Key.ImeProcessed)//如果是中文输入法
               {
                   // Keys produced by an input method are swallowed.
                   key.Handled = true;//则不允许输入
               }
           }

           /// <summary>
           /// 删除选中的文本
           /// </summary>
           private void DeleteSelectionIndex()
           {
               // Works on the decoded plain text, so it depends on the built-in decoder;
               // OnSelectionChanged keeps selections empty when a custom encoder is set.
               string plain = DecodePassword(this.Value);
               int start = this.SelectionStart;

               // For example, plain "abcdef" with selection start 1 and length 3 leaves "aef",
               // which gives three mask characters and puts the caret back at 1.
               string s = plain.Remove(this.SelectionStart, this.SelectionLength);
               this.sCode.Clear();
               stringBuilder.Clear();

               if (!string.IsNullOrEmpty(s))
               {
                   Array.ForEach(s.ToArray(), c =>
                   {
                       this.sCode.AppendChar(c);
                       this.stringBuilder.Append(this.PasswordChar);
                   });
               }

               // Text shows the plain password while the eye is open and the mask otherwise.
               if (IsEyeOpen) this.Text = DecodePassword(EncodePassword()); else this.Text = stringBuilder.ToString();

               this.SelectionStart = start;
           }

           /// <summary>
           /// 在预览按键之前进行处理
           /// </summary>
           /// <param name="e">路由事件参数</param>
           protected override void OnPreviewKeyDown(KeyEventArgs e)
           {
               // Every preview key-down goes to OnKeyPreviewDown, which calls the base handler
               // itself only for keys that IsValidKey lets through.
               OnKeyPreviewDown(e);
           }


           /// <summary>
           /// Shared insert path for typed text and hook keys. Under the instance lock it first
           /// checks s against the pending timer letter, then replaces any selection, then inserts
           /// the first character of s at the caret while the SecureString is below MaxLength.
           /// Empty or whitespace-only strings insert nothing, but Value is still refreshed
           /// afterwards.
           /// </summary>
           private void InsertCharNotTimer(string s)
           {
               lock (this)
               {
                   //InputToken toUpper
                   if (CapsLockStatus && inputToken >= 'a' && inputToken <= 'z')
                   {
                       //A asc 65,a asc 97
                       inputToken = (char)(inputToken - 32);
                   }
                   // A character equal to the pending token clears it, which lets the timer send
                   // the next one. The character is still inserted; the Backspace typed after it
                   // is what removes it.
                   if (s == inputToken.ToString())
                   {
                       inputToken = (char)0;
                   }


                   //加/* Speacil process the special char(such as enter, etc. */

                   if (!string.IsNullOrEmpty(s.Trim()))
                   {

                       /* If text is selected, we treat it as any insert operation begins
                        * with deleting the selected text first. Then we just put the text
                        * which is inputted to the first character position of the deleted text. */
                       if (this.SelectionLength > 0)
                       {

                           // Replacing a selection first rebuilds both buffers without the
                           // selected range, the same way DeleteSelectionIndex does, and the new
                           // character then goes in where the selection started.
                           string plain = DecodePassword(this.Value);
                           int start = this.SelectionStart;
                           string t = plain.Remove(this.SelectionStart, this.SelectionLength);

                           this.sCode.Clear();
                           stringBuilder.Clear();
                           if (!string.IsNullOrEmpty(t))
                           {
                               Array.ForEach(t.ToArray(), c =>
                               {
                                   this.sCode.AppendChar(c);
                                   this.stringBuilder.Append(this.PasswordChar);
                               });
                           }

                           if (IsEyeOpen) this.Text = DecodePassword(EncodePassword()); else this.Text = stringBuilder.ToString();

                           this.SelectionStart = start;
                       }


                       /* Insert text */
                       int caretPos = this.SelectionStart;
                       // Once the SecureString has reached MaxLength, the character is not added
                       // to either buffer.
                       if (this.sCode.Length < this.MaxLength)
                       {
                           this.sCode.InsertAt(caretPos, GetCharFromString(s));
                           // The mask character is appended at the end, as in the Space branch,
                           // because every mask character is identical.
                           this.stringBuilder.Append(this.PasswordChar);
                           OnTextChanged(this, EventArgs.Empty);
                       }
                       this.Text = stringBuilder.ToString();
                       this.SelectionStart = caretPos + 1;
                   }
               }

               // With the eye button shown and the built-in encoder, an open eye keeps the plain
               // password in Text and restores the caret. A closed eye, and every other case, only
               // refreshes Value.
               if (this.EyeButtonVisibility == Visibility.Visible && IsDefaultEncoder())
               {
                   if (!IsEyeOpen)
                   {
                       this.SetValue(ValueProperty, EncodePassword());

                   }
                   else
                   {
                       int index = this.SelectionStart;
                       // Decoding replaces Text with the plain password, so the caret index is
                       // saved before and restored after.
                       this.Text = DecodePassword(EncodePassword());
                       this.Focus();
                       this.SelectionStart = index;

                   }

               }
               else
               {
                   this.SetValue(ValueProperty, EncodePassword());
               }

           }

           /// <summary>
           /// 处理用小键盘输入的消息
           /// </summary>
           /// <param name="e">路由事件参数</param>
           protected override void OnPreviewTextInput(TextCompositionEventArgs e)
           {           

               // Spaces are left to the Space branch of OnKeyPreviewDown, which inserts them.
               if (e.Text == " ")
                   return;

               base.OnPreviewTextInput(e);

               this.InsertCharNotTimer(e.Text);
               // Marked handled so the box does not insert the typed text itself; only the masked
               // or plain text written by this class appears.
               e.Handled = true;
           }

           /// <summary>
           /// Handles the SelectionChanged event.
           /// </summary>
           /// <param name="e">A <see cref="System.Windows.RoutedEventArgs"/> as method arguments.</param>
           protected override void OnSelectionChanged(RoutedEventArgs e)
           {
               // With a custom encoder any selection is collapsed, because the paths that remove a
               // selection decode Value.
               if (!IsDefaultEncoder())
               {
                   if (this.SelectionLength > 0)
                   {
                       this.SelectionLength = 0;
                   }
               }
               base.OnSelectionChanged(e);
           }

           /// <summary>
           /// 当鼠标移动时处理
           /// </summary>
           /// <param name="e">鼠标事件参数</param>
           protected override void OnMouseMove(MouseEventArgs e)
           {
               // For the same reason, left-button drags are swallowed when a custom encoder is
               // set, which blocks selecting with the mouse.
               if (!IsDefaultEncoder())
               {
                   if (e.LeftButton == MouseButtonState.Pressed)
                   {
                       e.Handled = true;
                   }
               }
               base.OnMouseMove(e);
           }

           /// <summary>
           /// 当鼠标右键点击弹出选项窗口时处理
           /// </summary>
           /// <param name="e">鼠标事件参数</param>
           protected override void OnContextMenuOpening(ContextMenuEventArgs e)
           {
               // Handled on every call, so the context menu never opens, and copy and paste
               // through it are not available.
               e.Handled = true;
               base.OnContextMenuOpening(e);
           }
       }
}
