/*
 * Models one clickable page entry: it holds the entry's index, its grid position, a selection flag
 * and the measured size of the button that shows it. When LoadedCommand runs with a button, the
 * item stores that button along with its rendered width and height. When ClickCommand runs, the
 * item raises its select-index notification with its own Index, so a subscriber learns which entry
 * was chosen. Subscribers attach and detach through AddSelectIndexChanged and
 * RemoveSelectIndexChanged.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Input;
using ObservableModels;

namespace TORREBEX.WPF.Controls
{
    internal class PageItem : ObservableBase
    {
        /// <summary>
        /// Backing delegate for the select-index notification. It is null while nobody is
        /// subscribed, and OnSelectIndexChanged allows for that.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler<SelectIndexChangedEventArgs> selectIndexChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PageItem(int index, GridPosition position)
        {
            Index = index;
            Position = position;
        }

        /// <summary>
        /// Index and the other observable properties keep their values through the inherited
        /// GetProperty/SetProperty helpers rather than private fields.
        /// </summary>
        public int Index
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GetProperty(() => Index);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetProperty(() => Index, value);
            }
        }

        public double Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GetProperty(() => Width);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetProperty(() => Width, value);
            }
        }

        public double Height
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GetProperty(() => Height);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetProperty(() => Height, value);
            }
        }

        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GetProperty(() => IsSelected);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetProperty(() => IsSelected, value);
            }
        }

        public System.Windows.Controls.Button Button
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GetProperty(() => Button);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetProperty(() => Button, value);
            }
        }

        public GridPosition Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GetProperty(() => Position);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetProperty(() => Position, value);
            }
        }

        /// <summary>
        /// Each read builds a new command. The button passed as the command parameter becomes the
        /// item's Button and the source of its Width and Height.
        /// </summary>
        public ICommand LoadedCommand => new RelayCommand<System.Windows.Controls.Button>((System.Windows.Controls.Button button) => OnButtonLoaded(button));

        public ICommand ClickCommand => new RelayCommand((Action)delegate
        {
            OnClick();
        });

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddSelectIndexChanged(EventHandler<SelectIndexChangedEventArgs> value)
        {
            // Lock-free subscribe: combine the handler into a snapshot of the list, then swap the
            // result in only if the field still holds that snapshot. If another thread changed the
            // field in the meantime, CompareExchange returns the newer list and the loop retries
            // with it.
            EventHandler<SelectIndexChangedEventArgs> eventHandler = selectIndexChanged;
            EventHandler<SelectIndexChangedEventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<SelectIndexChangedEventArgs> value2 = (EventHandler<SelectIndexChangedEventArgs>)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref selectIndexChanged, value2, eventHandler2);
            }
            while ((object)eventHandler != eventHandler2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveSelectIndexChanged(EventHandler<SelectIndexChangedEventArgs> value)
        {
            EventHandler<SelectIndexChangedEventArgs> eventHandler = selectIndexChanged;
            EventHandler<SelectIndexChangedEventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                // Removing a handler that isn't subscribed leaves the list as it was, so the swap
                // succeeds with no change. Removing the last handler leaves the field null.
                EventHandler<SelectIndexChangedEventArgs> value2 = (EventHandler<SelectIndexChangedEventArgs>)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref selectIndexChanged, value2, eventHandler2);
            }
            while ((object)eventHandler != eventHandler2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnSelectIndexChanged(int selectIndex)
        {
            // The null-conditional reads the field once, so a concurrent removal can't make it
            // null between the check and the call.
            selectIndexChanged?.Invoke(this, new SelectIndexChangedEventArgs(selectIndex));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnButtonLoaded(System.Windows.Controls.Button button)
        {
            Button = button;
            // The rendered size is read only once, at load. Later resizes of the button don't
            // update Width and Height.
            Width = button.ActualWidth;
            Height = button.ActualHeight;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick()
        {
            // Passes this item's own Index, so a handler shared by many items can tell which entry
            // was clicked.
            OnSelectIndexChanged(Index);
        }
    }
}
