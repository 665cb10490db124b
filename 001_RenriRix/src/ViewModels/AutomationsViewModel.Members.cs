/*
 * Bindable state of the automation settings page: two toggle commands with their check states,
 * plus a tooltip and brush shown for disabled controls.
 */
using System.Windows.Media;

namespace RenriRix.ViewModels;

public partial class AutomationsViewModel
{
    public RelayCommand ProductUpdatesCommand { get; }

    public RelayCommand ProductObsoleteCommand { get; }

    public bool ProductUpdatesIsChecked { get; set; }

    public bool ProductObsoleteIsChecked { get; set; }

    public string DisabledControlTooltip { get; }

    public Brush LabelBrush { get; }

    private static bool showOnDisabledOverridden;
}
