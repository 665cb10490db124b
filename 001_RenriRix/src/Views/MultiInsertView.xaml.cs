/*
 * Code-behind for the multi-insert progress page. ViewModel returns its DataContext typed as
 * MultiInsertViewModel, or null for any other type, and DataContext changes are logged.
 * Construction errors are shown in a message box instead of thrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RenriRix.ViewModels;

namespace RenriRix.Views;

public partial class MultiInsertView : Page
{
    public MultiInsertViewModel ViewModel => DataContext as MultiInsertViewModel;

    public MultiInsertView()
    {
        try
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }
        catch (Exception e)
        {
            MessageBox.Show($@"Error in MultiInsertView.{Environment.NewLine}Error:{Environment.NewLine}{e}",
                @"DalneNex Error",MessageBoxButton.OK,MessageBoxImage.Error);
        }

        // Logged after the try block, so it is written even when initialization failed.
        Log.Info(@"Multi Insert View - Started");
    }

    private  void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
    {
        Log.Info(@"Multi Insert View - DataContextChanged");
    }
}
