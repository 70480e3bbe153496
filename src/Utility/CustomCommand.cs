/*
 * Wraps two delegates as a WPF ICommand: Execute calls the action, CanExecute asks the predicate,
 * and change notification is handed to WPF's CommandManager.
 */
using System;
using System.Windows.Input;

namespace Valvovo.PosSmartDeviceSpecialOffers.Utility
{
    internal class CustomCommand : ICommand
    {
        private Action<object> execute;
        private Predicate<object> canExecute;
        public CustomCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }
        public bool CanExecute(object parameter)
        {
            // A null predicate means the command can always run.
            return canExecute == null || canExecute(parameter);
        }

        /// <summary>
        /// Handlers attach to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its
        /// own triggers; this class has no way to raise the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
