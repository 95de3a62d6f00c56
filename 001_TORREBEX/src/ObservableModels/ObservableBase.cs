using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Resources2;

#pragma warning disable 1591

namespace ObservableModels
{
	/// <summary>
	///     An object that provides property change notifications
	/// </summary>
	internal abstract class ObservableBase : INotifyPropertyChanged
	{
		#region Fields

		/// <summary>
		///     Holds the properties set on this class and their value
		/// </summary>
		private Dictionary<string, object> propertyValues;

		#endregion

		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="ObservableBase" /> class
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableBase()
		{
			// Values are keyed by property name; entries are only ever added or overwritten, never
			// removed.
			propertyValues = new Dictionary<string, object>();
		}

		#endregion

		#region Events

		/// <summary>
		///     Occurs when a property value changes
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PropertyChangedEventHandler propertyChanged;

		public event PropertyChangedEventHandler PropertyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				PropertyChangedEventHandler current = propertyChanged;
				PropertyChangedEventHandler previous;

				do
				{
					previous = current;
					PropertyChangedEventHandler combined = (PropertyChangedEventHandler) Delegate.Combine(previous, value);
					// The swap succeeds only if no other thread changed the field since it was
					// read; otherwise the loop retries with the newer list, so no subscription is
					// lost.
					current = Interlocked.CompareExchange(ref propertyChanged, combined, previous);
				}
				while (!ReferenceEquals(current, previous));
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				PropertyChangedEventHandler current = propertyChanged;
				PropertyChangedEventHandler previous;

				do
				{
					previous = current;
					PropertyChangedEventHandler combined = (PropertyChangedEventHandler) Delegate.Remove(previous, value);
					// Same retry as in add; removing a handler that is not subscribed leaves the
					// list unchanged and the swap still completes.
					current = Interlocked.CompareExchange(ref propertyChanged, combined, previous);
				}
				while (!ReferenceEquals(current, previous));
			}
		}

		#endregion

		#region Methods

		/// <summary>
		///     Trigger the <see cref="PropertyChanged" /> event for a property
		/// </summary>
		/// <param name="propertyName">String name of the property whose value changed</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPropertyChanged(string propertyName)
		{
			// The handler list is read twice here, so a concurrent removal of the last handler can
			// make the second read null.
			if (propertyChanged != null)
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		///     Gets the name of the property that a lambda expression refers to
		/// </summary>
		/// <param name="expression">The expression to evaluate</param>
		/// <returns>The name of the property</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GetPropertyName(LambdaExpression expression)
		{
			MemberExpression memberExpression;
			// A property of a value type referenced through an object-typed lambda arrives wrapped
			// in a conversion, so the member is read from its operand.
			if (expression.Body is UnaryExpression) {
				UnaryExpression unaryExpression = expression.Body as UnaryExpression;
				memberExpression = unaryExpression.Operand as MemberExpression;
				} else
				memberExpression = expression.Body as MemberExpression;
			// Throws NullReferenceException if the lambda body is not a property access, such as a
			// field or method call.
			PropertyInfo pi = memberExpression.Member as PropertyInfo;
			return pi.Name;
		}

		/// <summary>
		///     Updates the value of a property
		/// </summary>
		/// <typeparam name="T">The type of the expected property</typeparam>
		/// <param name="propertyExpression">Expression that contains the property being updated</param>
		/// <param name="newValue">The new value</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetProperty<T>(Expression<Func<T>> propertyExpression, T newValue)
		{
			LambdaExpression lambdaExpression = propertyExpression;
			if (lambdaExpression == null)
				throw new ArgumentException(StringLookup.GetString(27316));

			string propertyName = GetPropertyName(lambdaExpression);
			T oldValue = GetValue<T>(propertyName);
			// Notifies only on a real change; object.Equals also treats two nulls as equal and
			// handles a null old value, so setting a property to its current value raises nothing.
			if (!object.Equals(oldValue, newValue))
			{
				propertyValues[propertyName] = newValue;

				OnPropertyChanged(propertyName);
			}
		}

		/// <summary>
		///     Gets the value of a property
		/// </summary>
		/// <typeparam name="T">The type of the property</typeparam>
		/// <param name="propertyExpression">Expression that contains the property</param>
		/// <returns>The value of the property</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected T GetProperty<T>(Expression<Func<T>> propertyExpression)
		{
			LambdaExpression lambdaExpression = propertyExpression;
			if (lambdaExpression == null)
				throw new ArgumentException(StringLookup.GetString(27346));

			string propertyName = GetPropertyName(lambdaExpression);
			return GetValue<T>(propertyName);
		}

		/// <summary>
		///     Gets the value of a property given the property name
		/// </summary>
		/// <typeparam name="T">The type of the property</typeparam>
		/// <param name="propertyName">Name of the property</param>
		/// <returns>Value of the property</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private T GetValue<T>(string propertyName)
		{
			object value;
			// A property never set returns default(T), for example 0 for int or null for a
			// reference type; a stored value of another type makes the cast throw.
			if (propertyValues.TryGetValue(propertyName, out value))
				return (T) value;
			else
				return default(T);
		}

		#endregion
	}
}
