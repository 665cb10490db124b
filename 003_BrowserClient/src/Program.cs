namespace BrowserClient
{
  using System;
  using System.Windows.Forms;

  internal static class Program
  {
    [STAThread]
    private static void Main()
    {
#if NET
      Application.SetHighDpiMode(HighDpiMode.PerMonitorV2);
#endif
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      
      // Check for developer argument
      var args = Environment.GetCommandLineArgs();
      bool dev_mode = false;

      // Any argument that ends in "developer", in any letter case, turns on developer mode; the
      // executable path is checked as well.
      foreach (string arg in args)
      {
        if (arg.ToLower().EndsWith("developer")) {
          dev_mode = true;
        }
      }

      ApplicationModel model;
      Form view;

      if (dev_mode)
      {
        // Developer mode uses the unfiltered factory, so empty disciplines and part types stay
        // visible.
        model = new ApplicationModel(new ListItemFactory());
        view = new DeveloperForm();
      }
      else
      {
        model = new ApplicationModel(new FilteringListItemFactory());
        view = new UserForm();
      }

      Presenter presenter = new Presenter(model, (IView)view);

      Application.Run(view);

      // Settings are saved only after the main form closes, and not if Run throws.
      model.saveSetting();
    }
  }
}
