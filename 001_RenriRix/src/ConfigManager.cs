/*
 * Loads two JSON files once, the first time ConfigManager is touched: config.json beside the
 * assembly supplies read-only endpoints, features, manufacturers and market areas, and
 * settings.json in the user's application data holds the user's choices. A file that is missing or
 * unreadable gives an empty default object, so no section ever sees null. The nested sections hold
 * no state of their own and only read the shared static App and User. Every setter changes User
 * and then calls Save, which rewrites the whole settings file. App is never written back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using EO.Base;
using RenriRix.Data;
using RenriRix.Data.Cloud;
using RenriRix.Enums;

namespace RenriRix
{
    /// <summary>
    /// Endpoints, features, manufacturers and market areas come from config.json beside this assembly;
    /// the user's choices persist in settings.json under the user's application data.
    /// </summary>
    public static class ConfigManager
    {
        /// <summary>
        /// Shape of config.json. System.Text.Json matches keys to these property names
        /// case-sensitively by default, so a key with other casing is ignored and the empty
        /// initializer stays.
        /// </summary>
        internal class AppConfig
        {
            public Dictionary<string, string> Endpoints { get; set; } = new Dictionary<string, string>();
            public List<FeatureData> Features { get; set; } = new List<FeatureData>();
            public List<ManufacturerData> Manufacturers { get; set; } = new List<ManufacturerData>();
            public List<MarketArea> MarketAreas { get; set; } = new List<MarketArea>();
        }

        /// <summary>
        /// Shape of settings.json. The initializers are the defaults both for a missing file and
        /// for keys absent from an existing one, because the deserializer sets only the properties
        /// it finds.
        /// </summary>
        internal class UserSettings
        {
            public string MarketAreaCode { get; set; }
            public UpdateChoiceEnum UpdateChoice { get; set; } = UpdateChoiceEnum.EveryWeek;
            public UpdateableChoiceEnum UpdateableChoice { get; set; } = UpdateableChoiceEnum.CheckEveryTime;
            public ObsoleteChoiceEnum ObsoleteChoice { get; set; } = ObsoleteChoiceEnum.CheckEveryTime;
            public List<FeatureVisibility> FeatureVisibilities { get; set; } = new List<FeatureVisibility>();
            public List<string> HiddenManufacturers { get; set; } = new List<string>();
            public ProxySource ProxySource { get; set; }
            public ProxyType ProxyType { get; set; }
            public string ProxyHost { get; set; }
            public int ProxyPort { get; set; }
            public string ProxyUserName { get; set; }
            public string ProxyPassword { get; set; }
            public bool UseProxyCredentials { get; set; }
        }

        private static readonly string ConfigFile = Path.Combine(Path.GetDirectoryName(typeof(ConfigManager).Assembly.Location), "config.json");
        private static readonly string SettingsFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RenriRix", "settings.json");

        /// <summary>
        /// Static initializers run in textual order before the static constructor, so SettingsFile
        /// is already set here. Moved above it, the path would still be null, Read would swallow
        /// the exception, and every start would begin with default settings.
        /// </summary>
        internal static UserSettings User { get; } = Read<UserSettings>(SettingsFile) ?? new UserSettings();
        internal static AppConfig App { get; }
        /// <summary>
        /// Records whether config.json was actually read. App is replaced by an empty AppConfig
        /// below and so no longer shows the failure; LoaderSection reports this flag instead.
        /// </summary>
        private static readonly bool configRead;

        static ConfigManager()
        {
            App = Read<AppConfig>(ConfigFile);
            configRead = App != null;
            App ??= new AppConfig();
        }

        /// <summary>
        /// Any failure, whether a missing file, bad JSON or a denied read, turns into null, as does
        /// a file holding only the JSON literal null; callers supply the default.
        /// </summary>
        private static T Read<T>(string file) where T : class
        {
            try
            {
                return JsonSerializer.Deserialize<T>(File.ReadAllText(file));
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal static void Save()
        {
            // Creates the RenriRix folder on the first save. A failure to create it or to write
            // the file is not caught here and reaches the setter that called Save.
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            File.WriteAllText(SettingsFile, JsonSerializer.Serialize(User, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static RuntimeSection Runtime { get; } = new RuntimeSection();
        public static AutomationsSection Automations { get; } = new AutomationsSection();
        public static GeneralSection General { get; } = new GeneralSection();
        public static ProxySection Proxy { get; } = new ProxySection();
        public static FeatureSection Feature { get; } = new FeatureSection();
        public static LoaderSection Loader { get; } = new LoaderSection();
        public static EndpointSection Endpoint { get; } = new EndpointSection();
        public static ConfigSection Config { get; } = new ConfigSection();

        public class RuntimeSection
        {
            /// <summary>
            /// Entitlement check: BelviLix features are granted by the user's licence, which this client cannot
            /// confirm, so it answers false; no setting or file changes that.
            /// </summary>
            public bool IsBelviLixUser => false;
        }

        public class AutomationsSection
        {
            /// <summary>
            /// Exposes the enum's underlying number, so the value follows the numbering of
            /// UpdateableChoiceEnum.
            /// </summary>
            public int UpdateableProductCheck => (int)User.UpdateableChoice;

            public int ObsoleteProductCheck => (int)User.ObsoleteChoice;

            public void SetUpdateableChoiceSetting(UpdateableChoiceEnum choice)
            {
                User.UpdateableChoice = choice;
                Save();
            }

            public void SetObsoleteChoiceSetting(ObsoleteChoiceEnum choice)
            {
                User.ObsoleteChoice = choice;
                Save();
            }
        }

        public class GeneralSection
        {
            /// <summary>
            /// The config list itself, in file order; it is empty when config.json was not read.
            /// </summary>
            public IEnumerable<MarketArea> GetMarketAreas() => App.MarketAreas;

            /// <summary>The saved market area, else the first of the config file.</summary>
            public MarketArea MarketArea =>
                App.MarketAreas.FirstOrDefault(m => m.Code == User.MarketAreaCode) ?? App.MarketAreas.FirstOrDefault() ?? new MarketArea();

            public UpdateChoiceEnum UpdateChoice => User.UpdateChoice;

            public List<FeatureVisibility> FeatureVisibilities => User.FeatureVisibilities;

            /// <summary>
            /// The lookup is by display name, but only the code is stored, and the MarketArea
            /// getter matches by code. Renaming an area in config.json therefore keeps the user's
            /// choice as long as its code stays the same. An unknown name changes nothing and
            /// writes no file.
            /// </summary>
            public void SetMarketArea(string name)
            {
                var area = App.MarketAreas.FirstOrDefault(m => m.Name == name);
                if (area == null)
                    return;
                User.MarketAreaCode = area.Code;
                Save();
            }

            public void SetUpdateChoice(UpdateChoiceEnum choice)
            {
                User.UpdateChoice = choice;
                Save();
            }

            public void ToggleSelectionToolVisibility(FeatureData feature)
            {
                // Flips the flag on the FeatureData object itself, then drops any earlier entry
                // for its ModuleKey before adding the new one, so the saved list holds at most one
                // entry per module. Example: toggling a visible feature twice leaves one entry
                // with IsVisible true.
                feature.IsVisible = !feature.IsVisible;
                User.FeatureVisibilities.RemoveAll(v => v.ModuleKey == feature.ModuleKey);
                User.FeatureVisibilities.Add(new FeatureVisibility { ModuleKey = feature.ModuleKey, IsVisible = feature.IsVisible });
                Save();
            }

            public void ToggleSelectionToolVisibility(ManufacturerData manufacturer)
            {
                // Removing first and adding only when hidden keeps each hidden name in the list at
                // most once and keeps visible manufacturers out of it. Hiding and then showing one
                // leaves the list as it was. ManufacturersList builds fresh objects on every read,
                // so this list is the only lasting record.
                manufacturer.IsVisible = !manufacturer.IsVisible;
                User.HiddenManufacturers.Remove(manufacturer.Name);
                if (!manufacturer.IsVisible)
                    User.HiddenManufacturers.Add(manufacturer.Name);
                Save();
            }
        }

        public class ProxySection
        {
            public ProxySource ProxySource => User.ProxySource;

            public bool SavedUseProxyCredentials => User.UseProxyCredentials;

            /// <summary>The saved manual proxy, or null when none is saved.</summary>
            public ProxyInfo SavedProxyInfo => string.IsNullOrEmpty(User.ProxyHost)
                ? null
                : new ProxyInfo(User.ProxyType, User.ProxyHost, User.ProxyPort, User.ProxyUserName, User.ProxyPassword);

            /// <summary>The proxy in use: the saved one while the user's own proxy is chosen.</summary>
            public ProxyInfo ActiveProxyInfo => ProxySource == ProxySource.User ? SavedProxyInfo : null;

            /// <summary>The system proxy keeps the saved manual proxy as it is.</summary>
            public void SetProxySettings(ProxySource source, ProxyInfo info, bool useCredentials)
            {
                // The source is always saved. Any source other than System overwrites the manual
                // proxy; a null info clears the host, so SavedProxyInfo becomes null, with type
                // HTTP and port 0.
                User.ProxySource = source;
                if (source != ProxySource.System)
                {
                    User.ProxyType = info?.Type ?? ProxyType.HTTP;
                    User.ProxyHost = info?.HostName;
                    User.ProxyPort = info?.Port ?? 0;
                    User.ProxyUserName = info?.UserName;
                    User.ProxyPassword = info?.Password;
                    User.UseProxyCredentials = useCredentials;
                }
                Save();
            }
        }

        public class FeatureSection
        {
            /// <summary>
            /// The first feature whose Key matches, or null; GetFeatureHelpUrl relies on that null
            /// through its ?. operator.
            /// </summary>
            public FeatureData GetFeature(string key) => App.Features.FirstOrDefault(f => f.Key == key);
        }

        public class LoaderSection
        {
            /// <summary>True when config.json could not be read and the built-in empty values stand in.</summary>
            public bool UseConfigFallbackValues => !configRead;
        }

        public class EndpointSection
        {
            /// <summary>
            /// The enum member's name is the key, so it must match the config.json key exactly.
            /// </summary>
            public string GetUrl(DalneNexUrl url) => GetUrl(url.ToString());

            /// <summary>
            /// A missing key gives null rather than throwing.
            /// </summary>
            public string GetUrl(string name) => App.Endpoints.TryGetValue(name, out string url) ? url : null;

            public string GetFeatureHelpUrl(string featureKey) => Feature.GetFeature(featureKey)?.HelpUrl;

            public string GetDefaultHelpUrl() => GetUrl(DalneNexUrl.DalneNexHelp);
        }

        public class ConfigSection
        {
            /// <summary>
            /// The config list itself, not a copy, so IsVisible changes made through
            /// ToggleSelectionToolVisibility show on these same objects.
            /// </summary>
            public List<FeatureData> FeaturesList => App.Features;

            /// <summary>The config file's manufacturers with the user's saved visibility.</summary>
            public List<ManufacturerData> ManufacturersList => App.Manufacturers
                .Select(m => new ManufacturerData { Name = m.Name, IsVisible = !User.HiddenManufacturers.Contains(m.Name) }).ToList();
        }
    }
}
