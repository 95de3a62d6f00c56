/*
 * Surrounds a window with four GlowWindow edges and keeps them placed and lit as the window moves,
 * resizes and changes state. SourceInitialized installs a hook on the window's native message
 * stream; Loaded then creates and shows the four edges and subscribes to state changes. From then
 * on the hook repositions the edges on move and size messages, while state changes switch glowing
 * on or off, with a 200 ms timer delaying the glow after a restore while the system minimize
 * animation plays. The edge windows, the timer, the native handle and the last seen window
 * position are the state all handlers share, and every edge access is null-checked so handlers
 * that run before Loaded do nothing.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using TORREBEX.WPF.Controls.Common;

namespace TORREBEX.WPF.Controls.Behaviours
{
	/// <summary>
	/// Behaviour class for a <see cref="Window"/> that creates four <see cref="GlowWindow"/>s that frame the associated <see cref="Window"/>.
	/// </summary>
	public class GlowWindowBehavior : Behavior<Window>
	{
		/// <summary>
		/// Delay before glowing again after a restore; set to 200 ms in the static constructor and
		/// used as the minimize timer interval.
		/// </summary>
		private static readonly TimeSpan TimeSpan;

		private GlowWindow _leftGlowWindowWindow;
		private GlowWindow _rightGlowWindowWindow;
		private GlowWindow _topGlowWindowWindow;
		private GlowWindow _bottomGlowWindowWindow;

		private DispatcherTimer _minimizeTimer;

		/// <summary>
		/// Set in SourceInitialized; while it is zero, WindowMoved returns without touching the
		/// edges.
		/// </summary>
		private IntPtr _handle;
		/// <summary>
		/// Last position reported by a WINDOWPOS message, compared against each new one to skip
		/// repositioning when nothing changed.
		/// </summary>
		private WindowPos _windowPos;

		static GlowWindowBehavior()
		{
			TimeSpan = TimeSpan.FromMilliseconds(200);
		}

		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, this is true for an HsWindow that either asks
		/// for no window style or has no GlowBrush; for a plain Window it is false, so the edges
		/// are still created.
		/// </summary>
		private bool UseNoneWindowStyle
		{
			get { return (AssociatedObject as HsWindow) != null && ((HsWindow) AssociatedObject).UseNoneWindowStyle || AssociatedObject is HsWindow && ((HsWindow)AssociatedObject).GlowBrush == null; }
		}

		/// <summary>
		/// Always false for a window that is not an HsWindow, which takes the simple opacity path
		/// in AssociatedObjectLoaded.
		/// </summary>
		private bool WindowTransitionsEnabled
		{
			get { return AssociatedObject as HsWindow != null && ((HsWindow) AssociatedObject).WindowTransitionsEnabled; }
		}

		protected override void OnAttached()
		{
			base.OnAttached();
			// StateChanged is not hooked here but in the Loaded handler, after the edges exist.
			AssociatedObject.SourceInitialized += AssociatedObjectSourceInitialized;
			AssociatedObject.Loaded += AssociatedObjectLoaded;
			AssociatedObject.Unloaded += AssociatedObjectUnloaded;
		}

		/// <summary>
		/// Stopping first cancels a delayed glow still pending from an earlier restore. On a return
		/// to Normal, glowing waits one timer tick when the timer exists, the system minimize
		/// animation is on and the taskbar is not ignored; otherwise it starts at once. Maximized
		/// and Minimized both switch the glow off.
		/// </summary>
		private void AssociatedObjectStateChanged(object sender, EventArgs eventArgs)
		{
			if (_minimizeTimer != null)
				_minimizeTimer.Stop();
			if (AssociatedObject.WindowState == WindowState.Normal)
			{
				var hsWindow = AssociatedObject as HsWindow;
				var ignoreTaskbar = hsWindow != null && hsWindow.IgnoreTaskbarOnMaximize;

				if (_minimizeTimer != null && SystemParameters.MinimizeAnimation && !ignoreTaskbar)
					_minimizeTimer.Start();
				else
					DoGlow();
			}
			else
				DontGlow();
		}

		/// <summary>
		/// Only the timer is stopped, detached and released; the edge windows and the message hook
		/// stay in place.
		/// </summary>
		private void AssociatedObjectUnloaded(object sender, RoutedEventArgs routedEventArgs)
		{
			if (_minimizeTimer != null && AssociatedObject != null)
			{
				_minimizeTimer.Stop();
				_minimizeTimer.Tick -= MinimizeTimerOnTick;
				_minimizeTimer = null;
			}
		}

		/// <summary>
		/// Stopping on the first tick makes the timer one-shot, so each restore lights the edges
		/// once.
		/// </summary>
		private void MinimizeTimerOnTick(object sender, EventArgs e)
		{
			if (_minimizeTimer != null)
				_minimizeTimer.Stop();
			DoGlow();
		}

		/// <summary>
		/// IsGlowing is set on all edges before Update is called on them, so each edge refreshes
		/// with its new state.
		/// </summary>
		private void DoGlow()
		{
			if (_leftGlowWindowWindow != null) _leftGlowWindowWindow.IsGlowing = true;
			if (_topGlowWindowWindow != null) _topGlowWindowWindow.IsGlowing = true;
			if (_rightGlowWindowWindow != null) _rightGlowWindowWindow.IsGlowing = true;
			if (_bottomGlowWindowWindow != null) _bottomGlowWindowWindow.IsGlowing = true;
			OnGlowChanged();
		}

		private void DontGlow()
		{
			if (_leftGlowWindowWindow != null) _leftGlowWindowWindow.IsGlowing = false;
			if (_topGlowWindowWindow != null) _topGlowWindowWindow.IsGlowing = false;
			if (_rightGlowWindowWindow != null) _rightGlowWindowWindow.IsGlowing = false;
			if (_bottomGlowWindowWindow != null) _bottomGlowWindowWindow.IsGlowing = false;
			OnGlowChanged();
		}

		private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
		{
			if (UseNoneWindowStyle || AssociatedObject == null)
				return;

			// Removing before adding leaves exactly one handler even if Loaded fires more than
			// once.
			AssociatedObject.StateChanged -= AssociatedObjectStateChanged;
			AssociatedObject.StateChanged += AssociatedObjectStateChanged;


			// The timer is created once and reused; the Unloaded handler sets it back to null.
			if (_minimizeTimer == null)
			{
				_minimizeTimer = new DispatcherTimer {Interval = TimeSpan};
				_minimizeTimer.Tick += MinimizeTimerOnTick;
			}

			_leftGlowWindowWindow = new GlowWindow(AssociatedObject, GlowDirection.Left);
			_rightGlowWindowWindow = new GlowWindow(AssociatedObject, GlowDirection.Right);
			_topGlowWindowWindow = new GlowWindow(AssociatedObject, GlowDirection.Top);
			_bottomGlowWindowWindow = new GlowWindow(AssociatedObject, GlowDirection.Bottom);

			// The edges are shown first, then updated so they take their initial bounds and glow
			// state.
			CreateGlowWindows();
			OnGlowChanged();

			if (!WindowTransitionsEnabled)
			{
				//this is a special fix: we should set the opacity of the glow windows after the opacity storyboards are initialized
				//f.e. when the windows are created the opacity storyboard doesn't know that the glow windows are hidden and sets their opacity to 1
				AssociatedObject.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action) (() => SetOpacity(1)));
				return;
			}

			// With transitions on, each edge's opacity storyboard is started, and visibility
			// changes either restart the storyboards or hide the edges.
			ReplaceStoryboards();
			AssociatedObject.IsVisibleChanged += AssociatedObjectIsVisibleChanged;
			AssociatedObject.Closing += AssociatedObjectClosing;
		}

		/// <summary>
		/// Returns IntPtr.Zero and never sets handled, so every message still reaches normal window
		/// processing.
		/// </summary>
		private IntPtr HwndHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			switch ((WindowMessage) msg)
			{
				case WindowMessage.WINDOWPOSCHANGING:
				case WindowMessage.WINDOWPOSCHANGED:
					ArgumentGuard.IsNotDefault<IntPtr>(lParam);
					var newWindowPos = (WindowPos) Marshal.PtrToStructure(lParam, typeof (WindowPos));

					// lParam points to a WINDOWPOS structure; the edges move only when it differs
					// from the previous one.
					if (!newWindowPos.Equals(_windowPos))
						WindowMoved();
					_windowPos = newWindowPos;
					break;

				// Size messages always reposition, without comparing positions.
				case WindowMessage.SIZE:
				case WindowMessage.SIZING:
					WindowMoved();
					break;
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// Hiding the window sets the edges' opacity to 0; showing it again restarts their
		/// storyboards.
		/// </summary>
		private void AssociatedObjectIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (AssociatedObject.IsVisible)
				ReplaceStoryboards();
			else
				SetOpacity(0);
		}

		/// <summary>
		/// Windows without glow get no hook at all; the handle is kept for later GetWindowRect
		/// calls.
		/// </summary>
		private void AssociatedObjectSourceInitialized(object sender, EventArgs e)
		{
			if (UseNoneWindowStyle || AssociatedObject == null)
				return;

			//listen on every windows message for this window
			_handle = new WindowInteropHelper(AssociatedObject).Handle;
			// FromHwnd can return null, in which case no hook is added and the edges are never
			// repositioned by messages.
			var mainWindowSrc = HwndSource.FromHwnd(_handle);

			if (mainWindowSrc != null) mainWindowSrc.AddHook(HwndHook);
		}

		private void SetOpacity(double newOpacity)
		{
			if (_leftGlowWindowWindow != null) _leftGlowWindowWindow.Opacity = newOpacity;
			if (_rightGlowWindowWindow != null) _rightGlowWindowWindow.Opacity = newOpacity;
			if (_topGlowWindowWindow != null) _topGlowWindowWindow.Opacity = newOpacity;
			if (_bottomGlowWindowWindow != null) _bottomGlowWindowWindow.Opacity = newOpacity;
		}

		/// <summary>
		/// Each edge plays its own OpacityStoryboard; edges whose storyboard is null are skipped.
		/// </summary>
		private void ReplaceStoryboards()
		{
			if (_leftGlowWindowWindow != null && _leftGlowWindowWindow.OpacityStoryboard != null) _leftGlowWindowWindow.BeginStoryboard(_leftGlowWindowWindow.OpacityStoryboard);
			if (_rightGlowWindowWindow != null && _rightGlowWindowWindow.OpacityStoryboard != null) _rightGlowWindowWindow.BeginStoryboard(_rightGlowWindowWindow.OpacityStoryboard);
			if (_topGlowWindowWindow != null && _topGlowWindowWindow.OpacityStoryboard != null) _topGlowWindowWindow.BeginStoryboard(_topGlowWindowWindow.OpacityStoryboard);
			if (_bottomGlowWindowWindow != null && _bottomGlowWindowWindow.OpacityStoryboard != null) _bottomGlowWindowWindow.BeginStoryboard(_bottomGlowWindowWindow.OpacityStoryboard);
		}

		private void CreateGlowWindows()
		{
			if (_leftGlowWindowWindow != null) _leftGlowWindowWindow.Show();
			if (_rightGlowWindowWindow != null) _rightGlowWindowWindow.Show();
			if (_topGlowWindowWindow != null) _topGlowWindowWindow.Show();
			if (_bottomGlowWindowWindow != null) _bottomGlowWindowWindow.Show();
		}

		private void WindowMoved()
		{
			RECT rect;
			// GetWindowRect gives the window's screen rectangle; if the call fails the edges keep
			// their previous bounds.
			if (_handle == IntPtr.Zero || !NativeMethods.GetWindowRect(_handle, out rect)) return;
			if (_leftGlowWindowWindow != null) _leftGlowWindowWindow.UpdateWindowBounds(rect);
			if (_rightGlowWindowWindow != null) _rightGlowWindowWindow.UpdateWindowBounds(rect);
			if (_topGlowWindowWindow != null) _topGlowWindowWindow.UpdateWindowBounds(rect);
			if (_bottomGlowWindowWindow != null) _bottomGlowWindowWindow.UpdateWindowBounds(rect);
		}

		/// <summary>
		/// Called after every change to IsGlowing and once after the edges are first shown.
		/// </summary>
		private void OnGlowChanged()
		{
			if (_leftGlowWindowWindow != null) _leftGlowWindowWindow.Update();
			if (_rightGlowWindowWindow != null) _rightGlowWindowWindow.Update();
			if (_topGlowWindowWindow != null) _topGlowWindowWindow.Update();
			if (_bottomGlowWindowWindow != null) _bottomGlowWindowWindow.Update();
		}

		/// <summary>
		/// Unless the close was cancelled, the visibility handler is removed, so hiding the closing
		/// window no longer changes edge opacity.
		/// </summary>
		private void AssociatedObjectClosing(object sender, CancelEventArgs e)
		{
			if (!e.Cancel)
				AssociatedObject.IsVisibleChanged -= AssociatedObjectIsVisibleChanged;
		}
	}
}
