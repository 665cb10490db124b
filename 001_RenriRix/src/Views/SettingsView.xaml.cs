/*
 * Code-behind of the settings page. InitializeComponent must run first so that SettingsFrame
 * exists; the page's view model is then built on that frame's navigation service.
 */
using System.Windows.Controls;
using RenriRix.ViewModels;

namespace RenriRix.Views;

public partial class SettingsView : Page
{
    public SettingsViewModel ViewModel => DataContext as SettingsViewModel;

    public SettingsView()
    {
        InitializeComponent();
        DataContext = new SettingsViewModel(Dispatcher, SettingsFrame.NavigationService);
    }
}
