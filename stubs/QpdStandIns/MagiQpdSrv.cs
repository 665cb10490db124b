// Stand-in for MagiQpdSrv, the maker's product-data engine (QpdSrv), which no registry serves.
// It keeps only the members the browser client calls and reads the stand-in's own plain text data:
//   classes.txt  the class tree, one node a line: id|code|parent id|language id=description|...
//                disciplines are d<number>, part types p<part class id> with their discipline as parent
//   *.prd        one product family a file, key=value lines: family=<id>, class=<part class id>,
//                version=<QModel version id>, desc.<language id>=<text>, size=<size id>|<text> (repeated)
//   content.idx  the content index of a local folder, written here: file|last write ticks
//   languages.txt  the UI languages, beside the program: id|name, one a line
// Cloud mode reads the web address (a folder path or file URI on this machine), local mode the content folder's index.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MagiQpdSrv
{
    public enum dataSourceIds { szClient, CACHED, MAGI_PRODUCTS }

    public enum partClassId { PC_NONE = 0, PC_VERSION = 1 }

    public enum processId { }

    public class CConnectionSize { }

    public class COperationPoint
    {
        private readonly string text;

        public COperationPoint(processId prId, float qv_ls, float dpTot_pa, CConnectionSize conSize) =>
            text = $"process {(int)prId}, qv {qv_ls} l/s, dp {dpTot_pa} Pa";

        public override string ToString() => text;
    }

    public class CProcessInfo
    {
        public CProcessInfo(COperationPoint opPoint) => this.opPoint = opPoint;

        internal COperationPoint opPoint { get; }
    }

    /// <summary>
    /// A class-tree node or a product family; the id tells which: d7 is a discipline, p1004 part class 1004.
    /// </summary>
    public class CProductSearchItem
    {
        public string id { get; set; }
        public string code { get; set; } = "";
        public string desc { get; set; } = "";

        public bool isDiscipline() => isKind('d');

        public bool isProductClass() => isKind('p');

        public partClassId pcId() => isProductClass() ? (partClassId)int.Parse(id.Substring(1)) : partClassId.PC_NONE;

        private bool isKind(char kind) => id != null && id.Length > 1 && id[0] == kind && id.Skip(1).All(char.IsDigit);
    }

    /// <summary>
    /// One product family read from a .prd file.
    /// </summary>
    internal class ProductData
    {
        public string file, family;
        public int partClass;
        public short version;
        public readonly Dictionary<short, string> desc = new Dictionary<short, string>();
        public readonly List<string[]> sizes = new List<string[]>();

        public static ProductData Read(string file)
        {
            var product = new ProductData { file = file };
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq < 0)
                    continue;
                string key = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
                if (key == "family") product.family = value;
                else if (key == "class") product.partClass = int.Parse(value);
                else if (key == "version") product.version = short.Parse(value);
                else if (key.StartsWith("desc.")) product.desc[short.Parse(key.Substring(5))] = value;
                else if (key == "size") product.sizes.Add(value.Split(new[] { '|' }, 2));
            }
            return product;
        }

        public string Desc(short lng) => desc.TryGetValue(lng, out string text) ? text : desc.Values.FirstOrDefault() ?? family;
    }

    public class CProductSearch
    {
        private dataSourceIds source = dataSourceIds.CACHED;
        private short lng = 1512;
        private partClassId pc = partClassId.PC_NONE;

        internal static int selectedKind;
        internal static string selectedId;
        internal static byte[] selectedData;

        public void setDataSource(dataSourceIds sourceId) => source = sourceId;

        public void setDescriptionLng(short lngId) => lng = lngId;

        /// <summary>
        /// Limits the disciplines to those holding the part class; PC_NONE lifts the limit.
        /// </summary>
        public void setPc(partClassId pcId) => pc = pcId;

        public void getDisciplineNodes(ref CProductSearchItem[] nodes)
        {
            var classes = ClassNodes(QpdSrv.SourceFolder(source), lng);
            nodes = classes.Where(c => c.Value == "" && (pc == partClassId.PC_NONE || classes.Any(p => p.Value == c.Key.id && p.Key.pcId() == pc)))
                .Select(c => c.Key).ToArray();
        }

        public void getSubNodesOf(ref CProductSearchItem node, ref CProductSearchItem[] nodes)
        {
            string parent = node.id;
            int partClass = (int)node.pcId();
            if (node.isDiscipline())
                nodes = ClassNodes(QpdSrv.SourceFolder(source), lng).Where(c => c.Value == parent).Select(c => c.Key).ToArray();
            else if (node.isProductClass())
                nodes = QpdSrv.Products(source).Where(p => p.partClass == partClass)
                    .Select(p => new CProductSearchItem { id = p.family, desc = p.Desc(lng) }).ToArray();
            else
                nodes = new CProductSearchItem[0];
        }

        /// <summary>
        /// The last pick of the product browser: famOrSize 1 for a family, 2 for a size.
        /// </summary>
        public static bool getSelectedProduct(ref int famOrSize, ref string prodId, ref MemoryStream buffer)
        {
            if (selectedId == null)
                return false;
            famOrSize = selectedKind;
            prodId = selectedId;
            buffer = new MemoryStream(selectedData);
            return true;
        }

        /// <summary>
        /// The class tree of a folder: each node with its parent id ("" for a discipline).
        /// </summary>
        private static List<KeyValuePair<CProductSearchItem, string>> ClassNodes(string folder, short lngId)
        {
            var nodes = new List<KeyValuePair<CProductSearchItem, string>>();
            string file = folder == null ? null : Path.Combine(folder, "classes.txt");
            if (file == null || !File.Exists(file))
                return nodes;

            foreach (string line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
            {
                string[] cols = line.Split('|');
                var texts = cols.Skip(3).Select(t => t.Split(new[] { '=' }, 2)).Where(t => t.Length == 2).ToList();
                var text = texts.FirstOrDefault(t => t[0] == lngId.ToString()) ?? texts.FirstOrDefault();
                var item = new CProductSearchItem { id = cols[0], code = cols.Length > 1 ? cols[1] : "", desc = text?[1] ?? "" };
                nodes.Add(new KeyValuePair<CProductSearchItem, string>(item, cols.Length > 2 ? cols[2] : ""));
            }
            return nodes;
        }
    }

    /// <summary>
    /// The engine: its folders, UI languages and the content index of the local folder.
    /// </summary>
    public static class QpdSrv
    {
        private const string IndexFile = "content.idx";
        private static string startupPath, contentFolder, webAddress;
        private static short uiLanguage;
        private static bool initialized;

        public static bool isInitialized() => initialized;

        public static void init(string startup, string contentDir, string webAddr)
        {
            startupPath = startup;
            setContentFolder(contentDir);
            setWebAddress(webAddr);
            initialized = true;
        }

        public static void setContentFolder(string folder) => contentFolder = folder;

        public static void setWebAddress(string address) => webAddress = address;

        public static void setDefaultUILanguage(short lngId) => uiLanguage = lngId;

        internal static short UILanguage => uiLanguage;

        public static void getAvailableUILanguageIds(ref short[] ids) => ids = Languages().Keys.ToArray();

        public static void getUILanguageName(short lngId, ref string name) => name = Languages().TryGetValue(lngId, out string n) ? n : "";

        private static Dictionary<short, string> Languages()
        {
            string file = Path.Combine(startupPath ?? "", "languages.txt");
            return File.Exists(file)
                ? File.ReadAllLines(file).Select(l => l.Split('|')).Where(c => c.Length == 2).ToDictionary(c => short.Parse(c[0]), c => c[1])
                : new Dictionary<short, string>();
        }

        public static bool rebuildAllContentIndexes()
        {
            if (!Directory.Exists(contentFolder))
                return false;
            WriteIndex(ProductFiles().ToDictionary(f => f, f => IndexLine(f)));
            return true;
        }

        /// <summary>
        /// True while the index matches the content folder: nothing to update or delete.
        /// </summary>
        public static bool isContentIndexUpdateChecked()
        {
            string[] productsToUpdate = null, productsToDelete = null;
            return checkContentIndexUpdate(ref productsToUpdate, ref productsToDelete) && productsToUpdate.Length + productsToDelete.Length == 0;
        }

        /// <summary>
        /// Lists products added or changed since the index (update) and indexed products that are gone (delete).
        /// </summary>
        public static bool checkContentIndexUpdate(ref string[] productsToUpdate, ref string[] productsToDelete)
        {
            if (!Directory.Exists(contentFolder))
                return false;
            var index = ReadIndex();
            productsToUpdate = ProductFiles().Where(f => !index.TryGetValue(f, out string line) || line.Split('|')[1] != Ticks(f)).ToArray();
            productsToDelete = index.Keys.Where(f => !File.Exists(Path.Combine(contentFolder, f))).ToArray();
            return true;
        }

        public static void updateContentIndexOf(string product)
        {
            var index = ReadIndex();
            index[product] = IndexLine(product);
            WriteIndex(index);
        }

        public static void deleteContentIndexOf(string product)
        {
            var index = ReadIndex();
            index.Remove(product);
            WriteIndex(index);
        }

        /// <summary>
        /// The folder a data source reads: the content folder, or the web address where it names a folder here.
        /// </summary>
        internal static string SourceFolder(dataSourceIds source)
        {
            if (source == dataSourceIds.MAGI_PRODUCTS)
                return contentFolder;
            if (Uri.TryCreate(webAddress, UriKind.Absolute, out Uri uri) && uri.IsFile)
                return uri.LocalPath;
            return Path.IsPathRooted(webAddress ?? "") ? webAddress : null;
        }

        /// <summary>
        /// The products of a data source: the indexed ones of the content folder, or those the web folder holds.
        /// </summary>
        internal static IEnumerable<ProductData> Products(dataSourceIds source)
        {
            string folder = SourceFolder(source);
            if (!Directory.Exists(folder))
                return new ProductData[0];
            var files = source == dataSourceIds.MAGI_PRODUCTS
                ? ReadIndex().Keys.Select(f => Path.Combine(folder, f)).Where(File.Exists)
                : Directory.GetFiles(folder, "*.prd", SearchOption.AllDirectories).OrderBy(f => f);
            return files.Select(ProductData.Read).ToList();
        }

        private static IEnumerable<string> ProductFiles() =>
            Directory.GetFiles(contentFolder, "*.prd", SearchOption.AllDirectories).Select(f => f.Substring(contentFolder.Length).TrimStart(Path.DirectorySeparatorChar));

        private static string Ticks(string product) => File.GetLastWriteTimeUtc(Path.Combine(contentFolder, product)).Ticks.ToString();

        private static string IndexLine(string product) => product + "|" + Ticks(product);

        private static Dictionary<string, string> ReadIndex()
        {
            string file = Path.Combine(contentFolder, IndexFile);
            return File.Exists(file) ? File.ReadAllLines(file).ToDictionary(l => l.Split('|')[0]) : new Dictionary<string, string>();
        }

        private static void WriteIndex(Dictionary<string, string> index) => File.WriteAllLines(Path.Combine(contentFolder, IndexFile), index.Values);
    }
}
