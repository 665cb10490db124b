/*
 * Holds the labels, checkbox state and two toggle commands for the automation settings page. One
 * toggle is for product updates and one for obsolete products. The constructor builds both
 * RelayCommands and then styles the page from the runtime user flag: a grey label and a tooltip
 * when the flag is false, black with no tooltip when it is true. ResetSettings reloads both
 * checkboxes from the stored numeric settings. Each Execute flips its own checkbox and writes
 * CheckEveryTime or DoNotCheck back through ConfigManager.Automations.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using RenriRix.Enums;

namespace RenriRix.ViewModels;

public partial class AutomationsViewModel : ViewModelBase
{
    public static string TitleText => Resources.SettingsAutomationTitle;

    public static string ShowProductsUpdateLabel => Resources.LabelShowProductsUpdate;

    public static string ShowProductsUpdateDescriptionLabel => Resources.LabelShowProductsUpdateDescription;

    public static string ShowObsoleteProductsLabel => Resources.LabelShowObsoleteProducts;

    public static string ShowObsoleteProductsDescriptionLabel => Resources.LabelShowObsoleteProductsDescription;

    /// <summary>
    /// Read from ConfigManager.Runtime on every access rather than cached, so the constructor and
    /// both CanExecute methods see the current value.
    /// </summary>
    public bool IsDraleRaUser => ConfigManager.Runtime.IsBelviLixUser;

    public AutomationsViewModel(Dispatcher dispatcher) : base(dispatcher)
    {
        ProductUpdatesCommand = new RelayCommand(ProductUpdatesCanExecute, ProductUpdatesExecute);
        ProductObsoleteCommand = new RelayCommand(ProductObsoleteCanExecute, ProductObsoleteExecute);

        if(!IsDraleRaUser)
        {
            DisabledControlTooltip = "This setting is only available for BelviLix users";
            LabelBrush = Brushes.DimGray;
            // Overrides metadata for every FrameworkElement, so tooltips show on all disabled
            // controls app-wide, not just this view. WPF allows this once per type, so a later
            // instance leaves the override in place.
            if(!showOnDisabledOverridden)
                ToolTipService.ShowOnDisabledProperty.OverrideMetadata(typeof(FrameworkElement),
                    new FrameworkPropertyMetadata(true));
            showOnDisabledOverridden = true;
            // Non-BelviLix users keep the grey label and tooltip, and both commands stay disabled
            // because their CanExecute checks the same flag.
            return;
        }

        DisabledControlTooltip = null;
        LabelBrush = Brushes.Black;
    }

    public void ResetSettings()
    {
        // Any nonzero stored value counts as checked, so 0 gives unchecked and 1 or 2 both give
        // checked.
        ProductUpdatesIsChecked = ConfigManager.Automations.UpdateableProductCheck != 0;
        ProductObsoleteIsChecked = ConfigManager.Automations.ObsoleteProductCheck != 0;
        // A null property name signals that every property changed, so all bindings on the page
        // refresh in one pass.
        OnPropertyChanged(null);
    }

    private void ProductUpdatesExecute(object parameter)
    {
        // The flag is flipped before the write so the stored choice follows the new state:
        // unchecked becomes true, and CheckEveryTime is saved.
        ProductUpdatesIsChecked = !ProductUpdatesIsChecked;

        if(ProductUpdatesIsChecked)
        {
            ConfigManager.Automations.SetUpdateableChoiceSetting(UpdateableChoiceEnum.CheckEveryTime);
            return;
        }

        ConfigManager.Automations.SetUpdateableChoiceSetting(UpdateableChoiceEnum.DoNotCheck);
    }

    private bool ProductUpdatesCanExecute(object parameter)
    {
        return IsDraleRaUser;
    }

    private void ProductObsoleteExecute(object parameter)
    {
        ProductObsoleteIsChecked = !ProductObsoleteIsChecked;

        if(ProductObsoleteIsChecked)
        {
            ConfigManager.Automations.SetObsoleteChoiceSetting(ObsoleteChoiceEnum.CheckEveryTime);
            return;
        }

        ConfigManager.Automations.SetObsoleteChoiceSetting(ObsoleteChoiceEnum.DoNotCheck);
    }

    private bool ProductObsoleteCanExecute(object parameter)
    {
        return IsDraleRaUser;
    }
}
