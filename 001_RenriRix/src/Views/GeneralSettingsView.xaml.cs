using System.Windows.Controls;
using RenriRix.Interfaces;
using RenriRix.ViewModels;

namespace RenriRix.Views;

public partial class GeneralSettingsView : Page, INavigationContentView
{
    public GeneralSettingsViewModel ViewModel => DataContext as GeneralSettingsViewModel;

    public GeneralSettingsView()
    {
        InitializeComponent();
    }

    public void OnNavigating()
    {
    }

    /// <summary>
    /// The tool lists are static and replaced by each reset, so they are read again when the page is shown.
    /// </summary>
    public void OnNavigated()
    {
        FeatureList.ItemsSource = GeneralSettingsViewModel.FeatureData;
        RibbonList.ItemsSource = GeneralSettingsViewModel.RibbonItems;
    }

    private void OnMarketAreaChanged(object sender, SelectionChangedEventArgs e) => ViewModel?.MarketAreaSelectionChangedCommand.Execute(null);

    private void OnUpdateOptionChanged(object sender, SelectionChangedEventArgs e) => ViewModel?.UpdateSelectionChangedCommand.Execute(null);
}
