/*
 * Hosts a floated menu's content in its own window. The constructor sets the title, links the
 * item's content back to this window and marks the item floated. It also subscribes to the owner
 * window's Closed event, so closing the owner closes this window. The content moves into the
 * window on Loaded. On Closing it is detached and handed back through the controller's
 * ReturnDocByWnd.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace TORREBEX.WPF.Controls
{
	public partial class HsMenuFloatWnd : HsWindow
	{
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private HsMenuItem menuItem;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string iconResourceKey;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string wndTitle;

		public HsMenuItem MenuItem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.menuItem;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.menuItem = value;
			}
		}
		public string IconResourceKey
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.iconResourceKey;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.iconResourceKey = value;
			}
		}
		public string WndTitle
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.wndTitle;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.wndTitle = value;
			}
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
		public HsMenuFloatWnd(HsMenuItem menuItem, HsMenuControl menuControl)
		{
            this.InitializeComponent();
            this.Title = menuItem.MenuName;

			if (menuItem.Content != null)
			{
				// MenuItem is assigned only when the item has content.
				menuItem.Content.FloatedWnd = this;
				this.MenuItem = menuItem;
			}
            menuItem.IsFloated = true;

            this.Loaded += new System.Windows.RoutedEventHandler(this.OnWndLoaded);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnWndClosing);
			Window window = Window.GetWindow(menuControl);
			if (window != null)
			{
				// Removing the handler before adding it keeps at most one subscription of this
				// window's handler on the owner's Closed event.
				window.Closed -= new System.EventHandler(this.OnOwnerWindowClosed);
				window.Closed += new System.EventHandler(this.OnOwnerWindowClosed);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnOwnerWindowClosed(object sender, System.EventArgs e)
		{
			//窗体关闭，则会通知菜单控制器回收
			base.Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshLocation()
		{
			CursorInterop.NativeCursor.CursorPosition cursorPosition;
			//获取鼠标当前值，如果成功则设置为窗体的XY
            if (CursorInterop.NativeCursor.GetCursorPos(out cursorPosition))
            {
                // This puts the cursor 50 pixels inside the window's top-left corner. For example,
                // a cursor at (400, 300) gives Left 350 and Top 250. If GetCursorPos fails, the
                // position stays as it was.
                base.Left = (double)(cursorPosition.X - 50);
                base.Top = (double)(cursorPosition.Y - 50);
            }

            //如果没显示的话，显示一下
            if (!base.IsVisible)
                base.Visibility = Visibility.Visible;
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnWndLoaded(object sender, System.Windows.RoutedEventArgs e)
		{
            this.contentControl.Content = this.MenuItem.Content;
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnWndClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            // The content is detached from this window before ReturnDocByWnd is called, so the
            // same element can be placed in another parent.
            this.contentControl.Content = null;
            this.MenuItem.Content.MenuControl.ReturnDocByWnd(this.MenuItem.MenuID);
        }
	}
}
