/*
 * Backs the general settings page. The constructor copies the saved market area, update choice and
 * manufacturer list from ConfigManager into bound properties. Three commands write a changed
 * market area, update choice or selection-tool visibility back through ConfigManager.General.
 * ResetSettings rebuilds the selection-tool feature list and decides whether that list is shown.
 * SelectedMarketArea, SelectedUpdateOptions, FeatureData and RibbonItems are static, so all
 * instances share them, and each constructor or ResetSettings call overwrites them for every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RenriRix.Data;
using RenriRix.Data.Cloud;
using RenriRix.Enums;
using RenriRix.Properties;
using RenriRix.Utils;

namespace RenriRix.ViewModels
{
    #region GeneralSettingsViewModel Class

    public class GeneralSettingsViewModel : ViewModelBase
    {
        public static string TitleText
        {
            get
            {
                return Resources.SettingsGeneralTitle;
            }
        }

        public static string CheckForUpdatesLabel
        {
            get
            {
                return Resources.LabelCheckForUpdates;
            }
        }

        public static string MarketAreaSelectionLabel
        {
            get
            {
                return Resources.LabelMarketAreaSelection;
            }
        }

        public static string SelectionToolToggleDescriptionLabel
        {
            get
            {
                return Resources.LabelSelectionToolToggleDescription;
            }
        }

        /// <summary>
        /// Filled only by ResetSettings, so it stays null until that method has run at least once.
        /// </summary>
        public static List<FeatureData> FeatureData { get; set; }
        public static List<ManufacturerData> RibbonItems { get; set; }

        public GeneralSettingsViewModel(System.Windows.Threading.Dispatcher dispatcher) : base(dispatcher)
        {
            RibbonItems = ConfigManager.Config.ManufacturersList;
            // All three CanExecute methods return true, so the commands stay enabled. The
            // market-area and update executes read the static Selected… properties the view binds
            // to, not the command parameter.
            SelectionToolToggleCommand = new RelayCommand(SelectionToolToggleCanExecute, SelectionToolToggleExecute);
            MarketAreaSelectionChangedCommand = new RelayCommand(MarketAreaSelectionChangedCanExecute, MarketAreaSelectionChangedExecute);
            UpdateSelectionChangedCommand = new RelayCommand(UpdateSelectionChangedCanExecute, UpdateSelectionChangedExecute);

            // The market-area selector stays at its default visibility for users flagged by
            // IsBelviLixUser.
            if (!ConfigManager.Runtime.IsBelviLixUser)
                MarketAreaVisibility = Visibility.Visible;

            //Set Selected market area:
            SelectedMarketArea = ConfigManager.General.MarketArea.Name;

            //Set selected update option
            switch (ConfigManager.General.UpdateChoice)
            {
                // Each UpdateChoiceEnum value maps to a display text.
                // UpdateSelectionChangedExecute reverses this by parsing that text, so each text
                // must turn back into its enum name once spaces are removed and case is ignored.
                case UpdateChoiceEnum.Everytime:
                    SelectedUpdateOptions = Resources.UpdateOptionsEverytime;
                    break;
                case UpdateChoiceEnum.EveryWeek:
                    SelectedUpdateOptions = Resources.UpdateOptionsEveryWeek;
                    break;
                case UpdateChoiceEnum.EveryMonth:
                    SelectedUpdateOptions = Resources.UpdateOptionsEveryMonth;
                    break;
                case UpdateChoiceEnum.DoNotCheck:
                    SelectedUpdateOptions = Resources.UpdateOptionsDoNotCheck;
                    break;
                // Any other value leaves SelectedUpdateOptions untouched. Because it is static, it
                // may still hold the choice an earlier instance set.
                default:
                    break;
            }

            //Set market area combo box
            MarketAreas = ConfigManager.General.GetMarketAreas().Select(x => x.Name);
        }

        public RelayCommand SelectionToolToggleCommand { get; }

        public RelayCommand MarketAreaSelectionChangedCommand { get; }

        public RelayCommand UpdateSelectionChangedCommand { get; }

        public Visibility MarketAreaVisibility { get; } = Visibility.Collapsed;

        public static string SelectedMarketArea { get; set; }

        public static string SelectedUpdateOptions { get; set; }

        /// <summary>
        /// Holds a deferred LINQ query, so GetMarketAreas runs again each time the list is
        /// enumerated.
        /// </summary>
        public IEnumerable<string> MarketAreas { get; }

        public Visibility SelectionToolListVisibility { get; private set; }

        public void ResetSettings()
        {
            // Keeps the first feature of each ManufacturerName in FeaturesList order. For example,
            // features A1 and A2 from one manufacturer and B1 from another give [A1, B1].
            var featureData = GetSelectionToolFeatureData().ToList().GroupBy(p => p.ManufacturerName).Select(g => g.First()).ToList();
            // Saved visibilities overwrite IsVisible on each kept feature with a matching
            // ModuleKey. When no saved list exists, the features keep the flags they already had.
            ConfigManager.General.FeatureVisibilities?.ForEach(x =>
            {
                featureData.FindAll(y => y.ModuleKey == x.ModuleKey)
                   .ForEach(z => z.IsVisible = x.IsVisible);
            });
            FeatureData = featureData;

            // The list is shown when there is at least one feature or at least one manufacturer.
            if (FeatureData.Count != 0 || RibbonItems.Count != 0)
                SelectionToolListVisibility = Visibility.Visible;
            else
                SelectionToolListVisibility = Visibility.Collapsed;
        }

        private static IEnumerable<FeatureData> GetSelectionToolFeatureData()
        {
            // Features without a group key, and those in the "Insert" group, are kept out of the
            // selection tool.
            return ConfigManager.Config.FeaturesList.Where(x => x.FeatureGroupKey != null).Where(x => x.FeatureGroupKey != "Insert");
        }

        private void SelectionToolToggleExecute(object parameter)
        {
            // The parameter is the bound list item. Parameters of any other type are ignored.
            if (parameter is FeatureData featureData)
            {
                ConfigManager.General.ToggleSelectionToolVisibility(featureData);
            }
            else if (parameter is ManufacturerData manufacturerData)
            {
                ConfigManager.General.ToggleSelectionToolVisibility(manufacturerData);
            }
        }

        private bool SelectionToolToggleCanExecute(object parameter)
        {
            return true;
        }

        private static void MarketAreaSelectionChangedExecute(object parameter)
        {
            ConfigManager.General.SetMarketArea(SelectedMarketArea);
        }

        private bool MarketAreaSelectionChangedCanExecute(object parameter)
        {
            return true;
        }

        private static void UpdateSelectionChangedExecute(object parameter)
        {
            // Spaces are stripped and case is ignored, so a text such as "Every Week" parses to
            // EveryWeek. A text matching no enum name leaves the saved choice unchanged.
            if (Enum.TryParse(SelectedUpdateOptions.Replace(" ", ""), true, out UpdateChoiceEnum updateChoice))
            {
                ConfigManager.General.SetUpdateChoice(updateChoice);
            }
        }

        private bool UpdateSelectionChangedCanExecute(object parameter)
        {
            return true;
        }
    }

    #endregion GeneralSettingsViewModel Class
}
