/*
 * An ICommand that wraps an action delegate and an optional predicate. Execute checks CanExecute
 * first, so a call is silently ignored while the predicate returns false.
 */
using System;
using System.Windows.Input;

namespace BriteTra.ExtractMap
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public event EventHandler CanExecuteChanged;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // The action is required. A null predicate makes the command always executable.
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            this.execute = execute;
            this.canExecute = canExecute;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            if (this.CanExecute(parameter))
                execute(parameter);
        }

        /// <summary>
        /// The event is raised only through this method, so a derived class must call it to make
        /// bound controls query CanExecute again.
        /// </summary>
        protected virtual void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
