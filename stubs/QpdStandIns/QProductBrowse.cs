// Stand-in for QProductBrowse (+ .Common, .User), the maker's browse settings and product browser dialog,
// which no registry serves. Only the members the browser client calls; the dialog is a plain WinForms list.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MagiQpdSrv;

namespace QProductBrowse
{
    /// <summary>
    /// ENABLED (cloud) and localCache name one mode, DISABLED (local) and localDisk the other; magiCloud uses magiCloudUrl.
    /// </summary>
    public enum CloudMode { localCache, localDisk, magiCloud, ENABLED = localCache, DISABLED = localDisk }

    public class CBrowseSettings
    {
        private static readonly string[,] marketAreas =
        {
            { "International", "INT" }, { "Finland", "FI" }, { "Sweden", "SE" }, { "Germany", "DE" }, { "United Kingdom", "GB" },
        };

        public CBrowseSettings(List<int> partClassIds, CloudMode cloudMode)
        {
            this.partClassIds = partClassIds;
            this.cloudMode = cloudMode;
        }

        public List<int> partClassIds { get; set; }
        public CloudMode cloudMode { get; set; }
        public string webFolder { get; set; }
        public string localFolder { get; set; }
        public string magiCloudUrl { get; set; }
        public short languageId { get; set; }
        public string marketArea { get; set; } = "INT";
        public short qmdMaxVersionId { get; set; }
        public bool familySelectionAllowed { get; set; }
        public bool sizeSelectionAllowed { get; set; }

        public List<string> marketAreaNames => Enumerable.Range(0, marketAreas.GetLength(0)).Select(i => marketAreas[i, 0]).ToList();

        public string marketAreaNameByCode(string code) => Lookup(code, 1, 0);

        public string marketAreaCodeByName(string name) => Lookup(name, 0, 1);

        private static string Lookup(string value, int from, int to)
        {
            for (int i = 0; i < marketAreas.GetLength(0); i++)
                if (marketAreas[i, from] == value)
                    return marketAreas[i, to];
            return string.Empty;
        }
    }

    public static class CQproductBrowser
    {
        /// <summary>
        /// Shows the products of the settings' part classes; OK records the pick for CProductSearch.getSelectedProduct.
        /// </summary>
        public static bool show(CBrowseSettings settings)
        {
            using (var dialog = new User.ProductBrowserDialog(settings))
                return dialog.ShowDialog() == DialogResult.OK;
        }
    }
}

namespace QProductBrowse.Common
{
    public static class CBrowserModule
    {
        public static string applicationSymbol { get; set; }
        public static string clientApplication { get; set; }
    }
}

namespace QProductBrowse.User
{
    internal class ProductBrowserDialog : Form
    {
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill };

        private class Entry
        {
            public int kind;
            public string id, text;
            public byte[] data;
            public override string ToString() => (kind == 1 ? "" : "    ") + id + "  " + text;
        }

        public ProductBrowserDialog(CBrowseSettings settings)
        {
            Text = "Product browser - " + Common.CBrowserModule.clientApplication;
            ClientSize = new System.Drawing.Size(420, 360);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Enabled = false };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            bottom.Controls.Add(new Label { Text = "Application symbol: " + Common.CBrowserModule.applicationSymbol, Dock = DockStyle.Fill });
            bottom.Controls.Add(ok);
            bottom.Controls.Add(cancel);
            Controls.Add(list);
            Controls.Add(bottom);
            AcceptButton = ok;
            CancelButton = cancel;

            var source = settings.cloudMode == CloudMode.localDisk ? dataSourceIds.MAGI_PRODUCTS : dataSourceIds.CACHED;
            foreach (var product in QpdSrv.Products(source).Where(p => settings.partClassIds.Contains(p.partClass)
                         && (settings.qmdMaxVersionId == 0 || p.version <= settings.qmdMaxVersionId)))
            {
                byte[] data = File.ReadAllBytes(product.file);
                if (settings.familySelectionAllowed)
                    list.Items.Add(new Entry { kind = 1, id = product.family, text = product.Desc(QpdSrv.UILanguage), data = data });
                if (settings.sizeSelectionAllowed)
                    foreach (string[] size in product.sizes)
                        list.Items.Add(new Entry { kind = 2, id = size[0], text = size.Length > 1 ? size[1] : "", data = data });
            }

            list.SelectedIndexChanged += (s, e) => ok.Enabled = list.SelectedItem != null;
            list.DoubleClick += (s, e) => { if (list.SelectedItem != null) DialogResult = DialogResult.OK; };
            CProductSearch.selectedId = null;
            FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK && list.SelectedItem is Entry pick)
                {
                    CProductSearch.selectedKind = pick.kind;
                    CProductSearch.selectedId = pick.id;
                    CProductSearch.selectedData = pick.data;
                }
            };
        }
    }
}
