/*
 * Callback shapes that RelayCommand stores for running a command and for deciding whether it is
 * enabled.
 */
namespace RenriRix.Delegates
{
    public delegate void ExecuteHandler(object parameter);

    public delegate bool CanExecuteHandler(object parameter);
}
