/*
 * Code-behind for the automation settings page. ViewModel returns the DataContext as
 * AutomationsViewModel, or null for any other type, and each DataContext change is logged. A
 * construction error is shown in an error message box instead of propagating, so the page can end
 * up partly initialized.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RenriRix.ViewModels;

namespace RenriRix.Views;

public partial class AutomationsView : Page
{
    public AutomationsViewModel ViewModel => DataContext as AutomationsViewModel;

    public AutomationsView()
    {
        try
        {
            InitializeComponent();

            DataContextChanged += OnDataContextChanged;
        }
        catch (Exception e)
        {
            MessageBox.Show($@"Error initializing Automations View.{Environment.NewLine}Error:{Environment.NewLine}{e}",
                @"DalneNex Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }
    }

    private void OnDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs args)
    {
        Log.Info(@"DataContextChanged");
    }
}
