/*
 * Drives the main window's chrome: the back, settings, about and help buttons, the collapsible
 * button group, the footer message popup, Esc-to-close and the closing behaviour. Button
 * visibilities are computed on read from ActiveViewKey, CanGoBack, feature configuration and
 * WindowButtonsMaximized. The state-changing commands raise OnPropertyChanged(null) so all
 * bindings recompute, then refresh command availability. Closing reads a one-shot closing action
 * that falls back to HIDE after every read, so SetNextClosingAction must be called just before the
 * close it is meant to affect. SetOrAddView also keeps typed references to the browser and
 * settings pages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using RenriRix.Data;
using RenriRix.Delegates;
using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Factories;
using RenriRix.Handlers;
using RenriRix.Utils;
using RenriRix.Views;
using WindowUtil = RenriRix.Utils.WindowUtil;

namespace RenriRix.ViewModels;

public partial class MainWindowViewModel : ViewModelWithNavigationBase
{
    /// <summary>
    /// With this default, an ordinary close request hides the window instead of closing it, unless
    /// another action was set first.
    /// </summary>
    private static readonly ClosingActionType
        defaultWindowClosingAction = ClosingActionType.HIDE;

    private static readonly bool WindowButtonsMaximizedInitialValue =
        true;

    /// <summary>
    /// Reading this property consumes the stored action: it returns it and resets it to HIDE. For
    /// example, after SetNextClosingAction(CLOSE) the first read yields CLOSE and the next read
    /// yields HIDE.
    /// </summary>
    private ClosingActionType WindowClosingAction
    {
        get
        {
            var closingAction = nextClosingAction;
            ClearNextClosingAction();
            return closingAction;
        }
    }

    internal void SetNextClosingAction(ClosingActionType action)
    {
        nextClosingAction = action;
    }

    internal void ClearNextClosingAction()
    {
        nextClosingAction = defaultWindowClosingAction;
    }

    private SettingsViewModel SettingsViewModel => SettingsView?.ViewModel;

    public static string WindowMaximizeButtonsTooltip => Resources.WindowShowButtons;

    public static string WindowMinimizeButtonsTooltip => Resources.WindowHideButtons;

    public static string WindowSettingsTooltip => Resources.WindowSettings;

    public static string WindowBackTooltip => Resources.WindowBack;

    public static string WindowAboutTooltip => Resources.WindowAbout;

    public static string WindowHelpTooltip => Resources.WindowHelp;

    /// <summary>
    /// Settings count as ready as soon as the menu manager singleton exists.
    /// </summary>
    private bool SettingsInitialized => SettingsMenuManager.Instance != null;

    private bool SettingsFeatureIsEnabled
    {
        get
        {
            // While configuration runs on fallback values, the settings button stays hidden
            // whatever the feature entries say.
            if(ConfigManager.Loader.UseConfigFallbackValues) return false;

            // The feature must exist and be both enabled and visible; a missing entry hides the
            // button.
            var settingsFeature = ConfigManager.Feature.GetFeature("DalneNexSettings");

            return settingsFeature != null && settingsFeature.IsEnabled && settingsFeature.IsVisible;
        }
    }

    /// <summary>
    /// The button is also hidden while the Settings or MultiInsert view is active, since those
    /// views have no settings entry of their own to open.
    /// </summary>
    private bool ShowSettingsButton => SettingsFeatureIsEnabled
                                       && SettingsInitialized
                                       && ActiveViewKey != AppView.Settings.ToString()
                                       && ActiveViewKey != AppView.MultiInsert.ToString();

    public Visibility WindowAboutButtonVisibility => Visibility.Visible;

    /// <summary>
    /// The WebBrowser view keeps the general help URL. Settings, MultiInsert and BrandedHelp each
    /// map to their own URL, and every other view collapses the button. The button then shows only
    /// if the resolved endpoint parses as a URI; any exception is logged and the button collapses.
    /// </summary>
    public Visibility WindowHelpButtonVisibility
    {
        get
        {
            try
            {
                var url = DalneNexUrl.DalneNexHelp;

                if(ActiveViewKey != AppView.WebBrowser.ToString())
                {
                    if(ActiveViewKey == AppView.Settings.ToString())
                    {
                        url = DalneNexUrl.DalneNexSettingsHelp;
                    }
                    else if(ActiveViewKey == AppView.MultiInsert.ToString())
                    {
                        url = DalneNexUrl.DalneNexMultiInsertHelp;
                    }
                    else if(ActiveViewKey == AppView.DalneNexBrandedHelp.ToString())
                    {
                        url = DalneNexUrl.DalneNexBrandedHelp;
                    }
                    else return Visibility.Collapsed;
                }

                // RelativeOrAbsolute also accepts relative strings, so this check mainly rejects
                // text that cannot form any URI at all.
                if(Uri.TryCreate(ConfigManager.Endpoint.GetUrl(url),
                       UriKind.RelativeOrAbsolute,
                       out _))
                    return Visibility.Visible;
            }
            catch(Exception e)
            {
                ErrorHandler.LogError(e);
            }

            return Visibility.Collapsed;
        }
    }


    public Visibility WindowSettingsButtonVisibility =>
        ShowSettingsButton
            ? Visibility.Visible
            : Visibility.Collapsed;

    public Visibility WindowBackButtonVisibility => CanGoBack
        ? Visibility.Visible
        : Visibility.Collapsed;

    /// <summary>
    /// This button and the one below use the same flag with opposite results, so exactly one of the
    /// two toggle buttons is visible at a time.
    /// </summary>
    public Visibility MaximizeWindowButtonsVisibility => WindowButtonsMaximized
        ? Visibility.Collapsed
        : Visibility.Visible;

    public Visibility MinimizeWindowButtonsVisibility => WindowButtonsMaximized
        ? Visibility.Visible
        : Visibility.Collapsed;

    /// <summary>
    /// Parents this window to the process's main window. A failure is logged as a warning and not
    /// rethrown, so startup carries on without an owner.
    /// </summary>
    internal void TryInitOwner()
    {
        try
        {
            ErrorHandler.LogError("Attempting to set parent for Connect's main window.",ErrorLevel.INFO);
            WindowUtil.SetParentWindowHandle(View, WindowUtil.GetProcessMainWindow());
            ErrorHandler.LogError("Main window parent set successful.", ErrorLevel.INFO);
        }
        catch(Exception e)
        {
            ErrorHandler.LogError("Failed to initialize the owner of the window. " + e,
                ErrorLevel.WARNING);
        }
    }

    internal void TryClearOwner()
    {
        try
        {
            ErrorHandler.LogError("Attempting to clear parent for Connect's main window.", ErrorLevel.INFO);
            WindowUtil.ClearParentWindowHandle(View);
            ErrorHandler.LogError("Main window parent cleared successfully.", ErrorLevel.INFO);
        }
        catch(Exception e)
        {
            ErrorHandler.LogError("Failed to clear the owner of the window. " + e,
                ErrorLevel.WARNING);
        }
    }

    public void SetOrAddView(AppView key, Page view)
    {
        SetOrAddView(key.ToString(), view);
    }

    /// <summary>
    /// The base stores the page under its key. The typed references below use 'as', so a page of
    /// another type leaves the reference null, and SettingsViewModel then becomes null too.
    /// </summary>
    public override void SetOrAddView(string key, Page view)
    {
        base.SetOrAddView(key, view);

        if(key == AppView.WebBrowser.ToString())
        {
            BrowserView = view as WebBrowserView;
        }
        else if(key == AppView.Settings.ToString())
        {
            SettingsView = view as SettingsView;
        }
    }

    /// <summary>
    /// Shows a message in the footer of the application.
    /// </summary>
    /// <param name="msg">Message to display in the footer area.</param>
    /// <param name="lvl">The level/type of message to display.</param>
    public void ShowMessage(string msg, ErrorLevel lvl = ErrorLevel.INFO)
    {
        // Dispatcher.Invoke runs the update on the UI thread and the lock is taken there, so no
        // caller waits on the UI thread while holding it, and two messages never interleave their
        // colour and text.
        Dispatcher.Invoke(() =>
        {
            // Each level picks the label colour. An unknown level throws before the text is
            // changed, so the label keeps its previous message.
            lock(lockShowMessage)
            {
                switch(lvl)
                {
                    case ErrorLevel.FATAL:
                        View.InfoLabel.Background = Brushes.Red;
                        break;
                    case ErrorLevel.ERROR:
                        View.InfoLabel.Background = Brushes.LightCoral;
                        break;
                    case ErrorLevel.WARNING:
                        View.InfoLabel.Background = Brushes.Orange;
                        break;
                    case ErrorLevel.INFO:
                        View.InfoLabel.Background = Brushes.LightBlue;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(lvl), lvl,null);
                }

                View.InfoLabel.Content = msg;
                View.InfoLabel.Width = View.Window.ActualWidth;

                // Places the popup along the bottom edge at the full window width. For a 600-high
                // window and a 25-high label, the top is 600 - 30 - 25 = 545.
                View.InfoPopup.PlacementRectangle = new Rect(new Point(0,
                        View.Window.ActualHeight
                        - 30d
                        - View.InfoLabel.Height),
                    new Size(View.Window.ActualWidth, View.InfoLabel.Height));

                // While the window is not visible the popup is closed, even if it was open before.
                if(View.IsVisible)
                    View.InfoPopup.IsOpen = true;
                else View.InfoPopup.IsOpen = false;
            }
        });
    }

    /// <summary>
    /// Navigation changes CanGoBack, so command availability is re-evaluated after each page
    /// change.
    /// </summary>
    private void NavigatorOnNavigated(object sender, NavigationEventArgs navigationEventArgs)
    {
        RaiseCanExecuteChangedForAllCommands();
    }

    private void OnKeyDownHandler(object sender, KeyEventArgs e)
    {
    }

    /// <summary>
    /// Handles ESC key down for the active window... If its type Window and can be hidden, it will be closed (hidden).
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnEscDownHandler(object sender, KeyEventArgs e)
    {
        // Keys that are already handled and any key other than Esc are left alone.
        if(e.Handled || e.Key != Key.Escape)
            return;

        // All four conditions must hold, so Esc does nothing while the close button is disabled or
        // hidden.
        if(View.IsVisible
           && View.IsActive
           && View.IsCloseButtonEnabled
           && View.ShowCloseButton)
            View.Close();
    }

    private void WindowOnClosing(object sender, CancelEventArgs cancelEventArgs)
    {
        // Read once, because each read of the property resets the stored action to HIDE.
        var closingAction = WindowClosingAction;

        ErrorHandler.LogError($"Connect main window is closing (closing action type = {closingAction}).",
            ErrorLevel.INFO);

        switch(closingAction)
        {
            case ClosingActionType.KEEPOPEN:
                ErrorHandler.LogError("Keeping main window open.", ErrorLevel.INFO);

                // The close is cancelled and the window is hidden and shown again, so it stays
                // open.
                cancelEventArgs.Cancel = true;
                View.Window.Hide();
                View.Window.Show();
                return;

            case ClosingActionType.HIDE:
                ErrorHandler.LogError("Hiding main window.", ErrorLevel.INFO);

                // Cancelling the close and hiding the window keeps the window object alive, so it
                // can be shown again later.
                cancelEventArgs.Cancel = true;
                View.Window.Hide();
                return;

            case ClosingActionType.CLOSE:
                ErrorHandler.LogError("Closing main window.", ErrorLevel.INFO);

                // Cancel is left false, so the close goes ahead.
                return;

            default:
                // A value outside the three cases above throws from inside the closing handler.
                throw new ArgumentOutOfRangeException();
        }
    }

    private static void CurrentDomainOnProcessExit(object sender, EventArgs eventArgs)
    {
    }

    private static void OnExit(object sender, ExitEventArgs exitEventArgs)
    {
    }

    /// <summary>
    /// Takes public properties whose declared type is exactly RelayCommand; properties typed as
    /// ICommand or a subclass are not matched. Properties whose value is null are dropped.
    /// </summary>
    private List<RelayCommand> GetRelayCommands()
    {
        return GetType()
            .GetProperties()
            .Where(p => p.PropertyType == typeof(RelayCommand))
            .ToList()
            .ConvertAll(p => p.GetValue(this) as RelayCommand)
            .Where(p => p != null)
            .ToList();
    }

    private void MaximizeButtonsExecute(object parameter)
    {
        // Only maximizing sets the extra grid visible. Minimizing leaves
        // AdditionalButtonsGridVisibility as it is and relies on the bound visibility properties
        // instead.
        AdditionalButtonsGridVisibility = Visibility.Visible;
        WindowButtonsMaximized = true;
        OnPropertyChanged(null);
        RaiseCanExecuteChangedForAllCommands();
    }

    private bool MaximizeButtonsCanExecute(object parameter)
    {
        return !WindowButtonsMaximized;
    }

    private void MinimizeButtonsExecute(object parameter)
    {
        WindowButtonsMaximized = false;
        OnPropertyChanged(null);
        RaiseCanExecuteChangedForAllCommands();
    }

    private bool MinimizeButtonsCanExecute(object parameter)
    {
        return WindowButtonsMaximized;
    }

    private void BackExecute(object parameter)
    {
        // The Back, Settings, About and Help actions all return early while the button group is
        // minimized, even when their CanExecute allows them.
        if(!WindowButtonsMaximized)
            return;

        NavigateBackward();
        RaiseCanExecuteChangedForAllCommands();
    }

    private bool BackCanExecute(object parameter)
    {
        return CanGoBack;
    }

    private void SettingsExecute(object parameter)
    {
        if(!WindowButtonsMaximized)
            return;

        // The settings page is reset to its General subview before navigating there, so it never
        // reopens on the last subview shown.
        SettingsViewModel?.Navigate(SettingsSubView.General, false, false);
        this.TryNavigate(AppView.Settings, true);
    }

    private bool SettingsCanExecute(object parameter)
    {
        return true;
    }

    private void AboutExecute(object parameter)
    {
        if(!WindowButtonsMaximized)
            return;

        try
        {
            AboutBoxManager.ShowAboutDialogFromFrame();
        }
        catch(Exception ex)
        {
            ErrorHandler.HandleError(ex, true, MessageViewMethod.DefaultForLevel);
        }
    }

    private bool AboutCanExecute(object parameter)
    {
        return true;
    }

    private void HelpExecute(object parameter)
    {
        if(!WindowButtonsMaximized)
            return;

        try
        {
            // Without a network connection an exception is thrown here; the catch below reports it
            // through HandleError.
            if(!InternetUtils.HasNetworkConnection())
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.WarningNoInternet, null);
            }

            string url;

            if(ActiveViewKey == AppView.Settings.ToString())
            {
                url = ConfigManager.Endpoint.GetUrl(DalneNexUrl.DalneNexSettingsHelp.ToString());
            }
            else if(ActiveViewKey == AppView.MultiInsert.ToString())
            {
                url = ConfigManager.Endpoint.GetUrl(DalneNexUrl.DalneNexMultiInsertHelp.ToString());
            }
            else
            {
                // Other views use the help page of the browser's current feature; an empty feature
                // key yields no URL.
                var key = BrowserManager.Instance.CurrentFeatureKey;

                url = string.IsNullOrEmpty(key)
                    ? null
                    : ConfigManager.Endpoint.GetFeatureHelpUrl(key);
            }

            // A null or empty URL from any branch falls back to the default help page.
            url = string.IsNullOrEmpty(url) ? ConfigManager.Endpoint.GetDefaultHelpUrl() : url;

            WebBrowserUtils.TryLaunchInDefaultBrowser(url, ControllerFeatureHandler.ControllerHelpFeature);
        }
        catch(Exception ex)
        {
            ErrorHandler.HandleError(ex, true, MessageViewMethod.DefaultForLevel);
        }
    }

    private bool HelpCanExecute(object parameter)
    {
        return true;
    }
}
