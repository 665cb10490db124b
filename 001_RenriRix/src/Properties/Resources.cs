/*
 * Gives typed access to the strings embedded as RenriRix.Properties.Resources. Each property asks
 * the shared ResourceManager for the entry named exactly like itself, in the culture held by
 * Culture, on every read. Views and view models can therefore bind to plain static properties
 * instead of a generated class. Nothing is cached here beyond what ResourceManager itself keeps.
 */
using System.Globalization;
using System.Resources;

namespace RenriRix.Properties
{
    /// <summary>
    /// The texts of Resources.resx. Written by hand: WPF's markup build compiles the views before a generated class would exist.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// The base name must match the embedded resource's manifest name. If it does not, every
        /// getter throws MissingManifestResourceException instead of returning text.
        /// </summary>
        public static ResourceManager ResourceManager { get; } = new ResourceManager("RenriRix.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// Null means the current UI culture is used. A culture without its own entry falls back
        /// through its parent cultures to the neutral resources. No change notification is raised,
        /// so text that has already been read or bound keeps its old language.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// nameof ties the resource key to the property name, so renaming a property changes the
        /// key that is looked up. A key that is not in the resources gives null.
        /// </summary>
        public static string DownloadsTitle => ResourceManager.GetString(nameof(DownloadsTitle), Culture);

        public static string LabelAbort => ResourceManager.GetString(nameof(LabelAbort), Culture);

        public static string LabelAddress => ResourceManager.GetString(nameof(LabelAddress), Culture);

        public static string LabelCheckForUpdates => ResourceManager.GetString(nameof(LabelCheckForUpdates), Culture);

        public static string LabelDone => ResourceManager.GetString(nameof(LabelDone), Culture);

        public static string LabelDownloaded => ResourceManager.GetString(nameof(LabelDownloaded), Culture);

        public static string LabelInserted => ResourceManager.GetString(nameof(LabelInserted), Culture);

        public static string LabelMarketAreaSelection => ResourceManager.GetString(nameof(LabelMarketAreaSelection), Culture);

        public static string LabelPassword => ResourceManager.GetString(nameof(LabelPassword), Culture);

        public static string LabelPort => ResourceManager.GetString(nameof(LabelPort), Culture);

        public static string LabelProductsFailedOrCancelled => ResourceManager.GetString(nameof(LabelProductsFailedOrCancelled), Culture);

        public static string LabelProductsInserted => ResourceManager.GetString(nameof(LabelProductsInserted), Culture);

        public static string LabelProtocol => ResourceManager.GetString(nameof(LabelProtocol), Culture);

        public static string LabelProxySettingsCredentialsGroupHeader => ResourceManager.GetString(nameof(LabelProxySettingsCredentialsGroupHeader), Culture);

        public static string LabelProxySettingsDisableProxyUse => ResourceManager.GetString(nameof(LabelProxySettingsDisableProxyUse), Culture);

        public static string LabelProxySettingsEnableDisableGroupHeader => ResourceManager.GetString(nameof(LabelProxySettingsEnableDisableGroupHeader), Culture);

        public static string LabelProxySettingsEnableProxyUse => ResourceManager.GetString(nameof(LabelProxySettingsEnableProxyUse), Culture);

        public static string LabelProxySettingsGeneralGroupHeader => ResourceManager.GetString(nameof(LabelProxySettingsGeneralGroupHeader), Culture);

        public static string LabelProxySettingsUseCredentials => ResourceManager.GetString(nameof(LabelProxySettingsUseCredentials), Culture);

        public static string LabelProxySettingsUseSystemProxy => ResourceManager.GetString(nameof(LabelProxySettingsUseSystemProxy), Culture);

        public static string LabelRemainingTimeEstimate => ResourceManager.GetString(nameof(LabelRemainingTimeEstimate), Culture);

        public static string LabelReset => ResourceManager.GetString(nameof(LabelReset), Culture);

        public static string LabelSave => ResourceManager.GetString(nameof(LabelSave), Culture);

        public static string LabelSelectionToolToggleDescription => ResourceManager.GetString(nameof(LabelSelectionToolToggleDescription), Culture);

        public static string LabelShowObsoleteProducts => ResourceManager.GetString(nameof(LabelShowObsoleteProducts), Culture);

        public static string LabelShowObsoleteProductsDescription => ResourceManager.GetString(nameof(LabelShowObsoleteProductsDescription), Culture);

        public static string LabelShowProductsUpdate => ResourceManager.GetString(nameof(LabelShowProductsUpdate), Culture);

        public static string LabelShowProductsUpdateDescription => ResourceManager.GetString(nameof(LabelShowProductsUpdateDescription), Culture);

        public static string LabelTotal => ResourceManager.GetString(nameof(LabelTotal), Culture);

        public static string LabelUsername => ResourceManager.GetString(nameof(LabelUsername), Culture);

        public static string SettingsAutomationTitle => ResourceManager.GetString(nameof(SettingsAutomationTitle), Culture);

        public static string SettingsGeneralTitle => ResourceManager.GetString(nameof(SettingsGeneralTitle), Culture);

        public static string SettingsProxyAddressNotRecognizedTooltip => ResourceManager.GetString(nameof(SettingsProxyAddressNotRecognizedTooltip), Culture);

        public static string SettingsProxyInvalidAddressTooltip => ResourceManager.GetString(nameof(SettingsProxyInvalidAddressTooltip), Culture);

        public static string SettingsProxyTitle => ResourceManager.GetString(nameof(SettingsProxyTitle), Culture);

        public static string UpdateOptionsDoNotCheck => ResourceManager.GetString(nameof(UpdateOptionsDoNotCheck), Culture);

        public static string UpdateOptionsEveryMonth => ResourceManager.GetString(nameof(UpdateOptionsEveryMonth), Culture);

        public static string UpdateOptionsEveryWeek => ResourceManager.GetString(nameof(UpdateOptionsEveryWeek), Culture);

        public static string UpdateOptionsEverytime => ResourceManager.GetString(nameof(UpdateOptionsEverytime), Culture);

        public static string WindowAbout => ResourceManager.GetString(nameof(WindowAbout), Culture);

        public static string WindowBack => ResourceManager.GetString(nameof(WindowBack), Culture);

        public static string WindowHelp => ResourceManager.GetString(nameof(WindowHelp), Culture);

        public static string WindowHideButtons => ResourceManager.GetString(nameof(WindowHideButtons), Culture);

        public static string WindowSettings => ResourceManager.GetString(nameof(WindowSettings), Culture);

        public static string WindowShowButtons => ResourceManager.GetString(nameof(WindowShowButtons), Culture);

        public static string WarningNoInternet => ResourceManager.GetString(nameof(WarningNoInternet), Culture);
    }
}
