/*
 * Drives the browser client end to end through its Presenter, ApplicationModel and forms. The
 * constructor writes a class tree and product files into fresh web and local temp folders and
 * points the client's registry settings at them, and Start then builds model, view and presenter
 * for developer or user mode. Tests reach private controls by reflection (Get, Raise, Pick) so the
 * presenter's handlers run as if the user acted. OnDialog hooks Application.Idle so a modal dialog
 * opened by a click can be read and closed while that click is still blocked in it. Tests run one
 * at a time because the registry key, static engine state and Application.OpenForms are shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrowserClient;
using Microsoft.Win32;
using QProductBrowse;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the browser client as Program joins it, on product data written to temp folders and named in the registry.
/// </summary>
public class BrowserClientTests : IDisposable
{
    /// <summary>
    /// Each line is id|code|parent id|language-id=description pairs; d1 and d2 have no parent and
    /// are the disciplines, the p entries sit under d1, and d2 has no children at all.
    /// </summary>
    private const string Classes = "d1|HV||1512=Ventilation|1513=Ilmanvaihto\nd2|CL||1512=Cooling\n"
        + "p1004|AT|d1|1512=Air terminals|1513=Päätelaitteet\np1010|DM|d1|1512=Dampers\np1|VER|d1|1512=Versions\n";
    /// <summary>
    /// xUnit builds a new instance per test, so every test gets two new empty folders.
    /// </summary>
    private readonly string web = NewFolder(), local = NewFolder();
    /// <summary>
    /// Holds the presenter of the latest Start; a second Start replaces it, and
    /// BrowseSetsLocalFolderAndUpdatesIt reads its private folder dialog from here.
    /// </summary>
    private Presenter presenter;

    public BrowserClientTests()
    {
        // The engine reads its UI languages beside the program; the test host's startup path is not the test folder.
        MagiQpdSrv.QpdSrv.init(AppDomain.CurrentDomain.BaseDirectory, local, web);
        File.WriteAllText(Path.Combine(web, "classes.txt"), Classes);
        File.WriteAllText(Path.Combine(local, "classes.txt"), Classes);
        // The two class 1004 families differ only in version, 1306 against 1400, which is what the
        // version limit tests tell apart.
        Product(web, "a.prd", "ATD100", 1004, 1306);
        Product(web, "b.prd", "ATG200", 1004, 1400);
        Product(web, "v.prd", "VER1", 1, 1306);
        // The local folder starts with only a copy of a.prd, so p1010 has products in neither
        // folder until a test adds d.prd.
        Product(local, "a.prd", "ATD100", 1004, 1306);
        // The values are written for every test and overwrite what an earlier test saved, so each
        // Start reads this test's folders.
        using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Northwind Software\QpdBrowserClient"))
        {
            key.SetValue("ProductWeb", web);
            key.SetValue("ProductDataBases", local);
            // Stored as a DWord so it reads back as an int; 1512 is the language of the English
            // descriptions in Classes.
            key.SetValue("InterfaceLng", 1512, RegistryValueKind.DWord);
        }
    }

    public void Dispose()
    {
        // ToList copies the open forms first, because disposing a form removes it from the
        // collection being walked.
        Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Dispose());
        Directory.Delete(web, true);
        Directory.Delete(local, true);
    }

    private static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

    /// <summary>
    /// The size line gives each family a single size, the family id with -125 appended, so browsing
    /// can offer ATD100 and ATD100-125.
    /// </summary>
    private static void Product(string folder, string file, string family, int partClass, int version) =>
        File.WriteAllText(Path.Combine(folder, file),
            $"family={family}\nclass={partClass}\nversion={version}\ndesc.1512={family} en\ndesc.1513={family} fi\nsize={family}-125|125\n");

    /// <summary>
    /// Developer mode lists every node through ListItemFactory; user mode uses
    /// FilteringListItemFactory and a UserForm, held as a DeveloperForm. The view is shown before
    /// returning so its controls exist and their events fire.
    /// </summary>
    private (ApplicationModel model, DeveloperForm view) Start(bool developer)
    {
        var model = new ApplicationModel(developer ? new ListItemFactory() : new FilteringListItemFactory());
        var view = developer ? new DeveloperForm() : new UserForm();
        presenter = new Presenter(model, view);
        view.Show();
        return (model, view);
    }

    /// <summary>
    /// The field is looked up on DeveloperForm itself, so this works on a UserForm too; a wrong
    /// name gives a null FieldInfo and GetValue then throws.
    /// </summary>
    private static T Get<T>(DeveloperForm view, string field) =>
        (T)typeof(DeveloperForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);

    /// <summary>
    /// Calls the protected On method, so the control raises its event exactly as WinForms would,
    /// for example OnDoubleClick raising DoubleClick.
    /// </summary>
    private static void Raise(Control control, string method) =>
        typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });

    /// <summary>
    /// List entries have the form id|text; only the part before the first separator is kept.
    /// </summary>
    private static List<string> Ids(DeveloperForm view) => view.ListContent.Select(i => i.Split('|')[0]).ToList();

    private static void Pick(DeveloperForm view, string id, bool activate)
    {
        var list = Get<ListView>(view, "m_lstView");
        // The id is matched against the second column, SubItems[1]; First throws when no row shows
        // that id.
        list.Items.Cast<ListViewItem>().First(i => i.SubItems[1].Text == id).Selected = true;
        // Selection alone only updates state such as BrowseEnabled; the double click is what opens
        // a discipline, goes back on "-" or starts browsing.
        if (activate)
            Raise(list, "OnDoubleClick");
    }

    /// <summary>
    /// Runs the action on the next modal dialog, once it is shown.
    /// </summary>
    private static void OnDialog(Action<Form> action)
    {
        // Declared null first so the lambda can refer to itself and unsubscribe.
        EventHandler handler = null;
        handler = (s, e) =>
        {
            var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
            // Idle can fire before the dialog is up; returning while still subscribed keeps
            // waiting for a later idle.
            if (dialog == null)
                return;
            Application.Idle -= handler;
            // The action must close the dialog or set its DialogResult, otherwise the click that
            // opened it never returns.
            action(dialog);
        };
        Application.Idle += handler;
    }

    /// <summary>
    /// Clicks the button and returns the text of the message box that the click shows (Mono's box keeps it as UIAMessage).
    /// </summary>
    private static string MessageOf(Button button)
    {
        string text = null;
        // Registered before the click, because PerformClick blocks until the box is closed; text
        // stays null if the click shows no modal box.
        OnDialog(d =>
        {
            text = (string)d.GetType().GetProperty("UIAMessage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d);
            d.Close();
        });
        button.PerformClick();
        return text;
    }

    [Fact]
    public void StartsWithLanguagesMarketAreasCloudSourceAndDisciplines()
    {
        var (model, view) = Start(true);

        // Developer mode lists d2 even though it has no part types.
        Assert.Equal(new[] { "d1", "d2" }, Ids(view));
        // The default browsing source is the web folder, so the path shown is the web one.
        Assert.Equal(web, view.DbPath);
        Assert.Contains(view.LngList, l => l.id == 1513);
        Assert.DoesNotContain(view.LngList, l => l.id == 1600);
        Assert.Equal(model.settings.marketAreaNames.Count, Get<ComboBox>(view, "m_cmbMarketArea").Items.Count);
    }

    [Fact]
    public void UserModeHidesEmptyDisciplinesAndPartTypes()
    {
        var (_, view) = Start(false);
        // d2 is hidden because it has no part types.
        Assert.Equal(new[] { "d1" }, Ids(view));

        Pick(view, "d1", true);

        // p1010 has no product in the web folder and is left out; p1 is left out too although
        // v.prd has part class 1.
        Assert.Equal(new[] { "-", "p1004" }, Ids(view));
    }

    [Fact]
    public void ClassTreeShowsPartTypesBehindBackEntryAndGoesBack()
    {
        var (_, view) = Start(true);

        Pick(view, "d1", false);
        // A discipline cannot be browsed, only a part type.
        Assert.False(view.BrowseEnabled);
        Pick(view, "d1", true);
        Assert.Equal(new[] { "-", "p1004", "p1010" }, Ids(view));
        // The shown text joins code and description: AT plus Air terminals.
        Assert.Equal("AT Air terminals", view.ListContent[1].Split('|')[1]);

        Pick(view, "p1004", false);
        Assert.True(view.BrowseEnabled);

        Pick(view, "-", true);
        Assert.Equal(new[] { "d1", "d2" }, Ids(view));
    }

    [Fact]
    public void LocalModeUpdatesIndexSilentlyAndCloudModeTakesAddressEdits()
    {
        var (model, view) = Start(false);
        // Emptying the web folder proves the local list comes from the local folder alone.
        File.Delete(Path.Combine(web, "a.prd"));
        File.Delete(Path.Combine(web, "b.prd"));
        File.Delete(Path.Combine(web, "v.prd"));

        Get<RadioButton>(view, "m_radioLocal").Checked = true;

        Assert.Equal(CloudMode.localDisk, model.BrowsingSource);
        Assert.True(Get<Button>(view, "m_btnUpdate").Enabled);
        Assert.Equal(local, view.DbPath);
        // Switching to local builds content.idx with no message box, which MessageOf would
        // otherwise have to catch.
        Assert.True(File.Exists(Path.Combine(local, "content.idx")));
        Assert.Equal(new[] { "d1" }, Ids(view));

        Get<RadioButton>(view, "m_radioWeb").Checked = true;
        Assert.False(Get<TextBox>(view, "m_txtLocation").ReadOnly);
        // In web mode the address box is editable and its text goes straight into
        // settings.webFolder.
        Get<TextBox>(view, "m_txtLocation").Text = local;
        Assert.Equal(local, model.settings.webFolder);
    }

    [Fact]
    public void BrowseSetsLocalFolderAndUpdatesIt()
    {
        var (model, view) = Start(true);
        Get<RadioButton>(view, "m_radioLocal").Checked = true;
        var other = NewFolder();
        Product(other, "d.prd", "DMP10", 1010, 1200);
        var folderDialog = (FolderBrowserDialog)typeof(Presenter).GetField("m_openfolder", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(presenter);
        folderDialog.SelectedPath = other;
        // Answers the folder dialog with OK so the presenter takes the SelectedPath preset above.
        OnDialog(d => d.DialogResult = DialogResult.OK);

        Get<Button>(view, "m_btnBrowse").PerformClick();

        Assert.Equal(other, model.settings.localFolder);
        Assert.Contains("d.prd", File.ReadAllText(Path.Combine(other, "content.idx")));
        // The extra folder is not one of the two removed by Dispose, so it is deleted here.
        Directory.Delete(other, true);
    }

    [Fact]
    public void RebuildIndexesEveryProductOfTheLocalFolder()
    {
        var (_, view) = Start(false);
        Get<RadioButton>(view, "m_radioLocal").Checked = true;
        // Added after switching to local, so the silent update has already run and only the
        // rebuild can index d.prd.
        Product(local, "d.prd", "DMP10", 1010, 1200);

        Assert.Equal("Content index rebuilt.", MessageOf(Get<Button>(view, "m_btnRebuild")));
        Pick(view, "d1", true);

        // With d.prd indexed, p1010 has a product and passes the user-mode filter.
        Assert.Equal(new[] { "-", "p1004", "p1010" }, Ids(view));
    }

    [Fact]
    public void UpdateReportsUpToDateAfterTheSilentUpdateThenCountsChanges()
    {
        var (_, view) = Start(true);
        Get<RadioButton>(view, "m_radioLocal").Checked = true;
        var update = Get<Button>(view, "m_btnUpdate");
        // The switch to local already indexed everything, so the first update finds nothing.
        Assert.Equal("Content index is up to date.", MessageOf(update));

        Product(local, "d.prd", "DMP10", 1010, 1200);
        Product(local, "e.prd", "DMP20", 1010, 1200);
        File.Delete(Path.Combine(local, "a.prd"));

        // Two new files and one deleted file give updated 2 and deleted 1; the index lines then
        // start with just d.prd and e.prd.
        Assert.Equal("Content index updated. Updated: 2, deleted: 1.", MessageOf(update));
        Assert.Equal(new[] { "d.prd", "e.prd" }, File.ReadAllLines(Path.Combine(local, "content.idx")).Select(l => l.Split('|')[0]).OrderBy(f => f));
        Assert.Equal("Content index is up to date.", MessageOf(update));
    }

    [Fact]
    public void LanguageChangeTranslatesTheListAndIsKeptOnRestart()
    {
        var (model, view) = Start(true);

        Get<ComboBox>(view, "m_cmbLng").SelectedItem = view.LngList.First(l => l.id == 1513);
        // Picking language 1513 translates the list at once.
        Assert.Equal("HV Ilmanvaihto", view.ListContent[0].Split('|')[1]);
        // The folders are swapped so the next Start can only get them back from the saved
        // settings, not from the constructor's registry values.
        model.settings.webFolder = local;
        model.settings.localFolder = web;
        Assert.True(model.saveSetting());

        var (loaded, again) = Start(true);
        Assert.Equal((local, web), (loaded.settings.webFolder, loaded.settings.localFolder));
        Assert.Equal(1513, again.Lng.id);
        Assert.Equal("HV Ilmanvaihto", again.ListContent[0].Split('|')[1]);
    }

    [Fact]
    public void BrowsingProductsPassesFilterAndActivatesThePick()
    {
        var (model, view) = Start(true);
        Pick(view, "d1", true);
        Pick(view, "p1004", false);
        // With m_chkQmVer off, both families are offered whatever their version, together with
        // their sizes.
        Get<ComboBox>(view, "m_cmbSelectionType").SelectedIndex = 2;
        Get<CheckBox>(view, "m_chkQmVer").Checked = false;
        var offered = new List<string>();
        OnDialog(d =>
        {
            var list = d.Controls.OfType<ListBox>().Single();
            // Each entry's first word is the product id.
            offered.AddRange(list.Items.Cast<object>().Select(i => i.ToString().Trim().Split(' ')[0]));
            list.SelectedIndex = offered.IndexOf("ATD100-125");
            d.DialogResult = DialogResult.OK;
        });

        Get<Button>(view, "m_btnStart").PerformClick();

        Assert.Equal(new[] { "ATD100", "ATD100-125", "ATG200", "ATG200-125" }, offered);
        Assert.Equal("ATD100-125", model.ActiveProductId);
        Assert.Equal("ATD100-125", view.ActiveProductId);
        Assert.True(view.PropertiesVisible);
        Assert.NotNull(view.SelectionBuffer);
        // The browse records the part class of the chosen part type, and with the version check
        // off the stored maximum version is 0.
        Assert.Equal(new List<int> { 1004 }, model.settings.partClassIds);
        Assert.Equal(0, model.settings.qmdMaxVersionId);
    }

    [Fact]
    public void BrowserWithQModel2013OffersFamiliesUpToVersion1306Only()
    {
        var (_, view) = Start(true);
        Pick(view, "d1", true);
        Pick(view, "p1004", false);
        var offered = new List<string>();
        OnDialog(d =>
        {
            offered.AddRange(d.Controls.OfType<ListBox>().Single().Items.Cast<object>().Select(i => i.ToString().Trim().Split(' ')[0]));
            d.Close();
        });

        Get<Button>(view, "m_btnStart").PerformClick();

        // With the defaults the version check keeps ATD100 (1306) and drops ATG200 (1400).
        Assert.Equal(new[] { "ATD100" }, offered);
    }

    [Fact]
    public void PropertiesShowFlowMarketAreaAndPartClassOfThePick()
    {
        var (model, view) = Start(true);
        Pick(view, "d1", true);
        OnDialog(d =>
        {
            // Answers the browse dialog that the double click on p1004 opens, taking its first
            // entry, ATD100.
            d.Controls.OfType<ListBox>().Single().SelectedIndex = 0;
            d.DialogResult = DialogResult.OK;
        });
        Pick(view, "p1004", true);

        // Read before FlowValue changes, while the default flow of 15 still parses.
        var info = model.ActiveProductInfo;
        string shown = null;
        OnDialog(d =>
        {
            shown = d.Controls.OfType<TextBox>().Single().Text;
            d.Close();
        });
        Get<Button>(view, "m_btnProperties").PerformClick();

        Assert.Equal((float)15, info.qv_ls);
        Assert.Equal(1004, (int)info.pcId);
        Assert.True(info.isFamily);
        Assert.Contains("Family: ATD100", shown);
        Assert.Contains("Part class: 1004", shown);
        Assert.Contains("Market area: Finland", shown);
        // The flow text comes from the selection buffer shown beneath the header lines.
        Assert.Contains("qv 15 l/s", shown);
        model.FlowValue = "fast";
        // ActiveProductInfo parses the flow text each time it is read, so non-numeric text throws
        // here.
        Assert.Throws<FormatException>(() => model.ActiveProductInfo);
    }

    [Fact]
    public void MarketAreaSymbolAndFlowEditsReachTheModel()
    {
        var (model, view) = Start(true);

        Get<ComboBox>(view, "m_cmbMarketArea").SelectedItem = "Sweden";
        var symbol = Get<TextBox>(view, "m_txtAppSmb");
        symbol.Text = "MRV122";
        // The text boxes only pass their value on when they lose focus, hence the raised
        // OnLostFocus.
        Raise(symbol, "OnLostFocus");
        var flow = Get<TextBox>(view, "m_txtQv");
        flow.Text = "20";
        Raise(flow, "OnLostFocus");

        Assert.Equal("Sweden", model.MarketArea);
        // The shown name Sweden is stored as the code SE.
        Assert.Equal("SE", model.settings.marketArea);
        // The symbol lands in a static field, shared by every model in the process.
        Assert.Equal("MRV122", QProductBrowse.Common.CBrowserModule.applicationSymbol);
        Assert.Equal("20", model.FlowValue);
    }

    [Fact]
    public void DbPathFollowsTheBrowsingSource()
    {
        var (model, _) = Start(true);

        model.BrowsingSource = CloudMode.magiCloud;
        model.DbPath = "cloud-url";

        Assert.Equal("cloud-url", model.settings.magiCloudUrl);
        // In cloud mode the path goes only into magiCloudUrl; both folder settings stay untouched.
        Assert.Equal(web, model.settings.webFolder);
        Assert.Equal(local, model.settings.localFolder);
    }

    [Fact]
    public void ItemTextSplitsOnTheFirstSeparatorOnly()
    {
        var model = new ApplicationModel(new ListItemFactory());

        // Only the first separator splits, so the description keeps its own separator.
        var node = model.NodeByItemText("p1004|AT Air|terminals");

        Assert.Equal("p1004", node.id);
        Assert.Equal("AT Air|terminals", node.desc);
        Assert.Null(model.NodeByItemText(""));
        // Text without a separator throws rather than giving null.
        Assert.Throws<ArgumentOutOfRangeException>(() => model.NodeByItemText("no separator"));
    }
}
