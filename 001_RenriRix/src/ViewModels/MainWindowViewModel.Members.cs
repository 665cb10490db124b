/*
 * Wires the main window's view model to its window. The constructor hands the window's dispatcher
 * and its frame's navigation service to the base class, subscribes to closing, key, navigation and
 * exit events, and builds one RelayCommand per window button. RaiseCanExecuteChangedForAllCommands
 * lets callers make every button re-evaluate its enabled state at once.
 */
using System;
using System.Windows;
using RenriRix.Enums;
using RenriRix.Views;

namespace RenriRix.ViewModels;

public partial class MainWindowViewModel
{
    private ClosingActionType nextClosingAction = defaultWindowClosingAction;

    private readonly object lockShowMessage = new object();

    public MainWindowViewModel(MainWindow view) : base(view.Dispatcher, view.NavigationFrame.NavigationService)
    {
        View = view;
        // The two KeyDown handlers run in subscription order for each key press, OnKeyDownHandler
        // before OnEscDownHandler.
        View.Closing += WindowOnClosing;
        View.KeyDown += OnKeyDownHandler;
        View.KeyDown += OnEscDownHandler;
        Navigator.Navigated += NavigatorOnNavigated;
        AppDomain.CurrentDomain.ProcessExit += CurrentDomainOnProcessExit;
        // Application.Current is null when the process has no WPF Application object; only
        // ProcessExit is then heard.
        if (Application.Current != null)
            Application.Current.Exit += OnExit;

        MaximizeButtonsCommand = new RelayCommand(MaximizeButtonsCanExecute, MaximizeButtonsExecute);
        MinimizeButtonsCommand = new RelayCommand(MinimizeButtonsCanExecute, MinimizeButtonsExecute);
        BackCommand = new RelayCommand(BackCanExecute, BackExecute);
        SettingsCommand = new RelayCommand(SettingsCanExecute, SettingsExecute);
        AboutCommand = new RelayCommand(AboutCanExecute, AboutExecute);
        HelpCommand = new RelayCommand(HelpCanExecute, HelpExecute);
    }

    public MainWindow View { get; }

    public WebBrowserView BrowserView { get; private set; }

    public SettingsView SettingsView { get; private set; }

    public bool WindowButtonsMaximized { get; private set; } = WindowButtonsMaximizedInitialValue;

    public Visibility AdditionalButtonsGridVisibility { get; private set; } = Visibility.Visible;

    public RelayCommand MaximizeButtonsCommand { get; }

    public RelayCommand MinimizeButtonsCommand { get; }

    public RelayCommand BackCommand { get; }

    public RelayCommand SettingsCommand { get; }

    public RelayCommand AboutCommand { get; }

    public RelayCommand HelpCommand { get; }

    public void RaiseCanExecuteChangedForAllCommands()
    {
        // RelayCommand never raises CanExecuteChanged on its own, so this call is what makes bound
        // buttons refresh their enabled state.
        GetRelayCommands().ForEach(c => c.RaiseCanExecuteChanged());
    }
}
