using System.Windows.Controls;
using RenriRix.Interfaces;
using RenriRix.ViewModels;

namespace RenriRix.Views;

/// <summary>
/// The proxy page; it owns the password box, which the view model reads and sets through IPasswordOwner.
/// </summary>
public partial class ProxySettingsView : Page, IPasswordOwner
{
    public ProxySettingsViewModel ViewModel => DataContext as ProxySettingsViewModel;

    public ProxySettingsView()
    {
        InitializeComponent();
        PasswordBox.PasswordChanged += (sender, args) => ViewModel?.SaveProxySettingsCommand.RaiseCanExecuteChanged();
    }

    public string Password
    {
        get => PasswordBox.Password;
        set => PasswordBox.Password = value ?? string.Empty;
    }
}
