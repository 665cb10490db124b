using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;
using RenriRix.Data;
using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.ViewModels;
using RenriRix.Views;

namespace RenriRix.Utils
{
    /// <summary>
    /// The start the host calls: creates the main window with its pages on first use.
    /// </summary>
    public class WindowManager
    {
        private static WindowManager instance;

        public static WindowManager Instance => instance ??= new WindowManager();

        public MainWindowViewModel ViewModel { get; }

        private readonly MultiInsertViewModel multiInsert;

        private WindowManager()
        {
            var window = new MainWindow();
            ViewModel = new MainWindowViewModel(window);
            window.DataContext = ViewModel;

            ViewModel.SetOrAddView(AppView.WebBrowser, new WebBrowserView());
            ViewModel.SetOrAddView(AppView.Settings, new SettingsView());
            SettingsMenuManager.Instance = new SettingsMenuManager();
            multiInsert = new MultiInsertViewModel(window.Dispatcher);
            ViewModel.SetOrAddView(AppView.MultiInsert, new MultiInsertView { DataContext = multiInsert });
            ViewModel.TryNavigate(AppView.WebBrowser, false);
        }

        /// <summary>Shows the window, owned by the host's main window.</summary>
        public void Show()
        {
            ViewModel.TryInitOwner();
            ViewModel.View.Show();
            ViewModel.View.Activate();
        }

        /// <summary>Shows the progress of a multi insert; the token is cancelled when the user aborts.</summary>
        public CancellationToken ShowMultiInsert(List<MultiInsertProduct> products)
        {
            multiInsert.Products = products;
            ViewModel.TryNavigate(AppView.MultiInsert, false);
            Show();
            return multiInsert.CancelToken;
        }

        /// <summary>
        /// Closes the window as the action says: HIDE (the default) hides it, KEEPOPEN keeps it shown and CLOSE closes it
        /// for good, when the host shuts down.
        /// </summary>
        public void CloseOrHide(ClosingActionType action = ClosingActionType.HIDE)
        {
            if (action != ClosingActionType.KEEPOPEN)
                ViewModel.TryClearOwner();
            ViewModel.SetNextClosingAction(action);
            ViewModel.View.Close();
        }
    }

    /// <summary>Set once the settings page is registered.</summary>
    public class SettingsMenuManager
    {
        public static SettingsMenuManager Instance { get; internal set; }
    }

    public class BrowserManager
    {
        public static BrowserManager Instance { get; } = new BrowserManager();

        /// <summary>The feature the web browser page shows, set by the host; its help is opened by Help.</summary>
        public string CurrentFeatureKey { get; set; }
    }

    public static class AboutBoxManager
    {
        public static void ShowAboutDialogFromFrame()
        {
            var name = Assembly.GetExecutingAssembly().GetName();
            MessageBox.Show(WindowManager.Instance.ViewModel.View, $"{name.Name} {name.Version}", Resources.WindowAbout);
        }
    }
}
