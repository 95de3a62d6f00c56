/*
 * Serves as the base user control for a menu's content, holding its identity data, a link to the
 * menu controller and the floating window that may host it. Floating goes through the controller's
 * FloatMenu, and the flag is set only when that call returns an object. Changing the activation
 * state shows or hides the control, raises a routed event and then a property-change notice. The
 * opened event fires once, on the first Loaded. The three routed events are registered in the
 * static constructor.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;

namespace TORREBEX.WPF.Controls
{
	[ToolboxItem(false)]
	[ToolboxItemFilter("TORREBEX.WPF.Controls")]
	[DesignTimeVisible(false)]
	public class HsMenuBase : System.Windows.Controls.UserControl, System.ComponentModel.INotifyPropertyChanged
	{
        #region 属性
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string menuId;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string dllName;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string classFullName;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private object headerDataContext;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private HsMenuControl menuControl;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private HsMenuFloatWnd floatedWnd;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string iconResourceKey;
		public string MenuID
		{
			get
			{
				return this.menuId;
			}
			internal set
			{
				this.menuId = value;
			}
		}
		public string DllName
		{
			get
			{
				return this.dllName;
			}
			internal set
			{
				this.dllName = value;
			}
		}
		public string ClassFullName
		{
			get
			{
				return this.classFullName;
			}
			internal set
			{
				this.classFullName = value;
			}
		}
		public object HeaderDataContext
		{
			get
			{
				return this.headerDataContext;
			}
			internal set
			{
				this.headerDataContext = value;
			}
		}
		public HsMenuControl MenuControl
		{
			get
			{
				return this.menuControl;
			}
			internal set
			{
				this.menuControl = value;
			}
		}
		public HsMenuFloatWnd FloatedWnd
		{
			get
			{
				return this.floatedWnd;
			}
			internal set
			{
				this.floatedWnd = value;
			}
		}
		public string IconResourceKey
		{
			get
			{
				return this.iconResourceKey;
			}
			internal set
			{
				this.iconResourceKey = value;
			}
		}
        #endregion
        #region 发出事件
		/// <summary>
		/// Being internal, code in the same assembly can change this flag without going through the
		/// setter's call to FloatMenu.
		/// </summary>
		internal bool isFloated;
		public bool IsFloated
		{
			get
			{
				return this.isFloated;
			}
			set
			{
				// Setting the current value again does nothing, so FloatMenu is called at most
				// once per change to true.
				if (this.isFloated == value)
					return;
				if (value)
				{
                    // MenuControl must be set before floating. A null result from FloatMenu leaves
                    // the flag false. Neither branch raises PropertyChanged for IsFloated.
                    if (MenuControl.FloatMenu(MenuID, null) == null) return;//浮动失败即返回
					this.isFloated = value;
				}
				else
				{
					// Unfloating only clears the flag. Nothing here tells the controller or closes
					// the floating window.
					this.isFloated = value;
				}
			}
		}

        private bool isActived;
        public bool IsActived
        {
            get { return this.isActived; }
            internal set
            {
                if (this.isActived == value)
                    return;
                // The field is updated before the events are raised, so handlers that read
                // IsActived already see the new state.
                this.isActived = value;

                //激活和切出事件
                if (value)
                    this.OnMenuActived(new System.Windows.RoutedEventArgs());
                else
                    this.OnMenuDeactived(new System.Windows.RoutedEventArgs());

                this.OnPropertyChanged("IsActived");
            }
        }
        public int ZIndex
        {
            get
            {
                object ret = this.GetValue(System.Windows.Controls.Panel.ZIndexProperty);
                // Panel.ZIndex defaults to 0, so the null branch is a guard. The cast holds
                // because the property stores an int.
                return (ret == null) ? 0 : (int)ret;
            }
            set
            {
                // The value only affects drawing order when the parent is a Panel.
                this.SetValue(System.Windows.Controls.Panel.ZIndexProperty, value);
            }
        }
        public HsMenuBase()
        {
            this.isOpened = false;
            // Loaded can fire again after the control is removed and re-added to the tree.
            // OnFirstLoaded uses isOpened so that MenuOpened is raised only once.
            this.Loaded += new System.Windows.RoutedEventHandler(this.OnFirstLoaded);
        }
        private void OnFirstLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((this.isOpened))
                return;

            this.isOpened = true;
            this.OnMenuOpened(new System.Windows.RoutedEventArgs());
        }
        #endregion
        /// <summary>
        /// This is set by OnFirstLoaded and never cleared, so it marks whether MenuOpened has
        /// already fired.
        /// </summary>
        private bool isOpened;

        /// <summary>
        /// 菜单打开事件
        /// </summary>
        public static readonly RoutedEvent MenuOpenedEvent;
		[System.ComponentModel.Description("菜单打开事件")]
		public event RoutedEventHandler MenuOpened
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				AddHandler(MenuOpenedEvent, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				RemoveHandler(MenuOpenedEvent, value);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void OnMenuOpened(System.Windows.RoutedEventArgs e)
        {
            //当视图打开事件时
            HandleOpened(this);

            // The caller's args object is changed in place before it is raised. HandleOpened runs
            // first and has an empty body.
            e.RoutedEvent = MenuOpenedEvent;
			e.Source = this;
			RaiseEvent(e);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleOpened(DependencyObject target)
		{
		}

		/// <summary>
		/// 菜单激活事件
		/// </summary>
		public static readonly RoutedEvent MenuActivedEvent;
		[System.ComponentModel.Description("菜单激活事件")]
		public event RoutedEventHandler MenuActived
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				AddHandler(MenuActivedEvent, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				RemoveHandler(MenuActivedEvent, value);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnMenuActived(System.Windows.RoutedEventArgs e)
		{
			// The control becomes visible before the routed event is raised, so handlers see it
			// shown.
			this.Visibility = System.Windows.Visibility.Visible;
			e.RoutedEvent = MenuActivedEvent;
			e.Source = this;
			RaiseEvent(e);
		}

		public static readonly RoutedEvent MenuDeactivedEvent;
		[System.ComponentModel.Description("菜单切出事件（从激活切出到未激活）")]
		public event RoutedEventHandler MenuDeactived
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				AddHandler(MenuDeactivedEvent, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				RemoveHandler(MenuDeactivedEvent, value);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnMenuDeactived(System.Windows.RoutedEventArgs e)
		{
			// Hidden keeps the control's layout space, unlike Collapsed, so surrounding layout
			// does not shift on deactivation.
			this.Visibility = System.Windows.Visibility.Hidden;
			e.RoutedEvent = MenuDeactivedEvent;
			e.Source = this;
			RaiseEvent(e);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		static HsMenuBase()
		{
            // MenuOpened and MenuDeactived use Direct routing, which reaches only handlers on this
            // element. MenuActived bubbles, so ancestors can handle activation.
            HsMenuBase.MenuOpenedEvent = EventManager.RegisterRoutedEvent("MenuOpened", RoutingStrategy.Direct, typeof(System.Windows.RoutedEventHandler), typeof(TORREBEX.WPF.Controls.HsMenuBase));
			HsMenuBase.MenuActivedEvent = EventManager.RegisterRoutedEvent("MenuActived", RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(TORREBEX.WPF.Controls.HsMenuBase));
			HsMenuBase.MenuDeactivedEvent = EventManager.RegisterRoutedEvent("MenuDeactived", RoutingStrategy.Direct, typeof(System.Windows.RoutedEventHandler), typeof(TORREBEX.WPF.Controls.HsMenuBase));
		}
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
                // The add accessor uses a lock-free loop. It reads the current list, combines it
                // with the new handler, and stores the result only if the field is still
                // unchanged. Otherwise it retries with the newer list, so concurrent subscriptions
                // are not lost.
                System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = global::System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChanged, value2, propertyChangedEventHandler2);
				}
				while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
                // The remove accessor uses the same compare-and-swap retry as add, built on
                // Delegate.Remove.
                System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = global::System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChanged, value2, propertyChangedEventHandler2);
				}
				while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler propertyChanged;
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPropertyChanged(string propertyName)
		{
			// With no subscribers, the notice is dropped.
			if (this.propertyChanged != null)
			{
				this.propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
