/*
 * Windows Forms view for browsing products: the user picks a cloud or local data source, market
 * area, locale, application symbol and selection mode, lists products, and opens a properties
 * dialog for one of them. The form does no browsing itself. Most control handlers call FireEvent,
 * which either stores an action code in LastUserAction and raises UserActionOccurred, or raises
 * ContentChanged. A listener then reads the public properties, which read and write the controls
 * directly. List rows move as strings of id, ColumnSeparator and description, both in ListContent
 * and in SelectedItem.
 */
using MagiQpdSrv;
using QProductBrowse.Common;
using QProductProperties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BrowserClient
{
    public class DeveloperForm : Form, IProperties, IView
    {

        #region event handling declarations
        // declare an event using the built in EventHandler
        public event EventHandler UserActionOccurred;
        // declare another event using the built in EventHandler
        public event EventHandler ContentChanged;

        #endregion

        #region [ public Properties ]
        /// <summary>
        /// Kept as the caption of the properties group box, so it is shown there; until it is set,
        /// reading it returns the designer caption "Properties".
        /// </summary>
        public string ActiveProductId
        {
            get => m_grpProperties.Text;
            set => m_grpProperties.Text = value;
        }
        public string ApplicationSymbol
        {
            get => m_txtAppSmb.Text;
            set => m_txtAppSmb.Text = value;
        }
        public string DbPath
        {
            get => m_txtLocation.Text;
            set => m_txtLocation.Text = value;
        }

        public string FlowValue
        {
            get => m_txtQv.Text;
            set => m_txtQv.Text = value;
        }

        public List<Language> LngList
        {
            get => m_cmbLng.DataSource as List<Language>;
            set => m_cmbLng.DataSource = value;
        }

        /// <summary>
        /// Declared after LngList, so the presenter's sync binds the list before it selects the language.
        /// </summary>
        public Language Lng
        {
            get => m_cmbLng.SelectedItem as Language;
            set => m_cmbLng.SelectedItem = value;
        }

        public List<string> ListContent
        {
            get
            {
                List<string> list = new List<string>();
                foreach (ListViewItem lvi in m_lstView.Items)
                {
                    // Column 1 holds the id and column 0 the description (see lvAdd), so a row
                    // with id "12" and description "Fan" comes back as "12" + separator + "Fan".
                    list.Add(lvi.SubItems[1].Text + ApplicationModel.ColumnSeparator + lvi.SubItems[0].Text);
                }
                return list;
            }

            set
            {
                int i;
                // Replaces the whole list; existing rows are not merged.
                m_lstView.Items.Clear();
                foreach (string item in value)
                {
                    // Splits at the first separator only, so the text after it may contain more
                    // separators; an item with no separator gives -1 here, and Substring then
                    // throws ArgumentOutOfRangeException.
                    i = item.IndexOf(ApplicationModel.ColumnSeparator);
                    lvAdd(item.Substring(0, i), item.Substring(i + 1));
                }
            }
        }

        public List<string> MarketAreaList
        {
            // Reading always gives null; the items live only in m_cmbMarketArea.
            get => null;
            set
            {
                m_cmbMarketArea.Items.Clear();
                // List<T>.Sort works in place, so the caller's list is reordered as well.
                value.Sort();
                foreach (string sortedMA in value)
                {
                    m_cmbMarketArea.Items.Add(sortedMA);
                }
            }
        }

        /// <summary>
        /// Declared after MarketAreaList, so the presenter's sync fills the list before it selects the area.
        /// </summary>
        public string MarketArea
        {
            // Gives an empty string, not null, when nothing is selected.
            get => m_cmbMarketArea.SelectedItem == null ? string.Empty : m_cmbMarketArea.SelectedItem.ToString();
            set
            {
                if (m_cmbMarketArea.SelectedItem != null && m_cmbMarketArea.SelectedText.Equals(value))
                    return;

                // Items are compared by ToString. If several match, the last one ends up selected;
                // if none match, the current selection stays. A change of selection raises
                // ContentChanged through the combo's handler.
                foreach (object marketArea in m_cmbMarketArea.Items)
                    if (marketArea.ToString().Equals(value))
                        m_cmbMarketArea.SelectedItem = marketArea;
            }
        }
        //IView interface members
        public MemoryStream SelectionBuffer { get; set; }
        public bool QModel2013Enabled
        {
            get => m_chkQmVer.Checked;
            set => m_chkQmVer.Checked = value;
        }
        /// <summary>
        /// Mirrors the Start browsing button, which the designer creates disabled.
        /// </summary>
        public bool BrowseEnabled
        {
            get => m_btnStart.Enabled;
            set => m_btnStart.Enabled = value;
        }

        /// <summary>
        /// Written only by OnCloudLocalChange from the Cloud radio button, so an outside write is
        /// overwritten on the next mode change.
        /// </summary>
        public bool CloudModeSelected { get; set; }
        /// <summary>
        /// Holds the UserActions value of the latest FireEvent(UserActions) call;
        /// UserActionOccurred handlers read it to tell the actions apart.
        /// </summary>
        public int LastUserAction { get; set; }
        public virtual bool PropertiesVisible
        {
            // The properties group sits in Panel2 of the split container, which the designer
            // starts collapsed.
            get => m_splitMain.Panel2Collapsed == false;
            set => m_splitMain.Panel2Collapsed = (value == false);
        }

        /// <summary>
        /// Set by the list selection handler in the same id, separator, description form as
        /// ListContent rows; it keeps its last value when the selection is cleared.
        /// </summary>
        public string SelectedItem { get; set; }
        /// <summary>
        /// Starts as Family, matching index 0 of the selection type combo that OnLoad selects.
        /// </summary>
        public int SelectionAllowance { get; set; } = (int)BrowserSelectionMode.Family;

        #endregion

        public DeveloperForm() => InitializeComponent();
        /// <summary>
        /// Disabling the form blocks all input while busy. The caption keeps msg after busy ends,
        /// because nothing here restores it.
        /// </summary>
        public void setBusyState(bool busy, string msg)
        {
            this.Enabled = !busy;
            this.Text = msg;

            Cursor.Current = busy ? Cursors.WaitCursor : Cursors.Default;
        }

        public void ShowProductPropertiesDlg(ProductInfo info)
        {
            string displayOpPt = string.Empty;
            try
            {
                CProcessInfo procInfo;
                CConnectionSize cs = info.conSize;

                procInfo = new CProcessInfo(new COperationPoint(info.prId, info.qv_ls, info.dpTot_pa, cs));

                // SelectionBuffer and the current MarketArea go into the configuration, so both
                // should hold their values before this call.
                ProductPropertiesConf props = new ProductPropertiesConf(SelectionBuffer, info.pcId, info.qmdMaxVer, MarketArea);
                HostedProductProperties.showProperties(props, string.Empty, this.ActiveProductId, cs);
                // Families and single sizes go to different routines; only the family routine
                // takes displayOpPt and cs by reference.
                if (info.isFamily)
                    CProductProperties.familyProperties(this, props, ActiveProductId, ref displayOpPt, ref cs, procInfo,
                        true, false, false, false, false);
                else
                    CProductProperties.sizeProperties(this, props, string.Empty, ActiveProductId, cs, procInfo,
                        false, false, false, false);
            }
            catch (InvalidOperationException exc)
            {
                // Only InvalidOperationException is reported here; any other exception reaches the
                // caller.
                MessageBox.Show(exc.Message, "Properties failed");
            }
        }

        //Interface IView
        public void ShowView() => Show();

        public void ShowMsg(string msg)
        => MessageBox.Show(msg, "Product Browser Client");

        /// <summary>
        /// Local mode enables Browse, Rebuild index and Update index and makes the location box
        /// read-only. Cloud mode disables those buttons and leaves the box editable.
        /// </summary>
        protected virtual void OnCloudLocalChange()
        {
            var bEnable = m_radioLocal.Checked;
            m_btnBrowse.Enabled = bEnable;
            m_btnRebuild.Enabled = bEnable;
            m_btnUpdate.Enabled = bEnable;
            CloudModeSelected = m_radioWeb.Checked;
            m_txtLocation.ReadOnly = bEnable;
        }


        //*********************************************************
        // Member methods
        //*********************************************************
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Syncs the buttons and the read-only state with the designer's default Cloud
            // selection, for which CheckedChanged has not fired.
            OnCloudLocalChange();
            this.Text = Properties.Resources.Txt_Caption;
            // The index starts at -1, so selecting 0 runs the selection type handler (Family), and
            // the market area selection raises ContentChanged during load.
            m_cmbSelectionType.SelectedIndex = 0;
            m_cmbMarketArea.SelectedIndex = 0;

            setToolTips();
        }

        #region Event firing and handling
        /// <summary>
        /// Does nothing when no one is subscribed; the empty EventArgs carries no data, so
        /// listeners read the form's properties.
        /// </summary>
        private void FireEvent(EventType type)
        {
            switch (type)
            {
                case EventType.UserAction:
                    UserActionOccurred?.Invoke(this, new EventArgs());
                    break;
                case EventType.ContentChange:
                    ContentChanged?.Invoke(this, new EventArgs());
                    break;
            }
        }

        private void FireEvent(UserActions action)
        {
            // Set before raising the event, so a handler sees the current action.
            LastUserAction = (int)action;
            FireEvent(EventType.UserAction);
        }

        /// <summary>
        /// Description goes in column 0 and id in column 1, matching the headers "Description" and
        /// "DB ID".
        /// </summary>
        private void lvAdd(string id, string desc)
        {
            string[] items = new string[2];
            items[0] = desc;
            items[1] = id;
            m_lstView.Items.Add(new ListViewItem(items));
        }

        private void setToolTips()
        {
            // Each control gets its own ToolTip instance, and none is added to components.
            new ToolTip().SetToolTip(m_txtAppSmb, "i.e. \"MRV122\"");
            new ToolTip().SetToolTip(m_lstView, "Double click to proceed...");
            new ToolTip().SetToolTip(m_btnRebuild, "Rebuild content indexes");
            new ToolTip().SetToolTip(m_btnUpdate, "Update content indexes");
            new ToolTip().SetToolTip(m_btnStart, "Browse products in selected category");
            new ToolTip().SetToolTip(m_btnProperties, "Show properties of selected product");
        }

        private void m_btnProperties_Click(object sender, EventArgs e) => FireEvent(UserActions.ShowProperties);
        private void m_btnBrowse_Click(object sender, EventArgs e)
        {
            // Acts only in local mode; OnCloudLocalChange also disables the button in cloud mode.
            if (m_radioLocal.Checked)
                FireEvent(UserActions.Browse);
        }
        private void m_btnStart_Click(object sender, EventArgs e) => FireEvent(UserActions.StartBrowsing);
        private void m_lstView_DoubleClick(object sender, EventArgs e) => FireEvent(UserActions.ListItemActivation);

        private void m_lstView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the selection also raises this event; in that case nothing fires and
            // SelectedItem keeps its old value.
            if (m_lstView.SelectedItems.Count > 0)
            {
                ListViewItem lvi = m_lstView.SelectedItems[0];
                if (lvi != null)
                {
                    this.SelectedItem = lvi.SubItems[1].Text + ApplicationModel.ColumnSeparator + lvi.SubItems[0].Text;
                    FireEvent(UserActions.ListItemSelect);
                }
            }
        }

        /// <summary>
        /// Only the Cloud radio has a handler; the two radios share a group, so it runs on both
        /// switches. The mode state is refreshed before firing, so listeners read the new
        /// CloudModeSelected.
        /// </summary>
        private void m_radioWeb_CheckedChanged(object sender, EventArgs e)
        {
            OnCloudLocalChange();
            FireEvent(UserActions.BrowseModeChange);
        }

        private void m_btnRebuild_Click(object sender, EventArgs e) => FireEvent(UserActions.RebuildIndex);
        private void m_btnUpdate_Click(object sender, EventArgs e) => FireEvent(UserActions.UpdateIndex);
        private void m_txtLocation_TextChanged(object sender, EventArgs e)
        {
            // Location edits count as content changes only in cloud mode; in local mode the box is
            // read-only and changes fire nothing.
            if (m_radioWeb.Checked)
            {
                DbPath = m_txtLocation.Text;
                FireEvent(EventType.ContentChange);
            }
        }

        private void m_cmbLng_SelectedIndexChanged(object sender, EventArgs e) => FireEvent(UserActions.LanguageChange);
        /// <summary>
        /// Updates SelectionAllowance without raising any event.
        /// </summary>
        private void cmbSelectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cb = sender as ComboBox;
            // Index 1 maps to Size, 2 to Both, and 0 or no selection to Family, following the order
            // "Select families", "Select Sizes", "Allow to select both".
            SelectionAllowance = cb.SelectedIndex == 1 ? (int)BrowserSelectionMode.Size
                : (cb.SelectedIndex == 2 ? (int)BrowserSelectionMode.Both : (int)BrowserSelectionMode.Family);
        }

        /// <summary>
        /// Wired to LostFocus, not TextChanged, so ContentChanged fires each time the box loses
        /// focus, even when the text is unchanged.
        /// </summary>
        private void m_txtAppSmb_TextChanged(object sender, EventArgs e)
        {
            this.ApplicationSymbol = m_txtAppSmb.Text;
            FireEvent(EventType.ContentChange);
        }

        /// <summary>
        /// Also wired to LostFocus, with the same once-per-focus-loss behaviour as the application
        /// symbol box.
        /// </summary>
        private void m_txtQv_TextChanged(object sender, EventArgs e)
        {
            this.FlowValue = m_txtQv.Text;
            FireEvent(EventType.ContentChange);
        }

        private void m_cmbMarketArea_SelectedIndexChanged(object sender, EventArgs e)
        {
            FireEvent(EventType.ContentChange);
        }
        #endregion

        #region Windows Form Designer generated code

        private IContainer components;
        private Button m_btnProperties;
        private GroupBox m_grpProperties;
        private Label label1;
        private TextBox m_txtQv;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private SplitContainer m_splitMain;
        /// <summary>
        /// From here on the controls are protected, so a derived form can reach them.
        /// </summary>
        protected Button m_btnStart;
        protected GroupBox m_grpBrowser;
        protected ListView m_lstView;
        protected Label m_lblAppSmb;
        protected TextBox m_txtAppSmb;
        protected GroupBox m_grpWebAddr;
        protected TextBox m_txtLocation;
        protected RadioButton m_radioLocal;
        protected RadioButton m_radioWeb;
        protected Button m_btnBrowse;
        protected Label m_lblMarketArea;
        protected Button m_btnUpdate;
        protected Button m_btnRebuild;
        protected ComboBox m_cmbLng;
        protected Label m_lblLng;
        protected ComboBox m_cmbSelectionType;
        protected ComboBox m_cmbMarketArea;
        protected CheckBox m_chkQmVer;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and sets the start state the rest of the code relies
        /// on: Cloud checked, QModel 2013 checked, the Start, Browse and index buttons disabled,
        /// and Panel2 collapsed.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DeveloperForm));
            this.m_btnStart = new Button();
            this.m_btnProperties = new Button();
            this.m_grpBrowser = new GroupBox();
            this.m_cmbMarketArea = new ComboBox();
            this.m_cmbSelectionType = new ComboBox();
            this.m_lblLng = new Label();
            this.m_cmbLng = new ComboBox();
            this.m_lblMarketArea = new Label();
            this.m_lblAppSmb = new Label();
            this.m_txtAppSmb = new TextBox();
            this.m_lstView = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.m_grpProperties = new GroupBox();
            this.label1 = new Label();
            this.m_txtQv = new TextBox();
            this.m_grpWebAddr = new GroupBox();
            this.m_btnUpdate = new Button();
            this.m_btnRebuild = new Button();
            this.m_radioLocal = new RadioButton();
            this.m_radioWeb = new RadioButton();
            this.m_btnBrowse = new Button();
            this.m_txtLocation = new TextBox();
            this.m_splitMain = new SplitContainer();
            this.m_chkQmVer = new CheckBox();
            this.m_grpBrowser.SuspendLayout();
            this.m_grpProperties.SuspendLayout();
            this.m_grpWebAddr.SuspendLayout();
            this.m_splitMain.Panel1.SuspendLayout();
            this.m_splitMain.Panel2.SuspendLayout();
            this.m_splitMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnStart
            // 
            this.m_btnStart.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_btnStart.Enabled = false;
            this.m_btnStart.Location = new Point(294, 397);
            this.m_btnStart.Name = "m_btnStart";
            this.m_btnStart.Size = new Size(106, 23);
            this.m_btnStart.TabIndex = 9;
            this.m_btnStart.Text = "Start browsing";
            this.m_btnStart.UseVisualStyleBackColor = true;
            this.m_btnStart.Click += new EventHandler(this.m_btnStart_Click);
            // 
            // m_btnProperties
            // 
            this.m_btnProperties.Location = new Point(292, 37);
            this.m_btnProperties.Name = "m_btnProperties";
            this.m_btnProperties.Size = new Size(106, 23);
            this.m_btnProperties.TabIndex = 0;
            this.m_btnProperties.Text = "Properties...";
            this.m_btnProperties.UseVisualStyleBackColor = true;
            this.m_btnProperties.Click += new EventHandler(this.m_btnProperties_Click);
            // 
            // m_grpBrowser
            // 
            this.m_grpBrowser.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_grpBrowser.Controls.Add(this.m_cmbMarketArea);
            this.m_grpBrowser.Controls.Add(this.m_cmbSelectionType);
            this.m_grpBrowser.Controls.Add(this.m_lblLng);
            this.m_grpBrowser.Controls.Add(this.m_cmbLng);
            this.m_grpBrowser.Controls.Add(this.m_lblMarketArea);
            this.m_grpBrowser.Controls.Add(this.m_lblAppSmb);
            this.m_grpBrowser.Controls.Add(this.m_txtAppSmb);
            this.m_grpBrowser.Controls.Add(this.m_lstView);
            this.m_grpBrowser.Controls.Add(this.m_btnStart);
            this.m_grpBrowser.Controls.Add(this.m_chkQmVer);
            this.m_grpBrowser.Location = new Point(3, 106);
            this.m_grpBrowser.Name = "m_grpBrowser";
            this.m_grpBrowser.Size = new Size(406, 426);
            this.m_grpBrowser.TabIndex = 1;
            this.m_grpBrowser.TabStop = false;
            this.m_grpBrowser.Text = "Browser options";
            // 
            // m_cmbMarketArea
            // 
            this.m_cmbMarketArea.FormattingEnabled = true;
            this.m_cmbMarketArea.Items.AddRange(new object[] {
            "Select families",
            "Select Sizes",
            "Allow to select both"});
            this.m_cmbMarketArea.Location = new Point(10, 40);
            this.m_cmbMarketArea.MaxDropDownItems = 3;
            this.m_cmbMarketArea.Name = "m_cmbMarketArea";
            this.m_cmbMarketArea.Size = new Size(94, 21);
            this.m_cmbMarketArea.TabIndex = 14;
            this.m_cmbMarketArea.SelectedIndexChanged += new EventHandler(this.m_cmbMarketArea_SelectedIndexChanged);
            // 
            // m_cmbSelectionType
            // 
            this.m_cmbSelectionType.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.m_cmbSelectionType.FormattingEnabled = true;
            this.m_cmbSelectionType.Items.AddRange(new object[] {
            "Select families",
            "Select Sizes",
            "Allow to select both"});
            this.m_cmbSelectionType.Location = new Point(10, 399);
            this.m_cmbSelectionType.MaxDropDownItems = 3;
            this.m_cmbSelectionType.Name = "m_cmbSelectionType";
            this.m_cmbSelectionType.Size = new Size(121, 21);
            this.m_cmbSelectionType.TabIndex = 13;
            this.m_cmbSelectionType.SelectedIndexChanged += new EventHandler(this.cmbSelectionType_SelectedIndexChanged);
            // 
            // m_lblLng
            // 
            this.m_lblLng.AutoSize = true;
            this.m_lblLng.Location = new Point(107, 21);
            this.m_lblLng.Name = "m_lblLng";
            this.m_lblLng.Size = new Size(42, 13);
            this.m_lblLng.TabIndex = 12;
            this.m_lblLng.Text = "Locale:";
            // 
            // m_cmbLng
            // 
            this.m_cmbLng.FormattingEnabled = true;
            this.m_cmbLng.Location = new Point(110, 40);
            this.m_cmbLng.Name = "m_cmbLng";
            this.m_cmbLng.Size = new Size(94, 21);
            this.m_cmbLng.TabIndex = 11;
            this.m_cmbLng.SelectedIndexChanged += new EventHandler(this.m_cmbLng_SelectedIndexChanged);
            // 
            // m_lblMarketArea
            // 
            this.m_lblMarketArea.AutoSize = true;
            this.m_lblMarketArea.Location = new Point(7, 21);
            this.m_lblMarketArea.Name = "m_lblMarketArea";
            this.m_lblMarketArea.Size = new Size(67, 13);
            this.m_lblMarketArea.TabIndex = 2;
            this.m_lblMarketArea.Text = "Market area:";
            // 
            // m_lblAppSmb
            // 
            this.m_lblAppSmb.AutoSize = true;
            this.m_lblAppSmb.Location = new Point(207, 21);
            this.m_lblAppSmb.Name = "m_lblAppSmb";
            this.m_lblAppSmb.Size = new Size(97, 13);
            this.m_lblAppSmb.TabIndex = 0;
            this.m_lblAppSmb.Text = "Application symbol:";
            // 
            // m_txtAppSmb
            // 
            this.m_txtAppSmb.Location = new Point(210, 40);
            this.m_txtAppSmb.Name = "m_txtAppSmb";
            this.m_txtAppSmb.Size = new Size(94, 20);
            this.m_txtAppSmb.TabIndex = 1;
            this.m_txtAppSmb.LostFocus += new EventHandler(this.m_txtAppSmb_TextChanged);
            // 
            // m_lstView
            // 
            this.m_lstView.Alignment = ListViewAlignment.Default;
            this.m_lstView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_lstView.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.m_lstView.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_lstView.FullRowSelect = true;
            this.m_lstView.GridLines = true;
            this.m_lstView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.m_lstView.HideSelection = false;
            this.m_lstView.Location = new Point(10, 68);
            this.m_lstView.MultiSelect = false;
            this.m_lstView.Name = "m_lstView";
            this.m_lstView.Size = new Size(390, 323);
            this.m_lstView.TabIndex = 8;
            this.m_lstView.UseCompatibleStateImageBehavior = false;
            this.m_lstView.View = View.Details;
            this.m_lstView.SelectedIndexChanged += new EventHandler(this.m_lstView_SelectedIndexChanged);
            this.m_lstView.DoubleClick += new EventHandler(this.m_lstView_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Description";
            this.columnHeader1.Width = 290;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "DB ID";
            this.columnHeader2.Width = 83;
            // 
            // m_grpProperties
            // 
            this.m_grpProperties.Controls.Add(this.label1);
            this.m_grpProperties.Controls.Add(this.m_txtQv);
            this.m_grpProperties.Controls.Add(this.m_btnProperties);
            this.m_grpProperties.Dock = DockStyle.Fill;
            this.m_grpProperties.Location = new Point(5, 0);
            this.m_grpProperties.Name = "m_grpProperties";
            this.m_grpProperties.Size = new Size(140, 41);
            this.m_grpProperties.TabIndex = 1;
            this.m_grpProperties.TabStop = false;
            this.m_grpProperties.Text = "Properties";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(7, 21);
            this.label1.Name = "label1";
            this.label1.Size = new Size(45, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Qv (l/s):";
            // 
            // m_txtQv
            // 
            this.m_txtQv.Location = new Point(7, 40);
            this.m_txtQv.Name = "m_txtQv";
            this.m_txtQv.Size = new Size(75, 20);
            this.m_txtQv.TabIndex = 2;
            this.m_txtQv.LostFocus += new EventHandler(this.m_txtQv_TextChanged);
            // 
            // m_grpWebAddr
            // 
            this.m_grpWebAddr.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.m_grpWebAddr.Controls.Add(this.m_btnUpdate);
            this.m_grpWebAddr.Controls.Add(this.m_btnRebuild);
            this.m_grpWebAddr.Controls.Add(this.m_radioLocal);
            this.m_grpWebAddr.Controls.Add(this.m_radioWeb);
            this.m_grpWebAddr.Controls.Add(this.m_btnBrowse);
            this.m_grpWebAddr.Controls.Add(this.m_txtLocation);
            this.m_grpWebAddr.Dock = DockStyle.Top;
            this.m_grpWebAddr.Location = new Point(5, 5);
            this.m_grpWebAddr.MaximumSize = new Size(0, 95);
            this.m_grpWebAddr.Name = "m_grpWebAddr";
            this.m_grpWebAddr.Padding = new Padding(3, 0, 3, 0);
            this.m_grpWebAddr.Size = new Size(404, 95);
            this.m_grpWebAddr.TabIndex = 0;
            this.m_grpWebAddr.TabStop = false;
            this.m_grpWebAddr.Text = "Data source";
            // 
            // m_btnUpdate
            // 
            this.m_btnUpdate.Enabled = false;
            this.m_btnUpdate.Location = new Point(108, 65);
            this.m_btnUpdate.Name = "m_btnUpdate";
            this.m_btnUpdate.Size = new Size(94, 23);
            this.m_btnUpdate.TabIndex = 4;
            this.m_btnUpdate.Text = "Update index";
            this.m_btnUpdate.UseVisualStyleBackColor = true;
            this.m_btnUpdate.Click += new EventHandler(this.m_btnUpdate_Click);
            // 
            // m_btnRebuild
            // 
            this.m_btnRebuild.Enabled = false;
            this.m_btnRebuild.Location = new Point(8, 65);
            this.m_btnRebuild.Name = "m_btnRebuild";
            this.m_btnRebuild.Size = new Size(94, 23);
            this.m_btnRebuild.TabIndex = 3;
            this.m_btnRebuild.Text = "Rebuild index";
            this.m_btnRebuild.UseVisualStyleBackColor = true;
            this.m_btnRebuild.Click += new EventHandler(this.m_btnRebuild_Click);
            // 
            // m_radioLocal
            // 
            this.m_radioLocal.AutoSize = true;
            this.m_radioLocal.Location = new Point(62, 17);
            this.m_radioLocal.Name = "m_radioLocal";
            this.m_radioLocal.Size = new Size(51, 17);
            this.m_radioLocal.TabIndex = 1;
            this.m_radioLocal.Text = "Local";
            this.m_radioLocal.UseVisualStyleBackColor = true;
            // 
            // m_radioWeb
            // 
            this.m_radioWeb.AutoSize = true;
            this.m_radioWeb.Checked = true;
            this.m_radioWeb.Location = new Point(8, 17);
            this.m_radioWeb.Name = "m_radioWeb";
            this.m_radioWeb.Size = new Size(52, 17);
            this.m_radioWeb.TabIndex = 0;
            this.m_radioWeb.TabStop = true;
            this.m_radioWeb.Text = "Cloud";
            this.m_radioWeb.UseVisualStyleBackColor = true;
            this.m_radioWeb.CheckedChanged += new EventHandler(this.m_radioWeb_CheckedChanged);
            // 
            // m_btnBrowse
            // 
            this.m_btnBrowse.Enabled = false;
            this.m_btnBrowse.Location = new Point(323, 64);
            this.m_btnBrowse.Name = "m_btnBrowse";
            this.m_btnBrowse.Size = new Size(75, 23);
            this.m_btnBrowse.TabIndex = 5;
            this.m_btnBrowse.Text = "Browse...";
            this.m_btnBrowse.UseVisualStyleBackColor = true;
            this.m_btnBrowse.Click += new EventHandler(this.m_btnBrowse_Click);
            // 
            // m_txtLocation
            // 
            this.m_txtLocation.Location = new Point(8, 39);
            this.m_txtLocation.Name = "m_txtLocation";
            this.m_txtLocation.Size = new Size(390, 20);
            this.m_txtLocation.TabIndex = 2;
            this.m_txtLocation.TextChanged += new EventHandler(this.m_txtLocation_TextChanged);
            // 
            // m_splitMain
            // 
            this.m_splitMain.Dock = DockStyle.Fill;
            this.m_splitMain.FixedPanel = FixedPanel.Panel2;
            this.m_splitMain.IsSplitterFixed = true;
            this.m_splitMain.Location = new Point(0, 0);
            this.m_splitMain.Name = "m_splitMain";
            this.m_splitMain.Orientation = Orientation.Horizontal;
            // 
            // m_splitMain.Panel1
            // 
            this.m_splitMain.Panel1.Controls.Add(this.m_grpWebAddr);
            this.m_splitMain.Panel1.Controls.Add(this.m_grpBrowser);
            this.m_splitMain.Panel1.Padding = new Padding(5, 5, 5, 0);
            // 
            // m_splitMain.Panel2
            // 
            this.m_splitMain.Panel2.Controls.Add(this.m_grpProperties);
            this.m_splitMain.Panel2.Padding = new Padding(5, 0, 5, 5);
            this.m_splitMain.Panel2Collapsed = true;
            this.m_splitMain.Size = new Size(414, 542);
            this.m_splitMain.SplitterDistance = 466;
            this.m_splitMain.SplitterWidth = 1;
            // Mono sizes no collapsed panel, so Panel2 would keep the height it had at the container's default size
            // and show that when the properties open; it gets the split above, before the form scales.
            this.m_splitMain.Panel2.Size = new Size(this.m_splitMain.Width, this.m_splitMain.Height - this.m_splitMain.SplitterDistance - this.m_splitMain.SplitterWidth);
            this.m_splitMain.TabIndex = 0;
            // 
            // m_chkQmVer
            // 
            this.m_chkQmVer.AutoSize = true;
            this.m_chkQmVer.Checked = true;
            this.m_chkQmVer.CheckState = CheckState.Checked;
            this.m_chkQmVer.Location = new Point(315, 41);
            this.m_chkQmVer.Name = "m_chkQmVer";
            this.m_chkQmVer.Size = new Size(115, 21);
            this.m_chkQmVer.TabIndex = 15;
            this.m_chkQmVer.Text = "QModel 2013";
            this.m_chkQmVer.UseVisualStyleBackColor = true;
            // 
            // DeveloperForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(414, 542);
            this.Controls.Add(this.m_splitMain);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "DeveloperForm";
            this.m_grpBrowser.ResumeLayout(false);
            this.m_grpBrowser.PerformLayout();
            this.m_grpProperties.ResumeLayout(false);
            this.m_grpProperties.PerformLayout();
            this.m_grpWebAddr.ResumeLayout(false);
            this.m_grpWebAddr.PerformLayout();
            this.m_splitMain.Panel1.ResumeLayout(false);
            this.m_splitMain.Panel2.ResumeLayout(false);
            this.m_splitMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
