namespace RenriRix.Interfaces
{
    /// <summary>A page holding a password box; view models read and set the password through it.</summary>
    public interface IPasswordOwner
    {
        string Password { get; set; }
    }

    /// <summary>A page told when navigation leaves it and when it has been shown.</summary>
    public interface INavigationContentView
    {
        void OnNavigating();
        void OnNavigated();
    }
}
