namespace BrowserClient
{
  /// <summary>
  /// The form users get: the developer form with its properties panel kept closed.
  /// </summary>
  public class UserForm : DeveloperForm
  {
    public override bool PropertiesVisible
    {
      get => false;
      set => base.PropertiesVisible = false;
    }
  }
}
