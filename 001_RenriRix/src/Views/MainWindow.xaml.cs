using System.Windows;
using System.Windows.Input;

namespace RenriRix.Views;

/// <summary>
/// The main window: a strip of buttons, the page frame and a footer message.
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }

    public Window Window => this;

    public bool IsCloseButtonEnabled { get; set; } = true;

    public bool ShowCloseButton { get; set; } = true;

    private void OnInfoLabelClick(object sender, MouseButtonEventArgs e) => InfoPopup.IsOpen = false;
}
