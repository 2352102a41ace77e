/*
 * Wraps two delegates as a WPF command: Execute and CanExecute hand their parameter straight to
 * them. Change notification goes to CommandManager, so buttons are re-queried without the view
 * model raising anything.
 */
using System;
using System.Windows.Input;

namespace NetStat.Helpers
{
    /// <summary>
    /// A command that runs a delegate. WPF asks CanExecute again whenever it re-checks its commands.
    /// </summary>
    class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// No default predicate exists, so commands that are always enabled pass param =&gt; true.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
