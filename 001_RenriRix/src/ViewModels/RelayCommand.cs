/*
 * An ICommand built from two delegates. A null can-execute delegate means the command is always
 * enabled. CanExecuteChanged fires only when RaiseCanExecuteChanged is called, never on WPF's own
 * requery, so owners must call it after the state changes.
 */
using System;
using System.Windows.Input;
using RenriRix.Delegates;

namespace RenriRix.ViewModels
{
    public class RelayCommand : ICommand
    {
        private readonly CanExecuteHandler canExecute;
        private readonly ExecuteHandler execute;

        public RelayCommand(CanExecuteHandler canExecute, ExecuteHandler execute)
        {
            this.canExecute = canExecute;
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);

        /// <summary>
        /// The execute delegate is called without a null check, so the command is unusable without
        /// one.
        /// </summary>
        public void Execute(object parameter) => execute(parameter);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
