/*
 * Creates the three settings pages once, each with its own view model, and registers them under
 * their SettingsSubView names. Every navigation first makes the target page's view model reload
 * the saved settings and then navigates by the enum name. Edits left unsaved on a page are
 * therefore discarded whenever it is shown again.
 */
using System.Windows.Navigation;
using System.Windows.Threading;
using RenriRix.Enums;
using RenriRix.Views;

namespace RenriRix.ViewModels
{
    /// <summary>
    /// The settings host: its pages General, Proxy and Automations, each showing the saved settings when shown.
    /// </summary>
    public class SettingsViewModel : ViewModelWithNavigationBase
    {
        private readonly GeneralSettingsViewModel general;
        private readonly ProxySettingsViewModel proxy;
        private readonly AutomationsViewModel automations;

        public SettingsViewModel(Dispatcher dispatcher, NavigationService navigator) : base(dispatcher, navigator)
        {
            general = new GeneralSettingsViewModel(dispatcher);
            proxy = new ProxySettingsViewModel(dispatcher);
            automations = new AutomationsViewModel(dispatcher);
            SetOrAddView(SettingsSubView.General.ToString(), new GeneralSettingsView { DataContext = general });
            SetOrAddView(SettingsSubView.Proxy.ToString(), new ProxySettingsView { DataContext = proxy });
            SetOrAddView(SettingsSubView.Automations.ToString(), new AutomationsView { DataContext = automations });
            // No can-execute delegate, so the command is always enabled. The parameter is cast to
            // SettingsSubView, so anything else throws InvalidCastException. These navigations
            // allow no backward step and leave no history.
            NavigateCommand = new RelayCommand(null, p => Navigate((SettingsSubView)p, false, false));
        }

        public RelayCommand NavigateCommand { get; }

        public bool Navigate(SettingsSubView view, bool allowBackwardNavigation, bool addToNavigationHistory)
        {
            switch (view)
            {
                case SettingsSubView.General:
                    general.ResetSettings();
                    break;
                case SettingsSubView.Proxy:
                    // The proxy page resets through its own command, which receives the page as
                    // its parameter.
                    proxy.ResetProxySettingsCommand.Execute(GetView(view.ToString()));
                    break;
                case SettingsSubView.Automations:
                    automations.ResetSettings();
                    break;
            }
            // A value outside the three cases skips the reset but still navigates by its name.
            return Navigate(view.ToString(), allowBackwardNavigation, addToNavigationHistory);
        }
    }
}
