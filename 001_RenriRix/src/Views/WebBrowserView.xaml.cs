using System.Windows.Controls;

namespace RenriRix.Views;

/// <summary>
/// The page the window opens on: the web content of the current feature.
/// </summary>
public partial class WebBrowserView : Page
{
    public WebBrowserView()
    {
        InitializeComponent();
    }
}
