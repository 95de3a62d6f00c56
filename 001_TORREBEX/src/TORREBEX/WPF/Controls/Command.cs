using System;
using System.Windows.Input;

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// The command.
    /// </summary>
    [Serializable]
    public class Command : ICommand
    {
        /// <summary>
        /// The m_ execute.
        /// </summary>
        private readonly Action<object> m_Execute;

        /// <summary>
        /// The m_ can execute.
        /// </summary>
        private readonly Func<object, bool> m_CanExecute;

        #region Command

        #region ICommand Members

        /// <summary>
        /// The can execute changed.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // WPF raises RequerySuggested on focus and input changes, so every subscriber
            // re-checks every command then; CommandManager.InvalidateRequerySuggested forces a
            // re-check. CommandManager holds these handlers weakly, so a handler kept alive only
            // by this subscription may be collected.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add { CommandManager.RequerySuggested += value; }
            // Must mirror add so that unsubscribing detaches from the same static event.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Determines whether a command can run in its current state.
        /// </summary>
        /// <returns>
        /// True if this command <see langword="can"/> be executed otherwise false.
        /// </returns>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CanExecute(object parameter) { return m_CanExecute == null || m_CanExecute(parameter); }

        /// <summary>
        /// Executes a command as specified by the parameters.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Execute(object parameter) { m_Execute(parameter); }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Command"/> class.
        /// </summary>
        /// <param name="execute">
        /// The execute.
        /// </param>
        /// <param name="canExecute">
        /// The can execute.
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Command(Action<object> execute, Func<object, bool> canExecute = null)
        {
            // Execute invokes this directly, so it must not be null.
            m_Execute = execute;
            // Null is allowed: CanExecute then always returns true.
            m_CanExecute = canExecute;
        }

        #endregion
    }
}
