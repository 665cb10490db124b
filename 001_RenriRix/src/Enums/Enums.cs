namespace RenriRix.Enums
{
    /// <summary>What the main window does on its next closing; HIDE is the default.</summary>
    public enum ClosingActionType { HIDE, KEEPOPEN, CLOSE }

    /// <summary>The pages the main window hosts, registered under these keys.</summary>
    public enum AppView { WebBrowser, Settings, MultiInsert, DalneNexBrandedHelp }

    public enum SettingsSubView { General, Proxy, Automations }

    public enum ErrorLevel { INFO, WARNING, ERROR, FATAL }

    /// <summary>How an error is shown: DefaultForLevel uses the window's footer, or a message box while the window is hidden.</summary>
    public enum MessageViewMethod { DefaultForLevel }

    /// <summary>Codes of user-facing messages; each names its text in Resources.</summary>
    public enum ResourceCode { WarningNoInternet }

    public enum ProxySource { None, System, User }

    public enum UpdateChoiceEnum { Everytime, EveryWeek, EveryMonth, DoNotCheck }

    public enum UpdateableChoiceEnum { DoNotCheck, CheckEveryTime }

    public enum ObsoleteChoiceEnum { DoNotCheck, CheckEveryTime }

    /// <summary>Names of the endpoints in the config file.</summary>
    public enum DalneNexUrl { DalneNexHelp, DalneNexSettingsHelp, DalneNexMultiInsertHelp, DalneNexBrandedHelp }
}
