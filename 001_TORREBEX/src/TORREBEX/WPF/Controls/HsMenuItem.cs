/*
 * Holds the data for one menu entry and a collection type for such entries. The data is a header
 * data context, name, ID, DLL name, class full name, owning control, content, default-open flag,
 * position index and floating/belonging flags. Only the Content and Index setters raise
 * PropertyChanged; every other setter stores its value silently, so bound views will not see later
 * changes to those properties. The MenuControl, Content, IsFloated, IsBelongNormal and
 * IsBelongFold setters are internal, so code outside this assembly can only read them.
 * MenuItemsCollection adds nothing to ObservableCollection.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

namespace TORREBEX.WPF.Controls
{
	public class HsMenuItem : INotifyPropertyChanged
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private object headerDataContext;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string menuName;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string menuId;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string dllName;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string classFullName;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private HsMenuControl menuControl;
		/// <summary>
		/// Backing field for Content, one of the two properties whose setter notifies listeners.
		/// </summary>
		private HsMenuBase content;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool defaultOpen;
		/// <summary>
		/// Backing field for Index, the other property whose setter notifies listeners.
		/// </summary>
		private int index;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isFloated;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isBelongNormal;
		/// <summary>
		/// The explicit false matches the default value of a bool field.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isBelongFold = false;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PropertyChangedEventHandler propertyChanged;
		public object HeaderDataContext
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return headerDataContext;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				headerDataContext = value;
			}
		}

		public string MenuName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return menuName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				menuName = value;
			}
		}

		public string MenuID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return menuId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				menuId = value;
			}
		}

		public string DllName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return dllName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				dllName = value;
			}
		}

		public string ClassFullName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return classFullName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				classFullName = value;
			}
		}

		public HsMenuControl MenuControl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return menuControl;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				menuControl = value;
			}
		}

		public HsMenuBase Content
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return content;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				content = value;
				// Notifies only after the field is stored, so a handler reading Content sees the
				// new value. The property name comes from a string lookup.
				OnPropertyChanged(Resources2.StringLookup.Nk3zfvvhnc(22168));
			}
		}

		public bool DefaultOpen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return defaultOpen;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// No notification here, so changing DefaultOpen after binding does not update
				// bound views.
				defaultOpen = value;
			}
		}

		public int Index
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return index;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				index = value;
				// Like Content, Index notifies after the store, using a name from the same lookup.
				OnPropertyChanged(Resources2.StringLookup.Nk3zfvvhnc(22186));
			}
		}

		public bool IsFloated
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isFloated;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				isFloated = value;
			}
		}

		public bool IsBelongNormal
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isBelongNormal;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				isBelongNormal = value;
			}
		}

		public bool IsBelongFold
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isBelongFold;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				isBelongFold = value;
			}
		}

		/// <summary>
		/// Both accessors update the handler field lock-free. Each builds a new delegate from a
		/// snapshot and swaps it in with CompareExchange only if the field still holds that
		/// snapshot. Otherwise it retries with the value another thread wrote, so concurrent
		/// subscriptions are not lost.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine((Delegate)propertyChangedEventHandler2, (Delegate)value);
					propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					// Removing the last handler leaves the field null. Removing a handler that was
					// never added leaves the delegate unchanged.
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove((Delegate)propertyChangedEventHandler2, (Delegate)value);
					propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.propertyChanged != null)
			{
				this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HsMenuItem()
		{
		}
	}
	/// <summary>
	/// Being an ObservableCollection, it raises CollectionChanged when items are added, removed,
	/// replaced or moved. Item property changes are reported only through each item's own
	/// PropertyChanged.
	/// </summary>
	public class MenuItemsCollection : ObservableCollection<HsMenuItem>
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MenuItemsCollection()
		{
		}
	}
}
