/*
 * Keeps the browser's state between the forms and the product search engine: the settings, the
 * chosen language, the node list shown to the user and the active product. StartUpInit must run
 * first, because it builds the settings, fills them from the config file and registry, starts
 * QpdSrv if needed and creates the CProductSearch that the Lng and DbPath setters later use.
 * Navigation goes through FetchSubnodes, which turns a list row back into a node, and
 * RefreshListContent, which fetches part types or disciplines through the item factory and
 * rebuilds ListContent. Changes raise DataChanged, except while selfChange is set during start-up.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Configuration;
using QProductBrowse;
using QProductBrowse.Common;
using MagiQpdSrv;
using BrowserClient.Properties;
using Microsoft.Win32;
using QProductBrowse.User;

namespace BrowserClient
{
    /// <summary>
    /// Represents the data model, and is supposed to act as the bridge between GUI and QPD Engine.
    /// </summary>
    public class ApplicationModel : IProperties, IModel
    {
        #region CLASS VARIABLES

        /// <summary>
        /// Search object created in StartUpInit; the Lng setter and UpdateSrv call it, so neither
        /// may run before it exists.
        /// </summary>
        private CProductSearch m_ps;
        /// <summary>
        /// Part class handed to the searcher at start-up; RefreshListContent resets it to PC_NONE
        /// whenever it falls back to the discipline list.
        /// </summary>
        private partClassId m_pcId;
        /// <summary>
        /// Nodes last fetched from the item factory; UpdateListContent turns them into ListContent
        /// rows.
        /// </summary>
        CProductSearchItem[] contentNodes;
        /// <summary>
        /// Discipline whose part types are shown, or null while the discipline list is shown;
        /// refresh and setActiveLanguage reload from it.
        /// </summary>
        CProductSearchItem currentParent;
        Language curLng;
        /// <summary>
        /// While true, FireDataChangedEvent raises nothing, so StartUpInit can set properties
        /// without firing one event per step.
        /// </summary>
        bool selfChange;
        /// <summary>
        /// Filled by CProductSearch.getSelectedProduct; ActiveProductInfo treats the value 1 as a
        /// family.
        /// </summary>
        int famOrSize;
        IListItemFactory itemFactory;

        #endregion
        
        #region CLASS EVENTS

        public event EventHandler DataChanged;

        #endregion

        #region CLASS METHODS

        public ApplicationModel(IListItemFactory itemFactory) 
        {
            this.itemFactory = itemFactory;
        }

        /// <summary>
        /// Fetches subnodes of a product class node defined by an item text ("id|code description").
        /// </summary>
        /// <param name="item">Item ready for fetching subnodes (e.g. "p1004|Z-beam hangers").</param>
        public bool FetchSubnodes(string item)
        {
            // Rows come from UpdateListContent, so the part before the first separator is the node
            // id; the back row "-|<--" yields a node whose desc holds backItemStr.
            CProductSearchItem node = NodeByItemText(item);
    
            return RefreshListContent(node);
        }

        /// <summary>
        /// Builds a node by an item text that has the node id and code
        /// separated by ColumnSeparator character.
        /// </summary>
        /// <param name="item">Item with the node id and code (e.g. "p1004|Z-beam hangers").</param>
        /// <returns></returns>
        public CProductSearchItem NodeByItemText(string item)
        {
            if (string.IsNullOrEmpty(item))
                return null;

            CProductSearchItem node = new CProductSearchItem();
            // The item must contain ColumnSeparator: if it does not, IndexOf returns -1 and
            // Substring(0, -1) throws.
            int separatorIndex = item.IndexOf(ColumnSeparator);
            node.id = item.Substring(0, separatorIndex);
            node.desc = item.Substring(separatorIndex + 1);

            return node;
        }

        /// <summary>
        /// Separator char for node's data
        /// </summary>
        public static char ColumnSeparator { get { return '|'; } }

        /// <summary>
        /// Marker of the back row; RefreshListContent returns to the disciplines for any node whose
        /// desc contains it.
        /// </summary>
        public static string backItemStr { get { return "<--"; } }

        public List<string> ListContent
        {
            get;
            set;
        }

        public bool rebuildContent(out string error)
        {
            error = string.Empty;

            try
            {
                if (!QpdSrv.rebuildAllContentIndexes())
                    error = "Rebuild failed.";
            }
            catch (System.Exception)
            {
                error = "Unexpected error, rebuild failed.";
            }
        
            // True only when neither the server call reported failure nor an exception occurred.
            return string.IsNullOrEmpty(error);
        }

        public void refresh()
        {
            // With currentParent null this rebuilds the discipline list; UpdateListContent already
            // raises DataChanged, so listeners may see the event twice.
            RefreshListContent(currentParent);
            FireDataChangedEvent();
        }

        public bool updateContent(out int updated, out int deleted, out string error)
        {
            error = string.Empty;
            updated = deleted = 0;
            
            // Work is done only when the server has not yet checked for index updates; otherwise
            // the "up to date" message is returned as the error and the result is false.
            if (!QpdSrv.isContentIndexUpdateChecked())
            {
                try
                {
                    // One-element arrays are passed by ref so that the server call can replace
                    // them with its lists.
                    string[] productsToUpdate = new string[1], productsToDelete = new string[1];

                    if (QpdSrv.checkContentIndexUpdate(ref productsToUpdate, ref productsToDelete))
                    {
                        if (productsToUpdate.Length > 0 || productsToDelete.Length > 0)
                        {
                            // Deletions run before updates; the counts returned are the lengths of
                            // the two lists, so both stay 0 if the check fails.
                            for (int i = 0; i < productsToDelete.Length; i++)
                                QpdSrv.deleteContentIndexOf(productsToDelete[i]);

                            for (int i = 0; i < productsToUpdate.Length; i++)
                                QpdSrv.updateContentIndexOf(productsToUpdate[i]);
                        }

                        updated = productsToUpdate.Length;
                        deleted = productsToDelete.Length;
                    }
                    else
                        error = Resources.Msg_Update_Failed;
                }
                catch (System.Exception)
                {
                    error = Resources.Msg_Update_failed_unexpected;
                }
            }
            else
                error = Resources.Msg_upToDate;

            return string.IsNullOrEmpty(error);
        }

        #endregion

        #region CLASS PROPERTIES

        public string ApplicationSymbol
        {
            get 
            { 
                return CBrowserModule.applicationSymbol; 
            }
            set
            {
                CBrowserModule.applicationSymbol = value;
            }
        }

        public CloudMode BrowsingSource
        {
            get 
            {
                return settings.cloudMode;
            }

            set 
            {
                // The mode is stored first because DbPath picks its field from the mode; for
                // localDisk, DbPath receives localFolder and writes it back, which also runs
                // UpdateSrv and raises DataChanged.
                settings.cloudMode = value;

                if (settings.cloudMode == CloudMode.localCache)
                    DbPath = settings.webFolder;
                else if (settings.cloudMode == CloudMode.localDisk)
                    DbPath = settings.localFolder;
                else
                    DbPath = settings.magiCloudUrl;
            }
        }

        public string DbPath
        {
            get
            {
                // The mode picks the backing field: localCache uses webFolder, localDisk uses
                // localFolder, and any other mode uses magiCloudUrl.
                if(settings.cloudMode == CloudMode.localCache)
                    return settings.webFolder;
                else if (settings.cloudMode == CloudMode.localDisk)
                    return settings.localFolder;
                else
                    return settings.magiCloudUrl;
            }

            set
            {
                if (settings.cloudMode == CloudMode.localCache)
                    settings.webFolder = value;
                else if (settings.cloudMode == CloudMode.localDisk)
                    settings.localFolder = value;
                else
                    settings.magiCloudUrl = value;

                // UpdateSrv needs m_ps, so this setter must not run before StartUpInit has created
                // it.
                UpdateSrv();
                FireDataChangedEvent();
            }
        }

        public string FlowValue { get; set; }

        public Language Lng 
        {
            get
            {
                return curLng;
            }
            set
            {
                curLng = value;
                // The same id goes to the settings, to the searcher's description language and to
                // the server's UI language, so the three stay in step.
                settings.languageId = curLng.id;
                m_ps.setDescriptionLng(curLng.id);
                QpdSrv.setDefaultUILanguage(curLng.id);
            }
        }

        public List<Language> LngList { get; set; }

        public string MarketArea
        {
            get
            {
                return settings.marketAreaNameByCode(settings.marketArea);
            }
            set
            {
                // An empty name is ignored; StartUpInit relies on this, so assigning string.Empty
                // there changes nothing.
                if (string.IsNullOrEmpty(value))
                    return;

                // The user sees names while the settings store codes, so the getter and setter
                // convert between the two.
                settings.marketArea = settings.marketAreaCodeByName(value);
            }
        }

        public List<string> MarketAreaList
        {
            get
            {
                // The setter below ignores its value; the list always comes from the settings.
                return settings.marketAreaNames;
            }
            set
            {
            }
        }

        public string ActiveProductId { get; set; }

        public MemoryStream SelectionBuffer { get; set; }

        public ProductInfo ActiveProductInfo 
        {
            get
            {
                // A new object is built on each read; float.Parse throws if FlowValue is null or
                // not a number in the current culture, and StartUpInit sets it to "15".
                ProductInfo info = new ProductInfo();
                info.qmdMaxVer = 1306;
                // Taken from the first entry of settings.partClassIds, which StartUpInit fills
                // with PC_NONE.
                info.pcId = (partClassId)settings.partClassIds[0];
                info.qv_ls = float.Parse(FlowValue);
                info.dpTot_pa = 0;
                info.prId = (processId)10;
                info.isFamily = famOrSize == 1;
                return info;
            } 
        }

        public CBrowseSettings settings { get; set; }

        #endregion

        #region Class Methods

        public void StartUpInit()
        {
            ListContent = new List<string>();

            // Suppresses DataChanged until the end of start-up.
            selfChange = true;

            FlowValue = "15";
            m_pcId = partClassId.PC_NONE;

            List<int> lstPCIds = new List<int>();
            lstPCIds.Add((int)m_pcId);
            // Settings must exist before loadSetting, which writes into them.
            settings = new CBrowseSettings(lstPCIds, CloudMode.localCache);
            ApplicationSymbol = string.Empty;
            MarketArea = string.Empty;

            loadSetting();

            // Fix UI language
            QpdSrv.setDefaultUILanguage(settings.languageId);

            if(!QpdSrv.isInitialized())
            {
                // With no saved database folder, the startup folder is used and the mode is forced
                // to localCache before the server is initialised.
                if(string.IsNullOrEmpty(settings.localFolder))
                {
                    settings.localFolder = System.Windows.Forms.Application.StartupPath;
                    settings.cloudMode = CloudMode.localCache; 
                }

                QpdSrv.init(Application.StartupPath, settings.localFolder, settings.webFolder);
            }

            m_ps = new CProductSearch();
            m_ps.setDataSource(dataSourceIds.CACHED);
            m_ps.setPc(m_pcId);

            // The factory fetches nodes through this same searcher, so it shares the language and
            // data source set on m_ps.
            itemFactory.Searcher = m_ps;

            // Set only after m_ps exists, since the DbPath setter calls UpdateSrv; with the
            // default localCache mode this keeps webFolder and selects the cached source.
            DbPath = settings.webFolder;

            short[] langs = new short[0];

            QpdSrv.getAvailableUILanguageIds(ref langs);
            LngList = new List<Language>();
            for (int i = 0; i < langs.Length; ++i)
            {
                // Only the language ids in this fixed set are offered; any other id the server
                // reports is skipped.
                if (langs[i] != 1512 && 
                    langs[i] != 1513 &&
                    langs[i] != 1515 &&
                    langs[i] != 1516 &&
                    langs[i] != 1517 &&
                    langs[i] != 1528 &&
                    langs[i] != 1539)
                    continue;

                string name = "";

                QpdSrv.getUILanguageName(langs[i], ref name);

                // Languages without a name from the server are left out of LngList.
                if (string.IsNullOrEmpty(name))
                    continue;

                Language lng = new Language(langs[i], name);
                LngList.Add(lng);

                // The saved language is applied through the Lng setter; if no id matches, curLng
                // keeps its previous value.
                if (settings.languageId == langs[i])
                    Lng = lng;
            }

            // A null node makes RefreshListContent start from the discipline list.
            RefreshListContent(null);
            selfChange = false;

            FireDataChangedEvent();
        }

        public bool setActiveProduct()
        {
            // Set to 1 before the call and passed by ref, so it stays 1 unless the call changes
            // it.
            famOrSize = 1;
            MemoryStream buffer = new MemoryStream();
            string prodId = string.Empty;

            // The buffer and product id are stored and DataChanged raised only when a product is
            // selected; otherwise nothing changes and false is returned.
            if (CProductSearch.getSelectedProduct(ref famOrSize, ref prodId, ref buffer))
            {
                SelectionBuffer = buffer;
                ActiveProductId = prodId;
                FireDataChangedEvent();

                return true;
            }

            return false;
        }

        public void setActiveLanguage(Language lng)
        {
            Lng = lng;
            // Reloads the current list so its descriptions follow the new language.
            RefreshListContent(currentParent);
        }

        private bool RefreshListContent(CProductSearchItem node)
        {
            bool bRet = false;

            // A discipline node loads its part types and becomes the current parent; the source is
            // the cache in localCache mode and MAGI_PRODUCTS otherwise.
            if( node != null && node.isDiscipline() )
            {
                bRet = true;
                currentParent = node;
                contentNodes = itemFactory.FetchPartTypesOf(settings.cloudMode == CloudMode.localCache ? dataSourceIds.CACHED : dataSourceIds.MAGI_PRODUCTS, node);
            }

            // Falls back to the discipline list when nothing was fetched, when node is null, or
            // when the back row was chosen; node is tested for null before node.desc is read.
            if( contentNodes == null || contentNodes.Length == 0 || node == null || node.desc.Contains(backItemStr))
            {
                bRet = true;
                currentParent = null;
                m_pcId = partClassId.PC_NONE;
                contentNodes = itemFactory.FetchDisciplines(settings.cloudMode == CloudMode.localCache ? dataSourceIds.CACHED : dataSourceIds.MAGI_PRODUCTS);
            }

            // For a non-discipline node while part types are listed, neither branch runs: nothing
            // changes and false is returned.
            if(bRet)
            {
                UpdateListContent();
                return true;
            }

            return false;            
        }

        private void FireDataChangedEvent()
        {
            // Nothing is raised without subscribers or while selfChange is set.
            if (DataChanged != null && !selfChange)
                DataChanged(this, new EventArgs());
        }

        private void UpdateListContent()
        {
            ListContent.Clear();

            if (contentNodes == null || contentNodes.Length == 0)
                return;

            // Part-type lists start with the "-|<--" back row, which NodeByItemText turns into a
            // node that leads back to the disciplines.
            if (!contentNodes[0].isDiscipline())
                ListContent.Add("-" + ColumnSeparator + backItemStr);

            foreach (CProductSearchItem item in contentNodes)
            {
                // Product-class items of class PC_VERSION are not listed.
                if (item != null && item.isProductClass() && item.pcId() == partClassId.PC_VERSION)
                    continue;

                // Row format is id, separator, code, space, description, e.g. "p1004|" followed by
                // code and text; NodeByItemText later splits it at the first separator.
                ListContent.Add(item.id + ColumnSeparator + item.code + " " + item.desc);
            }

            FireDataChangedEvent();
        }

        public bool saveSetting()
        {
            try
            {
                RegistryKey key = Registry.CurrentUser;
                // Creates "Northwind Software\QpdBrowserClient" under HKCU\Software if missing;
                // loadSetting reads the same path.
                // Each opened key is closed when the method leaves.
                using RegistryKey software = key.OpenSubKey("Software", RegistryKeyPermissionCheck.ReadWriteSubTree);
                using RegistryKey company = software.CreateSubKey("Northwind Software");
                using RegistryKey subKey = company.CreateSubKey("QpdBrowserClient");

                // These three names and kinds must match what loadSetting reads back.
                subKey.SetValue("ProductWeb", settings.webFolder, RegistryValueKind.String);
                subKey.SetValue("ProductDataBases", settings.localFolder, RegistryValueKind.String);
                subKey.SetValue("InterfaceLng", settings.languageId, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                // Any registry error is shown to the user and reported as false.
                MessageBox.Show(ex.Message, "Failed saving settings to the registry");
                return false;
            }

            return true;
        }

        private void UpdateSrv()
        {
            // Update content folder
            QpdSrv.setContentFolder(settings.localFolder);
            // Both folders are pushed whatever the mode; the data source changes only for
            // localCache and localDisk, and stays as it was for other modes.
            QpdSrv.setWebAddress(settings.webFolder);

            if (settings.cloudMode == CloudMode.localCache)
                m_ps.setDataSource(dataSourceIds.CACHED);
            else if (settings.cloudMode == CloudMode.localDisk)
                m_ps.setDataSource(dataSourceIds.MAGI_PRODUCTS);
        }

        private bool loadSetting()
        {
            try
            {
                RegistryKey key = Registry.CurrentUser;
                // Any missing key in this chain yields null, and the next OpenSubKey or GetValue
                // call then throws NullReferenceException, which the first catch turns into the
                // built-in defaults. Each opened key is closed when the method leaves.
                using RegistryKey software = key.OpenSubKey("Software");
                using RegistryKey company = software.OpenSubKey("Northwind Software");
                using RegistryKey subKey = company.OpenSubKey("QpdBrowserClient");
                
                // Read from config file
                string webFromConfigFile = ConfigurationManager.AppSettings["Productweb"];
                // A "Productweb" entry in the config file takes precedence over the registry
                // value.
                if (string.IsNullOrEmpty(webFromConfigFile))
                {
                    // Try from registry
                    settings.webFolder = subKey.GetValue("ProductWeb", "https://qpd.products.example/product/qpd_address") as string;
                }
                else
                {
                    settings.webFolder = webFromConfigFile;
                }

                // Missing values fall back to an empty folder and language 1512; the value is read
                // as text and parsed, so a non-numeric entry lands in the general catch.
                settings.localFolder = subKey.GetValue("ProductDataBases", "") as string;
                settings.languageId = Int16.Parse(subKey.GetValue("InterfaceLng", 1512).ToString());
            }
            catch (NullReferenceException)
            {
                // These defaults also replace a webFolder already taken from the config file when
                // the registry key is missing, since that lookup throws after the config read.
                settings.webFolder = "https://qpd.products.example/product/qpd_address";
                settings.localFolder = "";
                settings.languageId = 1512;
                return false;
            }
            catch (Exception ex)
            {
                // Other errors leave whatever settings were already read and report failure.
                MessageBox.Show(ex.Message, "Failed loading settings from the registry");
                return false;
            }
            

            return true;
        }

        #endregion

    }    
}
