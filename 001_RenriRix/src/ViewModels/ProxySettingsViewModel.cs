/*
 * Holds an editable copy of the proxy settings and compares it with the saved state in
 * ConfigManager.Proxy. The copy covers the proxy source (none, system or user), protocol, address,
 * port and optional credentials. Three radio properties map onto one private ProxySource. Address,
 * port and credentials combine into a ProxyInfo, which is null while the address or port is
 * invalid. Save is enabled when the form differs from the saved settings and, for a user proxy, is
 * also valid. Its CanExecute query also copies the password between the view's password box
 * (passed as IPasswordOwner) and a SecureString. Reset reloads the saved values and Reset to
 * defaults stores a disabled proxy; while either runs, IsReseting keeps Save disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using System.Text.RegularExpressions;
using EO.Base;
using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Handlers;
using RenriRix.Interfaces;
using RenriRix.Properties;
using RenriRix.Utils;

namespace RenriRix.ViewModels
{
    #region ProxySettingsViewModel Class

    public class ProxySettingsViewModel : ViewModelBase
    {
        //Proxy view

        public static string TitleText
        {
            get
            {
                return Resources.SettingsProxyTitle;
            }
        }

        public static string EnableDisableGroupLabel
        {
            get
            {
                return Resources.LabelProxySettingsEnableDisableGroupHeader;
            }
        }

        public static string DisableProxyRadioButtonLabel
        {
            get
            {
                return Resources.LabelProxySettingsDisableProxyUse;
            }
        }

        public static string EnableProxyRadioButtonLabel
        {
            get
            {
                return Resources.LabelProxySettingsEnableProxyUse;
            }
        }

        public static string UseCredentialsCheckBoxLabel
        {
            get
            {
                return Resources.LabelProxySettingsUseCredentials;
            }
        }

        public static string UseSystemRadioButtonLabel
        {
            get
            {
                return Resources.LabelProxySettingsUseSystemProxy;
            }
        }

        public static string GeneralSettingsGroupLabel
        {
            get
            {
                return Resources.LabelProxySettingsGeneralGroupHeader;
            }
        }

        public static string ProtocolLabel
        {
            get
            {
                return Resources.LabelProtocol + ":";
            }
        }

        public static string AddressLabel
        {
            get
            {
                return Resources.LabelAddress + ":";
            }
        }

        public static string PortLabel
        {
            get
            {
                return Resources.LabelPort + ":";
            }
        }

        public static string CredentialsGroupLabel
        {
            get
            {
                return Resources.LabelProxySettingsCredentialsGroupHeader;
            }
        }

        public static string UsernameLabel
        {
            get
            {
                return Resources.LabelUsername + ":";
            }
        }

        public static string PasswordLabel
        {
            get
            {
                return Resources.LabelPassword + ":";
            }
        }

        public static string SaveButtonLabel
        {
            get
            {
                return Resources.LabelSave ?? "";
            }
        }

        public static string ResetButtonLabel
        {
            get
            {
                return Resources.LabelReset ?? "";
            }
        }

        public ProxySettingsViewModel(System.Windows.Threading.Dispatcher dispatcher) : base(dispatcher)
        {
            // The names come straight from ProxyType, so any entry picked in the list parses back
            // in SelectedProtocol.
            ProtocolsNamesList = Enum.GetNames(typeof(ProxyType)).ToList();
            SaveProxySettingsCommand = new RelayCommand(SaveProxySettingsCanExecute, SaveProxySettingsExecute);
            ResetProxySettingsCommand = new RelayCommand(ResetProxySettingsCanExecute, ResetProxySettingsExecute);
            ResetToDefaultProxySettingsCommand = new RelayCommand(ResetToDefaultProxySettingsCanExecute, ResetToDefaultProxySettingsExecute);
        }

        public RelayCommand SaveProxySettingsCommand { get; }

        public RelayCommand ResetProxySettingsCommand { get; }

        public RelayCommand ResetToDefaultProxySettingsCommand { get; }

        /// <summary>
        /// True while Reset or Reset to defaults assigns the saved values, so Save stays disabled meanwhile.
        /// </summary>
        public bool IsReseting { get; private set; }

        /// <summary>
        /// True once a reset has pushed the saved password into the password box.
        /// </summary>
        public bool IsPasswordReseted { get; private set; }

        #region Private members

        /// <summary>
        /// Starts true, so the first CanExecute query after construction or after a reset writes
        /// the model's password into the password box instead of reading from the box.
        /// </summary>
        private bool firstSaveProxySettingsCanExecuteAfterReset = true;

        #endregion Private members

        #region Public Bound props

        #region Port

        private int _Port;

        public int Port
        {
            get { return _Port; }
            set
            {
                if (_Port != value)
                {
                    _Port = value;
                    // The tooltip includes the port and Save depends on it, so both are refreshed.
                    OnPropertyChanged("Port");
                    OnPropertyChanged("UrlTooltip");
                    SaveProxySettingsCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsPortValid
        {
            get
            {
                // Port 0, which an empty ProxyInfo assigns, counts as invalid, as does anything
                // above 65535.
                return (Port > 0 && Port <= 65535);
            }
        }

        public int DefaultPort
        {
            get
            {
                // Derived from the current Url through ProxyUtils. Nothing in this class copies it
                // into Port.
                return ProxyUtils.GetDefaultPort(Url);
            }
        }

        #endregion Port

        #region SelectedProtocol

        public List<string> ProtocolsNamesList { get; }

        private string _SelectedProtocolName;

        public string SelectedProtocolName
        {
            get { return _SelectedProtocolName; }
            set
            {
                if (_SelectedProtocolName != value)
                {
                    _SelectedProtocolName = value;
                    OnPropertyChanged("SelectedProtocolName");
                    OnPropertyChanged("UrlTooltip");
                    SaveProxySettingsCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ProxyType SelectedProtocol
        {
            get
            {
                // A null or unknown name falls back to HTTP. Matching is case-sensitive.
                return Enum.TryParse(SelectedProtocolName, out ProxyType selectedProtocol) ? selectedProtocol : ProxyType.HTTP;
            }
            set
            {
                // Routed through SelectedProtocolName so that its change notification and the Save
                // requery run.
                SelectedProtocolName = value.ToString();
            }
        }

        #endregion SelectedProtocol

        #region Url

        private string _Url;

        public string Url
        {
            get { return _Url; }
            set
            {
                if (_Url != value)
                {
                    //Assign Host name(if available) to Url, If Host name is not available then assign original Url value.
                    _Url = InternetUtils.TryGetHost(value, out string host) ? host : value;

                    OnPropertyChanged("Url");
                    OnPropertyChanged("UrlTooltip");
                    SaveProxySettingsCommand.RaiseCanExecuteChanged();

                    //Assign the saved port if the port is not valid port and the savedUrl is Uri format:
                    if (!IsPortValid && InternetUtils.TryGetPort(value, out int port))
                        Port = port;

                    //Assign the saved Protocol if the savedUrl is Uri format and saved Protocol is in the saved Url format:
                    if (ProxyUtils.TryGetProxyType(value, out ProxyType savedProtocol))
                        SelectedProtocol = savedProtocol;
                }
            }
        }

        public bool IsUrlValid
        {
            get
            {
                // Accepts non-empty text that System.Uri parses as relative or absolute. The
                // relative form lets a bare host such as "proxy.local" pass.
                return !string.IsNullOrEmpty(Url) && Uri.TryCreate(Url, UriKind.RelativeOrAbsolute, out _);
            }
        }

        public string UrlTooltip
        {
            get
            {
                try
                {
                    //Prepare the tooltip
                    if (IsUrlValid && IsPortValid)
                    {
                        //Get Host from Url in case user wrote prefix etc.
                        string proxyAddress = InternetUtils.GetHost(GetFixedUrl(Url));

                        // HTTP and HTTPS get a scheme prefix and a trailing slash. SOCKS types are
                        // shown as a bare host:port.
                        string protocolPrefix = string.Empty;
                        switch (SelectedProtocol)
                        {
                            case ProxyType.HTTP:
                                protocolPrefix = @"http://";
                                break;
                            case ProxyType.HTTPS:
                                protocolPrefix = @"https://";
                                break;
                            case ProxyType.Socks4:
                                break;
                            case ProxyType.Socks4A:
                                break;
                            case ProxyType.Socks5:
                                break;
                            default:
                                break;
                        }

                        var urlSuffix = string.IsNullOrEmpty(protocolPrefix) ? string.Empty : "/";

                        //Add Url to tooltip
                        string tooltip = $"{protocolPrefix}{proxyAddress}:{Port}{urlSuffix}";

                        //If the Url is not address (but a host for example "www.testserver.com"), try get IP addresses and add them to tooltip
                        string addressFormat = @"((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)";
                        if (!Regex.IsMatch(proxyAddress, addressFormat))
                        {
                            // Reading the tooltip can start a name lookup, and the getter is
                            // re-read after every Url, Port or protocol change.
                            if (InternetUtils.TryGetIPs(proxyAddress, out IPAddress[] ips))
                                foreach (var ip in ips)
                                    tooltip += $"\n{protocolPrefix}{ip}:{Port}{urlSuffix}";
                            else
                                tooltip += $" {Resources.SettingsProxyAddressNotRecognizedTooltip}";
                        }

                        return tooltip;
                    }
                }
                catch (Exception)
                {
                    //Better to have simple tooltip instead of application crashing
                }

                // Reached when the address or port is invalid, or when any step above throws.
                return Resources.SettingsProxyInvalidAddressTooltip;
            }
        }

        #endregion Url

        #region Username

        private string _Username;

        public string Username
        {
            get { return _Username; }
            set
            {
                if (_Username != value)
                {
                    _Username = value;
                    OnPropertyChanged("Username");
                    SaveProxySettingsCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsUsernameValid
        {
            get
            {
                return !string.IsNullOrEmpty(Username);
            }
        }

        #endregion Username

        #region Domain

        private string _Domain;

        /// <summary>
        /// Domain is only loaded from saved credentials and triggers a Save requery. ProxyInfo is
        /// built without it.
        /// </summary>
        public string Domain
        {
            get { return _Domain; }
            set
            {
                if (_Domain != value)
                {
                    _Domain = value;
                    OnPropertyChanged("Domain");
                    SaveProxySettingsCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #endregion Domain

        #region Password

        /// <summary>
        /// Kept in a SecureString. Password exposes it as plain text through the GetValue
        /// extension, for building ProxyInfo and for filling the password box.
        /// </summary>
        private SecureString _Password;

        internal string Password
        {
            get
            {
                return _Password?.GetValue();
            }
            set
            {
                SetPassword(value, true);
            }
        }

        private void SetPassword(string value, bool canNotify)
        {
            bool isChanged = false;

            // Null or empty clears the store. This counts as a change only if a non-empty password
            // was held before.
            if (string.IsNullOrEmpty(value))
            {
                isChanged = _Password != null && _Password.Length > 0;
                _Password = null;
            }
            else if (Password != value)
            {
                // Created on first use and reused afterwards, so a new password replaces the old
                // one in place.
                if (_Password == null)
                    _Password = new SecureString();

                _Password.SetValue(value);
                isChanged = true;
            }

            // canNotify is false when called from SaveProxySettingsCanExecute, so reading the box
            // during a CanExecute query does not raise CanExecuteChanged again from inside that
            // query.
            if (canNotify && isChanged)
                SaveProxySettingsCommand.RaiseCanExecuteChanged();
        }

        public bool IsPasswordValid
        {
            get
            {
                return _Password != null && _Password.Length > 0;
            }
        }

        #endregion Password

        #region ProxyUseEnabled

        /// <summary>
        /// The three radio properties are views of one ProxySource. Setting any of them to false is
        /// ignored, because the newly checked button sets its own property to true.
        /// </summary>
        public bool ProxyUseEnabled
        {
            get
            {
                return ProxySource == ProxySource.User;
            }
            set
            {
                if (value)
                    ProxySource = ProxySource.User;
            }
        }

        #endregion ProxyUseEnabled

        #region ProxyUseDisabled

        public bool ProxyUseDisabled
        {
            get
            {
                return ProxySource == ProxySource.None;
            }
            set
            {
                if (value)
                    ProxySource = ProxySource.None;
            }
        }

        #endregion ProxyUseDisabled

        #region UseSystemProxy

        public bool UseSystemProxy
        {
            get
            {
                return ProxySource == ProxySource.System;
            }
            set
            {
                if (value)
                    ProxySource = ProxySource.System;
            }
        }

        #endregion UseSystemProxy

        #region ProxySource

        private ProxySource _ProxySource;

        /// <summary>
        /// Private, so the radio properties are the only way to change it. Each change refreshes
        /// all three radios, the credentials panel and Save.
        /// </summary>
        private ProxySource ProxySource
        {
            get
            {
                return _ProxySource;
            }
            set
            {
                if (value != _ProxySource)
                {
                    _ProxySource = value;
                    OnEnableProxyUseFlagsChanged();
                }
            }
        }

        private void OnEnableProxyUseFlagsChanged()
        {
            OnPropertyChanged(nameof(ProxyUseEnabled));
            OnPropertyChanged(nameof(ProxyUseDisabled));
            OnPropertyChanged(nameof(UseSystemProxy));
            OnPropertyChanged(nameof(ProxyCredentialsEnabled));
            SaveProxySettingsCommand.RaiseCanExecuteChanged();
        }

        #endregion ProxySource

        #region UseCredentialsChecked

        private bool _UseCredentialsChecked;

        public bool UseCredentialsChecked
        {
            get
            {
                return _UseCredentialsChecked;
            }
            set
            {
                if (_UseCredentialsChecked != value)
                {
                    _UseCredentialsChecked = value;
                    // ProxyCredentialsEnabled depends on this flag as well, so the same
                    // notifications are raised.
                    OnEnableProxyUseFlagsChanged();
                }
            }
        }

        #endregion UseCredentialsChecked

        #region ProxyCredentialsEnabled

        public bool ProxyCredentialsEnabled
        {
            get
            {
                // The credential fields are editable only for a user-defined proxy with the
                // checkbox ticked.
                return ProxyUseEnabled && UseCredentialsChecked;
            }
        }

        #endregion ProxyCredentialsEnabled

        #endregion Public Bound props

        #region Private props

        private bool UseCredentials
        {
            get
            {
                // Credentials are sent only when the box is ticked and both the username and the
                // password are non-empty.
                return UseCredentialsChecked && IsUsernameValid && IsPasswordValid;
            }
        }

        private ProxyInfo ProxyInfo
        {
            get
            {
                // Null when the address or port is invalid, which HasValidSavableChanges and Reset
                // to defaults rely on.
                return !IsUrlValid || !IsPortValid ? null : UseCredentials ? new ProxyInfo(SelectedProtocol, Url, Port, Username, Password) : new ProxyInfo(SelectedProtocol, Url, Port);
            }
            set
            {
                if (value != null)
                {
                    // SelectedProtocol is set before Url, so a scheme recognised in HostName
                    // overrides value.Type. Port is set after Url, so value.Port overrides any
                    // port taken from HostName.
                    SelectedProtocol = value.Type;
                    Url = value.HostName;
                    Port = value.Port;
                    NetworkCredential proxyCredentials = value.GetCredentials();
                    Username = proxyCredentials?.UserName;
                    Password = proxyCredentials?.Password;
                    Domain = proxyCredentials?.Domain;
                    // The checkbox follows whether the loaded credentials are complete.
                    UseCredentialsChecked = IsUsernameValid && IsPasswordValid;
                }
                else
                {
                    // Null clears the form to HTTP, no address, port 0 and no credentials.
                    SelectedProtocol = ProxyType.HTTP;
                    Url = null;
                    Port = 0;
                    Username = null;
                    Password = null;
                    Domain = null;
                    UseCredentialsChecked = false;
                }
            }
        }

        #endregion Private props

        #region Commands

        #region SaveProxySettingsCommand

        private void SaveProxySettingsExecute(object parameter)
        {
            try
            {
                // Nothing is written during a reset, or unless the form holds a savable change.
                if (!CanSave())
                    return;

                if (ProxySource == ProxySource.System)
                {
                    // The system proxy is stored with no proxy info and no credentials.
                    ConfigManager.Proxy.SetProxySettings(ProxySource, null, false);
                }
                else
                {
                    // The password box passed as the command parameter holds the latest password
                    // text.
                    if (UseCredentialsChecked && parameter is IPasswordOwner passwordOwner)
                        Password = passwordOwner.Password;

                    ConfigManager.Proxy.SetProxySettings(ProxySource, ProxyInfo, UseCredentials);
                }

                // Requeries Save against the settings that were just stored.
                SaveProxySettingsCommand.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                ex.HandleError(true, MessageViewMethod.DefaultForLevel);
            }
        }

        private static string GetFixedUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return url;

            if (url.ToLower().StartsWith("http") && url.Contains(@"//"))
                url = url.Substring(url.IndexOf(@"//") + 2);

            return url.TrimEnd('/');
        }

        private bool SaveProxySettingsCanExecute(object parameter)
        {
            // This query also keeps the password box and the model in step, which is why it needs
            // the box as parameter. During a reset, the saved password is pushed into the box
            // once. On the first query after a reset or after construction, it is pushed again. On
            // later queries, the box's text is read into the model without notification.
            if (ProxySource == ProxySource.User && UseCredentialsChecked && parameter is IPasswordOwner passwordOwner)
            {
                if (IsReseting)
                {
                    if (!IsPasswordReseted)
                    {
                        IsPasswordReseted = true;
                        passwordOwner.Password = Password;
                    }
                }
                else if (firstSaveProxySettingsCanExecuteAfterReset)
                {
                    firstSaveProxySettingsCanExecuteAfterReset = false;
                    passwordOwner.Password = Password;
                }
                else
                {
                    SetPassword(passwordOwner.Password, false);
                }
            }

            return CanSave();
        }

        private bool CanSave()
        {
            //If is reseting then do not fire
            if (IsReseting)
                return false;

            return HasValidSavableChanges();
        }

        /// <summary>
        /// Compares the form with ConfigManager.Proxy; validity matters only for a user-defined
        /// proxy.
        /// </summary>
        private bool HasValidSavableChanges()
        {
            var settingsChanged = ProxySource != ConfigManager.Proxy.ProxySource;

            // For none or system, only a change of source counts, and address and credentials are
            // not checked.
            if (ProxySource == ProxySource.None || ProxySource == ProxySource.System)
                return settingsChanged;

            var useCredentialsChanged = ConfigManager.Proxy.SavedUseProxyCredentials != UseCredentialsChecked;
            var isValidAddress = IsUrlValid && IsPortValid;
            // When credentials are unticked, they do not block saving.
            var isValidCredentials = UseCredentialsChecked ? UseCredentials : true;
            var proxyInfo = ProxyInfo;
            // Counts as changed when exactly one side is null, or when the saved info exists and
            // EqualsTo reports a difference. Example: a saved user proxy with no active info, plus
            // a now-valid address, gives a non-null proxyInfo, so this is true.
            var proxyInfoChanged = ((ConfigManager.Proxy.ActiveProxyInfo == null || proxyInfo == null) && ConfigManager.Proxy.ActiveProxyInfo != proxyInfo)
                                   || (ConfigManager.Proxy.ActiveProxyInfo != null && !ConfigManager.Proxy.ActiveProxyInfo.EqualsTo(proxyInfo));

            return isValidAddress && isValidCredentials && (settingsChanged || useCredentialsChanged || proxyInfoChanged);
        }
        #endregion SaveProxySettingsCommand

        #region ResetProxySettingsCommand

        private void ResetProxySettingsExecute(object parameter)
        {
            try
            {
                // IsReseting blocks re-entry and, while true, makes CanSave return false for every
                // requery raised by the assignments below.
                if (IsReseting)
                    return;

                IsReseting = true;
                IsPasswordReseted = false;

                // The source is restored before ProxyInfo so that the credentials flag below can
                // test it.
                ProxySource = ConfigManager.Proxy.ProxySource;
                ProxyInfo = ConfigManager.Proxy.SavedProxyInfo;
                // For a user proxy, the saved checkbox state wins. For the system proxy, the box
                // stays ticked only if complete credentials were loaded. For none, it is false.
                UseCredentialsChecked = (ProxySource == ProxySource.User && ConfigManager.Proxy.SavedUseProxyCredentials) || (ProxySource == ProxySource.System && IsUsernameValid && IsPasswordValid);

                if (UseCredentialsChecked)
                {
                    if (parameter is IPasswordOwner passwordOwner)
                        passwordOwner.Password = Password;
                }

                // A null property name refreshes every binding on the page.
                OnPropertyChanged(null);
            }
            catch (Exception ex)
            {
                ex.HandleError(true, MessageViewMethod.DefaultForLevel);
            }
            finally
            {
                IsReseting = false;
                // Re-arms the first-query push, so the next CanExecute fills the box from the
                // model rather than reading a box that may still hold the old text.
                firstSaveProxySettingsCanExecuteAfterReset = true;
            }
        }

        private bool ResetProxySettingsCanExecute(object parameter)
        {
            return true;
        }
        #endregion ResetProxySettingsCommand

        #region ResetToDefaultProxySettingsCommand

        private void ResetToDefaultProxySettingsExecute(object parameter)
        {
            try
            {
                if (IsReseting)
                    return;

                IsReseting = true;
                IsPasswordReseted = false;

                // Unlike Reset, this stores the defaults at once: source None, no proxy info
                // (ProxyInfo reads back null because the address is empty) and no credentials.
                ProxySource = ProxySource.None;
                ProxyInfo = null;
                UseCredentialsChecked = false;
                Username = string.Empty;
                Password = string.Empty;

                ConfigManager.Proxy.SetProxySettings(ProxySource, ProxyInfo, UseCredentials);

                OnPropertyChanged(null);
            }
            catch (Exception ex)
            {
                ex.HandleError(true, MessageViewMethod.DefaultForLevel);
            }
            finally
            {
                IsReseting = false;
                firstSaveProxySettingsCanExecuteAfterReset = true;
            }
        }

        private bool ResetToDefaultProxySettingsCanExecute(object parameter)
        {
            return true;
        }
        #endregion ResetToDefaultProxySettingsCommand

        #endregion Commands
    }

    #endregion ProxySettingsViewModel Class
}
