/*
 * Offers helpers for walking a WPF visual tree, a command that forwards to caller-supplied
 * delegates, a proxy that turns a one-way binding into a plain .NET event, and event argument
 * types for check-state changes. VisualTreeFinder searches downward through VisualTreeHelper
 * children by name and type, or upward through parents. GetNamedChildren keeps one
 * NamedChildCollector per call, merges results from recursive calls into it, and stops as soon as
 * every requested name is found. BindingProxy binds its own Value property to a path on a source
 * object and re-raises each later change with that source as sender. The two event accessors use
 * the same lock-free compare-and-swap pattern.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace VisualTreeUtil
{
	/// <summary>
	/// Static search routines over the visual tree. Every downward search visits children in index
	/// order and goes depth-first, so the earliest match in that order wins wherever only one
	/// result is kept.
	/// </summary>
	internal static class VisualTreeFinder
	{
		/// <summary>
		/// Collects the elements whose Name is in names into a dictionary keyed by that name. It
		/// returns early once the dictionary holds as many entries as names has items. Example:
		/// with names ["A","B"], if A is a direct child and B sits inside A, A is stored, A's
		/// subtree is searched, B is merged in, and the check after the merge returns both.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Dictionary<string, DependencyObject> GetNamedChildren(DependencyObject parent, List<string> names)
		{
		// A fresh collector per call means each recursive level builds its own dictionary, which
		// the caller then merges into its own.
		NamedChildCollector collector = new NamedChildCollector();
		collector.dict = new Dictionary<string, DependencyObject>();
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(parent, i);
				if (child != null && names.Contains(child.GetValue(FrameworkElement.NameProperty).ToString()) == true)
				{
					// A name that is already stored, met again in another branch, is skipped.
					if (!collector.dict.ContainsKey(child.GetValue(FrameworkElement.NameProperty).ToString()))
						collector.dict.Add(child.GetValue(FrameworkElement.NameProperty).ToString(), child);
					if (collector.dict.Count == names.Count)
					{
						return collector.dict;
					}
					// A matched element can still contain other requested names, so its subtree is
					// searched as well.
					List<KeyValuePair<string, DependencyObject>> nestedMatches = GetNamedChildren(child, names).ToList();
					if (nestedMatches.Count != 0)
					{
						// Merging skips keys already present, so an entry found earlier at this
						// level is not replaced by a nested one with the same name.
						nestedMatches.ForEach(collector.NestedAdder ?? (collector.NestedAdder = collector.AddNestedEntry));
					}
					if (collector.dict.Count == names.Count)
					{
						return collector.dict;
					}
				}
				else
				{
					// A child whose name is not wanted is not stored, but its descendants may be,
					// so it is searched recursively.
					List<KeyValuePair<string, DependencyObject>> childMatches = GetNamedChildren(child, names).ToList();
					if (childMatches.Count != 0)
					{
						childMatches.ForEach(collector.OtherAdder ?? (collector.OtherAdder = collector.AddNamedEntry));
					}
					if (collector.dict.Count == names.Count)
					{
						return collector.dict;
					}
				}
			}
			// The result can hold fewer entries than names when some are absent, and it is empty
			// if none were found.
			return collector.dict;
		}

		/// <summary>
		/// Returns the first descendant, in depth-first order, that is a T and whose Name equals
		/// name, or null if there is none. The parent itself is not tested.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static T FindChild<T>(DependencyObject parent, string name)
		where T : DependencyObject
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(parent, i);
				// Both the type and the name must match. An element with the right name but the
				// wrong type is skipped, and its subtree is still searched.
				if (child != null && child is T && child.GetValue(FrameworkElement.NameProperty).ToString() == name)
				{
					return (T)child;
				}
				T found = FindChild<T>(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns every descendant that is a T and has the given Name. A null or empty name
		/// matches every T. A parent always comes before its own descendants in the list.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static List<T> FindChildren<T>(DependencyObject parent, string name)
		where T : FrameworkElement
		{
			DependencyObject child = null;
			List<T> result = new List<T>();
			for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(parent) - 1; i++)
			{
				child = VisualTreeHelper.GetChild(parent, i);
				if (child is T && (((T)child).Name == name || string.IsNullOrEmpty(name)))
				{
					result.Add((T)child);
				}
				// The search continues below a matched element, so matches nested inside other
				// matches are also returned.
				result.AddRange(FindChildren<T>(child, name));
			}
			return result;
		}

		/// <summary>
		/// Walks up from element, including element itself, through VisualTreeHelper.GetParent
		/// until the root's null parent.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static T FindParent<T>(DependencyObject element, string name = null)
		where T : class
		{
			for (; element != null; element = VisualTreeHelper.GetParent(element))
			{
				// With no name, the nearest ancestor-or-self that is a T is returned.
				if (element is T && name == null) 
					return element as T;
				// With a name, the first FrameworkElement carrying that name ends the walk. If
				// that element is not a T, the as cast gives null, and null is returned without
				// looking further up.
				if (name != null && element is FrameworkElement && ((FrameworkElement)element).Name == name) 
					return element as T;
			}
			return null;
		}

		/// <summary>
		/// Holds state shared during one GetNamedChildren call: the result dictionary and the two
		/// merge delegates, each created on first use.
		/// </summary>
		private sealed class NamedChildCollector
		{
			public Dictionary<string, DependencyObject> dict;
			/// <summary>
			/// Created on first use and reused for later merges in the same call, so each ForEach
			/// does not allocate a new delegate.
			/// </summary>
			public Action<KeyValuePair<string, DependencyObject>> NestedAdder;
			public Action<KeyValuePair<string, DependencyObject>> OtherAdder;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void AddNestedEntry(KeyValuePair<string, DependencyObject> x)
			{
				if (!dict.ContainsKey(x.Key))
					dict.Add(x.Key, x.Value);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void AddNamedEntry(KeyValuePair<string, DependencyObject> x)
			{
				if (!dict.ContainsKey(x.Key))
					dict.Add(x.Key, x.Value);
			}
		}
	}
}

namespace TORREBEX.WPF.Controls
{
	/// <summary>
	/// An ICommand whose CanExecute and Execute invoke the delegates given to the constructor,
	/// passing the command parameter through unchanged.
	/// </summary>
	public class DeletegateCommand : ICommand
	{
		private readonly Action<object> executeAction;
		private readonly Func<object, bool> canExecuteFunc;
		/// <summary>
		/// Neither delegate is checked here. Both are invoked exactly as given on every CanExecute
		/// or Execute call.
		/// </summary>
		public DeletegateCommand(Action<object> excute, Func<object, bool> canExcute)
		{
			this.executeAction = excute;
			this.canExecuteFunc = canExcute;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool CanExecute(object parameter)
		{
			return canExecuteFunc(parameter);
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private EventHandler canExecuteChangedHandler;

		/// <summary>
		/// Subscribers are kept in a delegate field updated without locks, so adding and removing
		/// handlers from several threads does not lose any.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add
			{
				EventHandler current = this.canExecuteChangedHandler;
				EventHandler expected;
				do
				{
					expected = current;
					EventHandler combined = (EventHandler)Delegate.Combine(expected, value);
					// The new delegate is stored only if the field still holds expected. If
					// another thread changed it in between, current gets the newer value and the
					// loop combines again.
					current = System.Threading.Interlocked.CompareExchange(ref this.canExecuteChangedHandler, combined, expected);
				} while ((object)current != (object)expected);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove
			{
				EventHandler current = this.canExecuteChangedHandler;
				EventHandler expected;
				do
				{
					expected = current;
					EventHandler remaining = (EventHandler)Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange(ref this.canExecuteChangedHandler, remaining, expected);
				} while ((object)current != (object)expected);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Execute(object parameter)
		{
			executeAction(parameter);
		}
	}

	/// <summary>
	/// Typed variant: the constructor wraps the typed delegates in object-based lambdas that cast
	/// the parameter to T. A parameter that is not a T makes that cast throw when the command runs.
	/// </summary>
	public class DeletegateCommand<T> : DeletegateCommand
	{
		public DeletegateCommand(Action<T> excute, Func<T, bool> canExcute)
			: base(o => excute((T)o), o => canExcute((T)o))
		{
		}

		/// <summary>
		/// Typed overload that passes the argument, boxed if T is a value type, to the object-based
		/// CanExecute of the base class.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool CanExecute(T parameter)
		{
			return base.CanExecute(parameter);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Execute(T parameter)
		{
			base.Execute(parameter);
		}
	}
}

/// <summary>
/// Follows a property path on a source object through a one-way binding and raises ValueChanged
/// whenever the bound value changes.
/// </summary>
internal sealed class BindingProxy : DependencyObject, IDisposable
{
	/// <summary>
	/// Kept as a weak reference so that GetTarget can report the source as gone once it has been
	/// collected.
	/// </summary>
	private WeakReference targetReference;

	public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(BindingProxy), new FrameworkPropertyMetadata(null, OnValueChanged));

	/// <summary>
	/// Both arguments are required. The binding is attached last, so a change raised while it is
	/// set up finds no ValueChanged subscriber yet.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public BindingProxy(DependencyObject source, PropertyPath path)
	{
		if (source == null)
		{
			throw new ArgumentNullException(Resources2.StringLookup.Nk3zfvvhnc(27264));
		}
		if (path == null)
		{
			throw new ArgumentNullException(Resources2.StringLookup.Nk3zfvvhnc(27296));
		}
		targetReference = new WeakReference(source);
		Binding binding = new Binding();
		binding.Path = path;
		// OneWay: changes on the source flow into Value, and setting Value does not write back to
		// the source.
		binding.Mode = BindingMode.OneWay;
		binding.Source = source;
		BindingOperations.SetBinding(this, ValueProperty, binding);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public DependencyObject GetTarget()
	{
		try
		{
			// If the source is collected between the IsAlive check and the read, Target yields
			// null, so the result is still null.
			return (targetReference.IsAlive) ? (targetReference.Target as DependencyObject) : null;
		}
		catch
		{
			return null;
		}
	}

	[System.ComponentModel.Category("Behavior")]
	[System.ComponentModel.Description("Returns/sets the value of the property")]
	[System.ComponentModel.Bindable(true)]
	public object Value
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get { return GetValue(ValueProperty); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		set { SetValue(ValueProperty, value); }
	}

	/// <summary>
	/// Raised by the property system for every change to Value, whether it comes from the binding
	/// or from the setter. The sender passed on is the source object, not the proxy.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		BindingProxy proxy = (BindingProxy)d;
		if (proxy.m_ValueChanged != null)
		{
			proxy.m_ValueChanged(proxy.GetTarget(), EventArgs.Empty);
		}
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private EventHandler m_ValueChanged;

	public event EventHandler ValueChanged
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		add
		{
			EventHandler current = this.m_ValueChanged;
			EventHandler expected;
			do
			{
				expected = current;
				EventHandler combined = (EventHandler)Delegate.Combine(expected, value);
				current = System.Threading.Interlocked.CompareExchange(ref this.m_ValueChanged, combined, expected);
			} while ((object)current != (object)expected);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		remove
		{
			EventHandler current = this.m_ValueChanged;
			EventHandler expected;
			do
			{
				expected = current;
				EventHandler remaining = (EventHandler)Delegate.Remove(expected, value);
				current = System.Threading.Interlocked.CompareExchange(ref this.m_ValueChanged, remaining, expected);
			} while ((object)current != (object)expected);
		}
	}

	/// <summary>
	/// Removing the binding stops further source changes from reaching Value. Existing ValueChanged
	/// subscribers are not removed.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Dispose()
	{
		BindingOperations.ClearBinding(this, ValueProperty);
	}
}

namespace TORREBEX.WPF.Controls
{
	/// <summary>
	/// 选中项变化事件的处理方法
	/// </summary>
	public delegate void HsCheckedEventHandle(object sender, HsCheckedEventArgs e);

	/// <summary>
	/// Carries the key and item added to and removed from a checked selection. The setters are
	/// internal, so only code in this assembly fills them in.
	/// </summary>
	public class HsCheckedEventArgs : RoutedEventArgs
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private string m_AddedKey;

		public string AddedKey
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return m_AddedKey; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { m_AddedKey = value; }
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private string m_RemovedKey;

		public string RemovedKey
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return this.m_RemovedKey; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.m_RemovedKey = value; }
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private object m_AddedItem;

		public object AddedItem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return this.m_AddedItem; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.m_AddedItem = value; }
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private object m_RemovedItem;

		public object RemovedItem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return this.m_RemovedItem; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.m_RemovedItem = value; }
		}
	}

	/// <summary>
	/// 选中状态变化事件的处理方法
	/// </summary>
	public delegate void HsCheckedStatusChangedEventHandler(object sender, HsCheckedStatusChangedEventArgs e);

	/// <summary>
	/// Reports a check-state change. IsChecked is nullable, which allows a third, indeterminate
	/// state beside true and false.
	/// </summary>
	public class HsCheckedStatusChangedEventArgs : RoutedEventArgs
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool? isChecked;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private object data;

		public bool? IsChecked
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return this.isChecked; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.isChecked = value; }
		}

		public object Data
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return this.data; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.data = value; }
		}
	}

	/// <summary>
	/// Carries the checked items before the change (OriginalSet) and after it (Set).
	/// </summary>
	public class HsCheckedItemsChangedEventArgs : RoutedEventArgs
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private IEnumerable<object> m_OriginalSet;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private IEnumerable<object> m_Set;

		public IEnumerable<object> OriginalSet
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return m_OriginalSet; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { m_OriginalSet = value; }
		}

		public IEnumerable<object> Set
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return m_Set; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { m_Set = value; }
		}
	}
}
